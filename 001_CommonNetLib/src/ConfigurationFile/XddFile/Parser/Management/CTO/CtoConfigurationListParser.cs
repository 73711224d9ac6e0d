/*
 * Collects every CTO configuration child of a list element into a CtoConfigurationList, handing
 * each one to a CtoConfigurationParser and keeping document order. No attributes of the list
 * element are read, and children with other names are ignored, so an element with no matching
 * children gives an empty list rather than null.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CTO
{
    public class CtoConfigurationListParser : ICtoConfigurationListParser
    {
        public ICtoConfigurationList Parse(XmlNode ctoConfigurationListNode)
        {
            var configurations = new List<ICtoConfiguration>();

            foreach (XmlNode childNode in ctoConfigurationListNode)
            {
                if (childNode.Name == XmlConstants.ElementCtoConfiguration)
                {
                    var configuration = ParseCtoConfiguration(childNode);
                    configurations.Add(configuration);
                }
            }

            return new CtoConfigurationList(configurations);
        }

        private ICtoConfiguration ParseCtoConfiguration(XmlNode ctoConfigurationNode) { return CreateCtoConfigurationParser().Parse(ctoConfigurationNode); }

        /// <summary>
        /// Virtual factory, called once per child, so a subclass can swap in another configuration
        /// parser.
        /// </summary>
        protected virtual ICtoConfigurationParser CreateCtoConfigurationParser() { return new CtoConfigurationParser(); }
    }
}
