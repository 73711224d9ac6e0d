/*
 * Reads a parameter-selection reference element into a ParameterSelectionReference. The
 * unique-id-reference attribute on the element names the parameter selection being pointed to. An
 * optional trigger-mode-selection child is parsed by a TriggerModeSelectionParser. The steps match
 * the channel-selection reference parser; only the result type differs.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter
{
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers;

    public class ParameterSelectionReferenceParser : XmlParser, IParameterSelectionReferenceParser
    {
        public IParameterSelectionReference Parse(XmlNode parameterSelectionReferenceNode)
        {
            var parameterSelectionUidRef = ReadNodeAttributeValue(parameterSelectionReferenceNode, XmlConstants.AttributeUniqueIdReference);

            ITriggerModeSelection triggerModeSelection = null;

            // Other children are ignored. A repeated trigger-mode-selection child overwrites the
            // earlier result, and a missing one leaves the trigger mode selection null.
            foreach (var node in parameterSelectionReferenceNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementTriggerModeSelection)
                {
                    triggerModeSelection = ParseTriggerModeSelection(childNode);
                }
            }

            var parameterSelectionReference = new ParameterSelectionReference(parameterSelectionUidRef, triggerModeSelection);

            return parameterSelectionReference;
        }

        private ITriggerModeSelection ParseTriggerModeSelection(XmlNode triggerModeSelectionNode)
        {
            var parser = CreateTriggerModeSelectionParser();
            return parser.Parse(triggerModeSelectionNode);
        }

        /// <summary>
        /// A new parser is created for each trigger-mode-selection child. Override this to inject
        /// another ITriggerModeSelectionParser.
        /// </summary>
        protected virtual ITriggerModeSelectionParser CreateTriggerModeSelectionParser()
        {
            return new TriggerModeSelectionParser();
        }
    }
}
