/*
 * Builds an IConfiguration from one configuration XML element. It reads the element's unique id,
 * then walks its direct children in document order: label elements go to the inherited label
 * parsing, and configuration-value elements go to a ConfigurationValueParser. Children with any
 * other name are skipped, and the collected labels and values are passed with the id to the
 * Configuration constructor.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Common
{
    public class ConfigurationParser : DataElementParser, IConfigurationParser
    {
        #region IConfigurationParser Members

        public IConfiguration Parse(XmlNode configurationNode)
        {
            var id = ReadNodeUniqueId(configurationNode);
            var labels = new List<ILabel>();
            var values = new List<IConfigurationValue>();

            // Iterating an XmlNode enumerates only its direct child nodes, so deeper descendants
            // are reached only through the child parsers; both lists keep the order in which
            // elements appear.
            foreach (XmlNode childNode in configurationNode)
            {
                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }

                else if (childNode.Name == XmlConstants.ElementConfigurationValue)
                {
                    var value = ParseConfigurationValue(childNode);
                    values.Add(value);
                }
            }

            return new Configuration(id, labels, values);
        }

        #endregion

        private IConfigurationValue ParseConfigurationValue(XmlNode configurationValueNode) { return CreateConfigurationValueParser().Parse(configurationValueNode); }

        /// <summary>
        /// Overridable so a subclass can supply a different value parser; a new instance is created
        /// for every value element.
        /// </summary>
        protected virtual IConfigurationValueParser CreateConfigurationValueParser() { return new ConfigurationValueParser(); }
    }
}
