/*
 * Turns a default-value-configuration element into a DefaultValueConfiguration that holds its
 * unique id and the default conditions found among its direct children, in document order. Each
 * condition element goes to a DefaultConditionParser obtained through a virtual factory, so a
 * subclass can swap the condition parser without changing the traversal.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class DefaultValueConfigurationParser : XmlParser, IDefaultValueConfigurationParser
    {
        #region Methods
        public IDefaultValueConfiguration Parse(XmlNode defaultValueConfigurationNode)
        {
            string uniqueId = ReadNodeUniqueId(defaultValueConfigurationNode);

            var defaultConditions = new List<IDefaultCondition>();

            // Only condition elements are collected. When there are none, the configuration still
            // gets an empty list, not null.
            foreach (XmlNode node in defaultValueConfigurationNode)
            {
                if (node.Name == XmlConstants.ElementDefaultCondition)
                {
                    IDefaultCondition defaultCondition = ParseDefaultCondition(node);
                    defaultConditions.Add(defaultCondition);
                }
            }

            return new DefaultValueConfiguration(uniqueId, defaultConditions);
        }
        #endregion Methods

        #region Private Methods
        private IDefaultCondition ParseDefaultCondition(XmlNode defaultConditionNode)
        {
            return CreateDefaultConditionParser().Parse(defaultConditionNode);
        }
        #endregion

        #region Polymorphism
        /// <summary>
        /// Called once per condition element, so each condition gets a fresh parser. An override
        /// must return a usable parser, because its result is dereferenced at once.
        /// </summary>
        protected virtual IDefaultConditionParser CreateDefaultConditionParser()
        {
            return new DefaultConditionParser();
        }
        #endregion Polymorphism
    }
}
