/*
 * Builds a TriggerAttribute from its XML element. It reads the unique ID and the type attribute
 * first, then collects label and value children through the ParseLabel and ParseValue helpers
 * inherited from DataElementParser.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers
{
    /// <summary>
    /// xml parser the trigger attribute tag
    /// </summary>
    public class TriggerAttributeParser : DataElementParser, Interfaces.Management.Recorder.Triggers.ITriggerAttributeParser
    {
        /// <summary>
        /// parser the trigger attribute xml node
        /// </summary>
        /// <param name="triggerAttributeNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public ITriggerAttribute Parse(XmlNode triggerAttributeNode)
        {
            string uniqueID = ReadNodeUniqueId(triggerAttributeNode);

            // The type is kept as the string read from the attribute, and no conversion happens
            // here.
            string type = ReadNodeAttributeValue(triggerAttributeNode, XmlConstants.AttributeType);

            List<ILabel> labels = new List<ILabel>();

            IValue value = null;

            foreach (XmlNode subNode in triggerAttributeNode)
            {
                // Every label child is added in document order, so multiple labels are all kept,
                // whereas a repeated value element overwrites the earlier one.
                if (subNode.Name == XmlConstants.ElementLabel)
                {
                    ILabel label = ParseLabel(subNode);
                    labels.Add(label);
                }
                else if (subNode.Name == XmlConstants.ElementValue)
                {
                    value = ParseValue(subNode);
                }
            }

            // If there is no value child, the value is passed as null; the labels list is never
            // null, but it may be empty.
            return new TriggerAttribute(uniqueID, type, labels, value);
        }
    }
}
