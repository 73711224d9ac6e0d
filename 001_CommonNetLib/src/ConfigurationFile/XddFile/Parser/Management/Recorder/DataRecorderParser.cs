/*
 * Builds a DataRecorder from a data recorder XML element. The element's unique ID is read first;
 * then each direct child is matched by name and passed to one of six sub-parsers obtained from
 * protected virtual factory methods. Every factory returns a new parser per call, so nothing is
 * shared between children, and a subclass can replace any sub-parser by overriding its factory.
 * Sections not present in the XML stay null in the result, and unrecognised children are ignored.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Buffers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Configurations;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Templates;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Buffers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Configurations;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Templates;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder
{
    /// <summary>
    /// xml parser a data recorder tag
    /// </summary>
    public class DataRecorderParser : XmlParser, Interfaces.Management.Recorder.IDataRecorderParser
    {
        /// <summary>
        /// parser the data recorder xml node
        /// </summary>
        /// <param name="dataRecorderNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public IDataRecorder Parse(XmlNode dataRecorderNode)
        {
            // The ID belongs to the recorder element itself rather than to a child, so it is read
            // through the inherited XmlParser helper before the children are visited.
            string uniqueID = ReadNodeUniqueId(dataRecorderNode);

            // All six sections default to null; a recorder element with no recognised children
            // yields a DataRecorder that carries only its ID.
            IRecorderTemplateList recorderTemplateList = null;
            IParameters parameters = null;
            IBuffer buffer = null;
            IChannels channels = null;
            ITriggerGroupSelection triggerGroupSelection = null;
            IRecorderConfigurationList recorderConfigurationList = null;

            // Only direct children are visited, in document order; nested elements are handled by
            // the sub-parsers.
            foreach (XmlNode subNode in dataRecorderNode)
            {
                // Matching uses exact, case-sensitive string equality against XmlConstants. A
                // repeated element is parsed each time, and only its last occurrence is kept.
                if (subNode.Name == XmlConstants.ElementRecorderTemplateList)
                {
                    recorderTemplateList = ParseRecorderTemplateList(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementParameters)
                {
                    parameters = ParseParameters(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementBuffer)
                {
                    buffer = ParseBuffer(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementChannels)
                {
                    channels = ParseChannels(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementTriggerGroupSelection)
                {
                    triggerGroupSelection = ParseTriggerGroupSelection(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementRecorderConfigurationList)
                {
                    recorderConfigurationList = ParseRecorderConfigurationList(subNode);
                }
            }

            // The arguments are positional and must follow the DataRecorder constructor order,
            // with the unique ID first.
            return new DataRecorder(uniqueID, recorderTemplateList, parameters, buffer, channels, triggerGroupSelection, recorderConfigurationList);
        }

        /// <summary>
        /// Each private helper is a one-line bridge from the dispatch loop to a newly created
        /// sub-parser. Exceptions from a sub-parser are not caught, so they leave Parse unfinished.
        /// </summary>
        private IRecorderTemplateList ParseRecorderTemplateList(XmlNode recorderTemplateListNode)
        {
            return CreateRecorderTemplateListParser().Parse(recorderTemplateListNode);
        }

        private IParameters ParseParameters(XmlNode parametersNode)
        {
            return CreateParametersParser().Parse(parametersNode);
        }

        private IBuffer ParseBuffer(XmlNode bufferNode)
        {
            return CreateBufferParser().Parse(bufferNode);
        }

        private IChannels ParseChannels(XmlNode channelsNode)
        {
            return CreateChannelsParser().Parse(channelsNode);
        }

        private ITriggerGroupSelection ParseTriggerGroupSelection(XmlNode triggerGroupSelectionNode)
        {
            return CreateTriggerGroupSelectionParser().Parse(triggerGroupSelectionNode);
        }

        private IRecorderConfigurationList ParseRecorderConfigurationList(XmlNode recorderConfigurationListNode)
        {
            return CreateRecorderConfigurationListParser().Parse(recorderConfigurationListNode);
        }


        /// <summary>
        /// method that create the recorder template list parser
        /// </summary>
        /// <returns> the new recorder template list parser</returns>
        protected virtual IRecorderTemplateListParser CreateRecorderTemplateListParser()
        {
            // Overriding this factory, or any of its siblings, swaps the parser for that one
            // section only; the dispatch loop in Parse stays unchanged.
            return new RecorderTemplateListParser();
        }

        /// <summary>
        /// method that create the parameters parser
        /// </summary>
        /// <returns>the new parameters parser</returns>
        protected virtual IParametersParser CreateParametersParser()
        {
            return new ParametersParser();
        }

        /// <summary>
        /// method that create the buffer parser
        /// </summary>
        /// <returns>the new buffer parser</returns>
        protected virtual IBufferParser CreateBufferParser()
        {
            return new BufferParser();
        }

        /// <summary>
        /// method that create the channels parser
        /// </summary>
        /// <returns>the new channels parser</returns>
        protected virtual IChannelsParser CreateChannelsParser()
        {
            return new ChannelsParser();
        }

        /// <summary>
        /// method that create the trigger group selection parser
        /// </summary>
        /// <returns>the new trigger group selection parser</returns>
        protected virtual ITriggerGroupSelectionParser CreateTriggerGroupSelectionParser()
        {
            return new TriggerGroupSelectionParser();
        }

        /// <summary>
        /// method that create the recorder configuration list parser
        /// </summary>
        /// <returns>the new recorder configuration list parser</returns>
        protected virtual IRecorderConfigurationListParser CreateRecorderConfigurationListParser()
        {
            return new RecorderConfigurationListParser();
        }
    }
}
