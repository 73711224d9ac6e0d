/*
 * Parses a recorder-template list element into a RecorderTemplateList holding four collections:
 * channel selections, parameter selections, trigger attributes and trigger conditions. Each child
 * is routed by element name to its own parser, obtained from an overridable factory. The result is
 * appended to the matching list, so entries of one kind keep their relative document order even
 * when the kinds are interleaved.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Templates
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Templates;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Templates;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers;

    public class RecorderTemplateListParser : IRecorderTemplateListParser
    {
        public IRecorderTemplateList Parse(XmlNode recorderTemplateListNode)
        {
            // All four lists start empty and are passed to the constructor whether or not anything
            // was added. A template list with no children of some kind therefore yields an empty
            // collection for it, never null.
            var channelSelections = new List<IChannelSelection>();
            var parameterSelections = new List<IParameterSelection>();
            var triggerAttributes = new List<ITriggerAttribute>();
            var triggerConditions = new List<ITriggerCondition>();

            // Each branch ends with continue, so a child is added to at most one list. Children
            // whose name matches none of the four are dropped without raising an error.
            foreach (var node in recorderTemplateListNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementChannelSelection)
                {
                    var channelSelection = ParseChannelSelection(childNode);
                    channelSelections.Add(channelSelection);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementParameterSelection)
                {
                    var parameterSelection = ParseParameterSelection(childNode);
                    parameterSelections.Add(parameterSelection);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementTriggerAttribute)
                {
                    var triggerAttribute = ParseTriggerAttribute(childNode);
                    triggerAttributes.Add(triggerAttribute);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementTriggerCondition)
                {
                    var triggerCondition = ParseTriggerCondition(childNode);
                    triggerConditions.Add(triggerCondition);
                }
            }

            // The four lists are handed over in a fixed order: channel selections, parameter
            // selections, trigger attributes, then trigger conditions.
            var recorderTemplateList = new RecorderTemplateList(channelSelections, parameterSelections, triggerAttributes, triggerConditions);

            return recorderTemplateList;
        }

        private IChannelSelection ParseChannelSelection(XmlNode channelSelectionNode)
        {
            var parser = CreateChannelSelectionParser();
            return parser.Parse(channelSelectionNode);
        }

        private IParameterSelection ParseParameterSelection(XmlNode parameterSelectionNode)
        {
            var parser = CreateParameterSelectionParser();
            return parser.Parse(parameterSelectionNode);
        }

        private ITriggerAttribute ParseTriggerAttribute(XmlNode triggerAttributeNode)
        {
            var parser = CreateTriggerAttributeParser();
            return parser.Parse(triggerAttributeNode);
        }

        private ITriggerCondition ParseTriggerCondition(XmlNode channelSelectionNode)
        {
            var parser = CreateTriggerConditionParser();
            return parser.Parse(channelSelectionNode);
        }

        /// <summary>
        /// Each factory is called once per matching child, so every parsed element gets a fresh
        /// parser. A subclass can override any of the four factories to substitute its own parser
        /// for that kind of element.
        /// </summary>
        protected virtual IChannelSelectionParser CreateChannelSelectionParser()
        {
            return new ChannelSelectionParser();
        }

        protected virtual IParameterSelectionParser CreateParameterSelectionParser()
        {
            return new ParameterSelectionParser();
        }

        protected virtual ITriggerAttributeParser CreateTriggerAttributeParser()
        {
            return new TriggerAttributeParser();
        }

        protected virtual ITriggerConditionParser CreateTriggerConditionParser()
        {
            return new TriggerConditionParser();
        }
    }
}
