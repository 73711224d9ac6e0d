/*
 * Builds a channel buffer object from an XML element by scanning its direct children for a
 * parameter-buffer element and a sub-buffers element. Each one found is handed to its own child
 * parser, and both results go into the ChannelBuffer constructor. The child parsers come from
 * protected virtual factory methods, so a subclass can swap them, and a fresh parser is created
 * for every matching child.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels
{
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter;

    public class ChannelBufferParser : IChannelBufferParser
    {
        public IChannelBuffer Parse(XmlNode channelBufferNode)
        {
            IParameterBuffer parameterBuffer = null;
            IChannelSubBuffers channelSubBuffers = null;

            // Enumerating an XmlNode walks its direct children only, so text, comment and
            // unrecognised element nodes match neither name and are skipped. If a name occurs
            // twice, the later child overwrites the earlier result. A missing child leaves its
            // slot null when the constructor is called.
            foreach (var node in channelBufferNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementParameterBuffer)
                {
                    parameterBuffer = ParseParameterBuffer(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementChannelSubBuffers)
                {
                    channelSubBuffers = ParseChannelSubBuffers(childNode);
                }
            }

            var channelBuffer = new ChannelBuffer(parameterBuffer, channelSubBuffers);

            return channelBuffer;
        }

        private IParameterBuffer ParseParameterBuffer(XmlNode parameterBufferNode)
        {
            var parser = CreateParameterBufferParser();
            return parser.Parse(parameterBufferNode);
        }

        private IChannelSubBuffers ParseChannelSubBuffers(XmlNode channelSubBuffersNode)
        {
            var parser = CreateChannelSubBuffersParser();
            return parser.Parse(channelSubBuffersNode);
        }

        protected virtual IParameterBufferParser CreateParameterBufferParser()
        {
            return new ParameterBufferParser();
        }

        protected virtual IChannelSubBuffersParser CreateChannelSubBuffersParser()
        {
            return new ChannelSubBuffersParser();
        }
    }
}
