using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers
{
    /// <summary>
    /// xml parser the trigger condition reference tag
    /// </summary>
    public class TriggerConditionReferenceParser : XmlParser, Interfaces.Management.Recorder.Triggers.ITriggerConditionReferenceParser
    {
        /// <summary>
        /// parser the trigger condition reference xml node
        /// </summary>
        /// <param name="triggerConditionReferenceNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public ITriggerConditionReference Parse(XmlNode triggerConditionReferenceNode)
        {
            // The ID stored here is the value of the unique ID reference attribute, which points
            // at a condition defined elsewhere rather than naming this node; it is not resolved or
            // checked here.
            string uniqueID = ReadNodeAttributeValue(triggerConditionReferenceNode, XmlConstants.AttributeUniqueIdReference);

            // The reference carries value elements that correspond to the parts of a condition
            // definition; any value absent from the node stays null.
            ITriggerConditionParameterValue triggerConditionParameterValue = null;
            ITriggerConditionModeValue triggerConditionModeValue = null;
            ITriggerConditionHighValue triggerConditionHighValue = null;
            ITriggerConditionLowValue triggerConditionLowValue = null;
            ITriggerConditionMaskValue triggerConditionMaskValue = null;

            // Children are matched by exact element name, unknown ones are ignored, and a repeated
            // value element replaces the earlier one.
            foreach (XmlNode subNode in triggerConditionReferenceNode)
            {
                if (subNode.Name == XmlConstants.ElementTriggerConditionParameterValue)
                {
                    triggerConditionParameterValue = ParseTriggerConditionParameterValue(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionModeValue)
                {
                    triggerConditionModeValue = ParseTriggerConditionModeValue(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionHighValue)
                {
                    triggerConditionHighValue = ParseTriggerConditionHighValue(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionLowValue)
                {
                    triggerConditionLowValue = ParseTriggerConditionLowValue(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionMaskValue)
                {
                    triggerConditionMaskValue = ParseTriggerConditionMaskValue(subNode);
                }
            }

            // The referenced ID is passed in the constructor's unique ID position, followed by
            // parameter, mode, high, low and mask values in that order.
            return new TriggerConditionReference(uniqueID, triggerConditionParameterValue, triggerConditionModeValue, triggerConditionHighValue, triggerConditionLowValue, triggerConditionMaskValue);
        }

        /// <summary>
        /// This helper and the four below delegate to parsers obtained from the overridable
        /// factories, so each value type can be replaced on its own.
        /// </summary>
        private ITriggerConditionParameterValue ParseTriggerConditionParameterValue(XmlNode triggerConditionParameterValueNode)
        {
            return CreateTriggerConditionParameterValueParser().Parse(triggerConditionParameterValueNode);
        }

        private ITriggerConditionModeValue ParseTriggerConditionModeValue(XmlNode triggerConditionModeValueNode)
        {
            return CreateTriggerConditionModeValueParser().Parse(triggerConditionModeValueNode);
        }

        private ITriggerConditionHighValue ParseTriggerConditionHighValue(XmlNode triggerConditionHighValueNode)
        {
            return CreateTriggerConditionHighValueParser().Parse(triggerConditionHighValueNode);
        }

        private ITriggerConditionLowValue ParseTriggerConditionLowValue(XmlNode triggerConditionLowValueNode)
        {
            return CreateTriggerConditionLowValueParser().Parse(triggerConditionLowValueNode);
        }

        private ITriggerConditionMaskValue ParseTriggerConditionMaskValue(XmlNode triggerConditionMaskValueNode)
        {
            return CreateTriggerConditionMaskValueParser().Parse(triggerConditionMaskValueNode);
        }


        /// <summary>
        /// method that create the trigger condition parameter value parser
        /// </summary>
        /// <returns>the new trigger condition parameter value parser</returns>
        protected virtual ITriggerConditionParameterValueParser CreateTriggerConditionParameterValueParser()
        {
            return new TriggerConditionParameterValueParser();
        }

        /// <summary>
        /// method that create the trigger condition mode value parser
        /// </summary>
        /// <returns>the new trigger condition mode value parser</returns>
        protected virtual ITriggerConditionModeValueParser CreateTriggerConditionModeValueParser()
        {
            return new TriggerConditionModeValueParser();
        }

        /// <summary>
        /// method that create the trigger condition high value parser
        /// </summary>
        /// <returns>the new trigger condition high value parser</returns>
        protected virtual ITriggerConditionHighValueParser CreateTriggerConditionHighValueParser()
        {
            return new TriggerConditionHighValueParser();
        }

        /// <summary>
        /// method that create the trigger condition low value parser
        /// </summary>
        /// <returns>the new trigger condition low value parser</returns>
        protected virtual ITriggerConditionLowValueParser CreateTriggerConditionLowValueParser()
        {
            return new TriggerConditionLowValueParser();
        }

        /// <summary>
        /// method that create the trigger condition mask value parser
        /// </summary>
        /// <returns>the new trigger condition mask value parser</returns>
        protected virtual ITriggerConditionMaskValueParser CreateTriggerConditionMaskValueParser()
        {
            return new TriggerConditionMaskValueParser();
        }
    }
}
