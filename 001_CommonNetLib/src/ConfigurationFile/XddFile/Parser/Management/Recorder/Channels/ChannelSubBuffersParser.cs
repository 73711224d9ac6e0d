/*
 * Collects every parameter-reference child of a sub-buffers element, in document order, into a
 * ChannelSubBuffers object, using the ParseParameterReference helper inherited from
 * DataElementParser. Other children are ignored. With no matching child the result wraps an empty
 * list rather than null.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;

    public class ChannelSubBuffersParser : DataElementParser, IChannelSubBuffersParser
    {
        public IChannelSubBuffers Parse(XmlNode channelSubBuffersNode)
        {
            var parameterReferences = new List<IDataElementReference>();

            foreach (var node in channelSubBuffersNode)
            {
                var childNode = (XmlNode) node;

                // Unlike the single parameter reference of a channel or a parameter buffer, every
                // match here is kept, duplicates included.
                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    var parameterReference = ParseParameterReference(childNode);
                    parameterReferences.Add(parameterReference);
                }
            }

            var channelSubBuffers = new ChannelSubBuffers(parameterReferences);

            return channelSubBuffers;
        }
    }
}
