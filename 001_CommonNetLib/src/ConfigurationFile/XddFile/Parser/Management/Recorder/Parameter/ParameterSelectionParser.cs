/*
 * Builds a ParameterSelection from an element's unique id, the parameter references listed in its
 * children, and an optional user-levels child that is passed as the default user levels. Both
 * kinds of child are read through helpers inherited from DataElementParser.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;

    public class ParameterSelectionParser : DataElementParser, IParameterSelectionParser
    {
        public IParameterSelection Parse(XmlNode parameterSelectionNode)
        {
            var uniqueId = ReadNodeUniqueId(parameterSelectionNode);

            // The references accumulate in document order with duplicates kept, and the list is
            // passed even when empty. Only the last user-levels child is kept, and a missing one
            // leaves defaultUserLevels null.
            var parameterSubsets = new List<IDataElementReference>();
            IUserLevels defaultUserLevels = null;

            foreach (var node in parameterSelectionNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    var parameterReference = ParseParameterReference(childNode);
                    parameterSubsets.Add(parameterReference);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementUserLevels)
                {
                    defaultUserLevels = ParseUserLevels(childNode);
                }
            }

            var parameterSelection = new ParameterSelection(uniqueId, parameterSubsets, defaultUserLevels);

            return parameterSelection;
        }
    }
}
