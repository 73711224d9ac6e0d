/*
 * Collects the value-configuration children of a value-configuration-set element into a
 * ValueConfigurationSet with the set's unique id. Each child is parsed by a
 * ValueConfigurationParser from a virtual factory, and that parser may in turn descend into nested
 * configurations.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ValueConfigurationSetParser : XmlParser, IValueConfigurationSetParser
    {
        public IValueConfigurationSet Parse(XmlNode valueConfigurationSetNode)
        {
            string uniqueId = ReadNodeUniqueId(valueConfigurationSetNode);

            var valueConfigurations = new List<IValueConfiguration>();

            // Only value-configuration elements count; others are skipped. A set with none gets an
            // empty list.
            foreach (XmlNode node in valueConfigurationSetNode)
            {
                if (node.Name == XmlConstants.ElementValueConfiguration)
                {
                    IValueConfiguration valueConfiguration = ParseParameterValueConfiguration(node);
                    valueConfigurations.Add(valueConfiguration);
                }
            }

            return new ValueConfigurationSet(uniqueId, valueConfigurations);
        }

        private IValueConfiguration ParseParameterValueConfiguration(XmlNode valueConfigurationNode)
        {
            return CreateParameterValueConfigurationParser().Parse(valueConfigurationNode);
        }

        #region Polymorphism
        /// <summary>
        /// Called once per child, so each configuration gets its own parser. Overriding it swaps
        /// the parser for the whole set.
        /// </summary>
        protected virtual IValueConfigurationParser CreateParameterValueConfigurationParser()
        {
            return new ValueConfigurationParser();
        }
        #endregion Polymorphism
    }
}
