/*
 * Turns a configuration-value XML element into a ConfigurationValue by scanning its direct
 * children by name. The children it picks up are a parameter reference, a structure variable
 * reference, a value entry and an enumeration entry reference. Each kind of child is handed to a
 * parse helper that this class gets from its DataElementParser base. The four results are then
 * passed together to the ConfigurationValue constructor.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Common
{
    public class ConfigurationValueParser : DataElementParser, IConfigurationValueParser
    {
        #region Methods
        public IConfigurationValue Parse(XmlNode configurationValueNode)
        {
            // Any part that is missing from the XML stays null in the result.
            IDataElementReference parameterReference = null;
            IDataElementReference structureVariableReference = null;
            IParameterValue parameterValue = null;
            IDataElementReference enumerationEntryReference = null;

            // Only direct children are visited and unknown names are skipped. If a name appears
            // twice, the later child wins because each match overwrites its variable; for example,
            // two value entries leave only the second.
            foreach (XmlNode node in configurationValueNode)
            {
                if (node.Name == XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(node);
                }
                else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
                {
                    structureVariableReference = ParseStructureVariableReference(node);
                }
                else if (node.Name == XmlConstants.ElementValueEntry)
                {
                    parameterValue = ParseParameterValue(node);
                }
                else if (node.Name == XmlConstants.ElementEnumEntryIdRef)
                {
                    enumerationEntryReference = ParseEnumerationEntryReference(node);
                }
            }

            return new ConfigurationValue(parameterReference, structureVariableReference, parameterValue, enumerationEntryReference);
        }
        #endregion

        #region Life-cycle
        #endregion
    }

}
