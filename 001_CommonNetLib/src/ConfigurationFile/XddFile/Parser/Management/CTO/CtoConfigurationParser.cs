/*
 * Builds a CtoConfiguration from three things: its element's unique id, the text of a password
 * child, and the CTO parameter children, each of which goes to a CtoParameterParser. Parameters
 * accumulate in document order, while the password is a single value.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CTO
{
    public class CtoConfigurationParser : DataElementParser, ICtoConfigurationParser
    {
        public ICtoConfiguration Parse(XmlNode ctoConfigurationNode)
        {
            var id = ReadNodeUniqueId(ctoConfigurationNode);
            var parameters = new List<ICtoParameter>();
            // Stays empty when there is no password child; if several are present, the last one
            // read wins because each overwrites the previous.
            var password = string.Empty;

            foreach (XmlNode childNode in ctoConfigurationNode)
            {
                if (childNode.Name == XmlConstants.ElementCtoParameter)
                {
                    var parameter = ParseCtoParameter(childNode);
                    parameters.Add(parameter);
                }

                else if (childNode.Name == XmlConstants.ElementCtoPassword)
                {
                    password = ReadNodeContent(childNode, XmlConstants.ElementCtoPassword);
                }
            }

            return new CtoConfiguration(id, password, parameters);
        }

        private ICtoParameter ParseCtoParameter(XmlNode ctoParameterNode) { return CreateCtoParameterParser().Parse(ctoParameterNode); }

        /// <summary>
        /// Overridable factory; a fresh parameter parser is made for each parameter element.
        /// </summary>
        protected virtual ICtoParameterParser CreateCtoParameterParser() { return new CtoParameterParser(); }
    }
}
