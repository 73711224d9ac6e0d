/*
 * Parses a value-configuration element into a ValueConfiguration. The result carries the element's
 * unique id, its conditions, an optional else condition, nested value configurations and default
 * value configurations. Children are dispatched by name. Conditions and nested configurations go
 * through helpers inherited from DataElementParser. Else conditions and default value
 * configurations go through parsers from virtual factories that a subclass may override. Because a
 * configuration may contain further configurations, the result can be a tree of any depth.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ValueConfigurationParser : DataElementParser, IValueConfigurationParser
    {
        #region Methods
        public IValueConfiguration Parse(XmlNode valueConfigurationNode)
        {
            string uniqueId = ReadNodeUniqueId(valueConfigurationNode);

            var conditions = new List<ICondition>();
            // Only one else condition is kept. If several appear, the last one read wins; with
            // none, it stays null.
            IElseCondition elseCondition = null;
            
            var valueConfigurations = new List<IValueConfiguration>();
            var defaultValueConfigurations = new List<IDefaultValueConfiguration>();

            // The lists keep document order, and children with unrecognised names are ignored.
            foreach (XmlNode node in valueConfigurationNode)
            {
                if (node.Name == XmlConstants.ElementCondition)
                {
                    ICondition condition = ParseCondition(node);
                    conditions.Add(condition);
                }
                else if (node.Name == XmlConstants.ElementElseCondition)
                {
                    elseCondition = ParseElseCondition(node);
                }
                else if (node.Name == XmlConstants.ElementValueConfiguration)
                {
                    IValueConfiguration valueConfiguration = ParseParameterValueConfiguration(node);
                    valueConfigurations.Add(valueConfiguration);
                }
                else if (node.Name == XmlConstants.ElementDefaultValueConfiguration)
                {
                    IDefaultValueConfiguration defaultValueConfiguration = ParseParameterDefaultValueConfiguration(node);
                    defaultValueConfigurations.Add(defaultValueConfiguration);
                }
            }

            return new ValueConfiguration(uniqueId, conditions, elseCondition, valueConfigurations, defaultValueConfigurations);
        }
        #endregion Methods

        #region Private Methods
        private IElseCondition ParseElseCondition(XmlNode elseConditionNode)
        {
            return CreateElseConditionParser().Parse(elseConditionNode);
        }

        private IDefaultValueConfiguration ParseParameterDefaultValueConfiguration(XmlNode defaultValueConfigurationNode)
        {
            return CreateParameterDefaultValueConfigurationParser().Parse(defaultValueConfigurationNode);
        }
        #endregion

        #region Polymorphism
        /// <summary>
        /// Each factory is called once per matching child, so every else condition and every
        /// default value configuration gets a fresh parser.
        /// </summary>
        protected virtual IElseConditionParser CreateElseConditionParser()
        {
            return new ElseConditionParser();
        }

        protected virtual IDefaultValueConfigurationParser CreateParameterDefaultValueConfigurationParser()
        {
            return new DefaultValueConfigurationParser();
        }
        #endregion Polymorphism
    }
}
