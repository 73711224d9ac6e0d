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
    /// xml parser the trigger condition tag
    /// </summary>
    public class TriggerConditionParser : XmlParser, Interfaces.Management.Recorder.Triggers.ITriggerConditionParser
    {
        /// <summary>
        /// parser the trigger condition xml node
        /// </summary>
        /// <param name="triggerConditionNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public ITriggerCondition Parse(XmlNode triggerConditionNode)
        {
            // A condition definition is identified by its own unique ID, unlike the reference
            // parser, which reads the referenced ID attribute instead.
            string uniqueID = ReadNodeUniqueId(triggerConditionNode);

            // Each part of the condition is optional and stays null when its element is absent;
            // nothing here checks that the high and low bounds or the mask belong to the chosen
            // mode.
            ITriggerConditionParameter triggerConditionParameter = null;
            ITriggerConditionMode triggerConditionMode = null;
            ITriggerConditionHigh triggerConditionHigh = null;
            ITriggerConditionLow triggerConditionLow = null;
            ITriggerConditionMask triggerConditionMask = null;

            // Matching is by exact element name, so unknown children are skipped, and a repeated
            // element replaces the earlier result.
            foreach (XmlNode subNode in triggerConditionNode)
            {
                if (subNode.Name == XmlConstants.ElementTriggerConditionParameter)
                {
                    triggerConditionParameter = ParseTriggerConditionParameter(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionMode)
                {
                    triggerConditionMode = ParseTriggerConditionMode(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionHigh)
                {
                    triggerConditionHigh = ParseTriggerConditionHigh(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionLow)
                {
                    triggerConditionLow = ParseTriggerConditionLow(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerConditionMask)
                {
                    triggerConditionMask = ParseTriggerConditionMask(subNode);
                }
            }

            // The argument order of parameter, mode, high, low and mask must match the
            // TriggerCondition constructor.
            return new TriggerCondition(uniqueID, triggerConditionParameter, triggerConditionMode, triggerConditionHigh, triggerConditionLow, triggerConditionMask);
        }

        /// <summary>
        /// This helper and the four below only delegate to a parser produced by the corresponding
        /// overridable factory.
        /// </summary>
        private ITriggerConditionParameter ParseTriggerConditionParameter(XmlNode triggerConditionParameterNode)
        {
            return CreateTriggerConditionParameterParser().Parse(triggerConditionParameterNode);
        }

        private ITriggerConditionMode ParseTriggerConditionMode(XmlNode triggerConditionModeNode)
        {
            return CreateTriggerConditionModeParser().Parse(triggerConditionModeNode);
        }

        private ITriggerConditionHigh ParseTriggerConditionHigh(XmlNode triggerConditionHighNode)
        {
            return CreateTriggerConditionHighParser().Parse(triggerConditionHighNode);
        }

        private ITriggerConditionLow ParseTriggerConditionLow(XmlNode triggerConditionLowNode)
        {
            return CreateTriggerConditionLowParser().Parse(triggerConditionLowNode);
        }

        private ITriggerConditionMask ParseTriggerConditionMask(XmlNode triggerConditionMaskNode)
        {
            return CreateTriggerConditionMaskParser().Parse(triggerConditionMaskNode);
        }


        /// <summary>
        /// method that create the trigger condition parameter parser
        /// </summary>
        /// <returns>the new trigger condition parameter parser</returns>
        protected virtual ITriggerConditionParameterParser CreateTriggerConditionParameterParser()
        {
            return new TriggerConditionParameterParser();
        }

        /// <summary>
        /// method that create the trigger condition mode parser
        /// </summary>
        /// <returns>the new trigger condition mode parser</returns>
        protected virtual ITriggerConditionModeParser CreateTriggerConditionModeParser()
        {
            return new TriggerConditionModeParser();
        }

        /// <summary>
        /// method that create the trigger condition high parser
        /// </summary>
        /// <returns>the new trigger condition high parser</returns>
        protected virtual ITriggerConditionHighParser CreateTriggerConditionHighParser()
        {
            return new TriggerConditionHighParser();
        }

        /// <summary>
        /// method that create the trigger condition low parser
        /// </summary>
        /// <returns>the new trigger condition low parser</returns>
        protected virtual ITriggerConditionLowParser CreateTriggerConditionLowParser()
        {
            return new TriggerConditionLowParser();
        }

        /// <summary>
        /// method that create the trigger condition mask parser
        /// </summary>
        /// <returns>the new trigger condition mask parser</returns>
        protected virtual ITriggerConditionMaskParser CreateTriggerConditionMaskParser()
        {
            return new TriggerConditionMaskParser();
        }
    }
}
