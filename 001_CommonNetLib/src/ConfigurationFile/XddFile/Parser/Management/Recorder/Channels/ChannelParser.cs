/*
 * Turns a channel element into a Channel by reading its unique id and sorting its direct children
 * by element name into labels, a parameter reference, parameter-selection id references and a
 * channel buffer. Labels and the parameter reference are read with helpers inherited from
 * DataElementParser. Id references and the channel buffer go through parsers obtained from
 * overridable factory methods, and each call creates a new parser instance.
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
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;

    public class ChannelParser : DataElementParser, IChannelParser
    {
        public IChannel Parse(XmlNode channelNode)
        {
            var uniqueId = ReadNodeUniqueId(channelNode);

            var labels = new List<ILabel>();
            IDataElementReference parameterReference = null;
            var parameterSelections = new List<IIdReference>();
            IChannelBuffer channelBuffer = null;

            // Multi-valued children (labels and parameter-selection references) accumulate in
            // document order, so several of each are kept. Single-valued ones (the parameter
            // reference and the channel buffer) keep only their last occurrence. A channel element
            // with no children yields empty lists and nulls rather than failing here.
            foreach (var node in channelNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementParameterSelectionIdRef)
                {
                    var idReference = ParseIdReference(childNode);
                    parameterSelections.Add(idReference);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementChannelBuffer)
                {
                    channelBuffer = ParseChannelBuffer(childNode);
                }
            }

            // The lists are passed even when empty, so labels and selections arrive as empty
            // collections rather than null, while parameterReference and channelBuffer may still
            // be null.
            var channel = new Channel(uniqueId, labels, parameterReference, parameterSelections, channelBuffer);

            return channel;
        }

        private IIdReference ParseIdReference(XmlNode referenceNode)
        {
            var parser = CreateIdReferenceParser();
            return parser.Parse(referenceNode);
        }

        private IChannelBuffer ParseChannelBuffer(XmlNode channelBufferNode)
        {
            var parser = CreateChannelBufferParser();
            return parser.Parse(channelBufferNode);
        }

        protected virtual IIdReferenceParser CreateIdReferenceParser()
        {
            return new ReferenceParser();
        }

        protected virtual IChannelBufferParser CreateChannelBufferParser()
        {
            return new ChannelBufferParser();
        }
    }
}
