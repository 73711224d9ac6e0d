using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    /// <summary>
    /// Reads the parameter groups in file order; other children are ignored.
    /// </summary>
    public class ParameterGroupListParser : IParameterGroupListParser
    {
        public IParameterGroupList Parse(XmlNode parameterGroupListNode)
        {
            var groups = new List<IParameterGroup>();
            foreach (XmlNode childNode in parameterGroupListNode)
            {
                if (childNode.Name == XmlConstants.ElementParameterGroup)
                {
                    groups.Add(CreateParameterGroupParser().Parse(childNode));
                }
            }
            return new ParameterGroupList(groups);
        }

        /// <summary>
        /// Factory hook for subclasses. A new parser is created for each parameter group.
        /// </summary>
        protected virtual IParameterGroupParser CreateParameterGroupParser()
        {
            return new ParameterGroupParser();
        }
    }
}
