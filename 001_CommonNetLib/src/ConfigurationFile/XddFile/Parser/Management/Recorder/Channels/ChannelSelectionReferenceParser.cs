/*
 * Reads a channel-selection reference element into a ChannelSelectionReference. The
 * unique-id-reference attribute on the element itself names the selection being pointed to. An
 * optional trigger-mode-selection child is parsed by a TriggerModeSelectionParser from an
 * overridable factory.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels
{
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers;

    public class ChannelSelectionReferenceParser : XmlParser, IChannelSelectionReferenceParser
    {
        public IChannelSelectionReference Parse(XmlNode channelSelectionReferenceNode)
        {
            // The attribute is taken from the reference node rather than from its children, so it
            // is read before the loop and does not depend on which children are present.
            var channelSelectionUidRef = ReadNodeAttributeValue(channelSelectionReferenceNode, XmlConstants.AttributeUniqueIdReference);

            ITriggerModeSelection triggerModeSelection = null;

            // Only the trigger-mode-selection name is recognised. If that child appears more than
            // once the last one wins, and if it is absent the reference is built with a null
            // trigger mode selection.
            foreach (var node in channelSelectionReferenceNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementTriggerModeSelection)
                {
                    triggerModeSelection = ParseTriggerModeSelection(childNode);
                }
            }

            var channelSelectionReference = new ChannelSelectionReference(channelSelectionUidRef, triggerModeSelection);

            return channelSelectionReference;
        }

        private ITriggerModeSelection ParseTriggerModeSelection(XmlNode triggerModeSelectionNode)
        {
            var parser = CreateTriggerModeSelectionParser();
            return parser.Parse(triggerModeSelectionNode);
        }

        protected virtual ITriggerModeSelectionParser CreateTriggerModeSelectionParser()
        {
            return new TriggerModeSelectionParser();
        }
    }
}
