/*
 * Builds the Channels collection from a channels element by parsing each direct channel child with
 * a ChannelParser and keeping the results in document order. Any other child is skipped, and an
 * element with no matching child gives an empty collection.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;

    public class ChannelsParser : IChannelsParser
    {
        public IChannels Parse(XmlNode channelsNode)
        {
            var items = new List<IChannel>();

            foreach (var node in channelsNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementChannel)
                {
                    var item = ParseChannel(childNode);
                    items.Add(item);
                }
            }

            var channels = new Channels(items);

            return channels;
        }

        private IChannel ParseChannel(XmlNode channelNode)
        {
            var parser = CreateChannelParser();
            return parser.Parse(channelNode);
        }

        /// <summary>
        /// Called once per channel child, so every channel is parsed by a fresh parser and no
        /// parser state carries over between channels. Override this to substitute another
        /// IChannelParser.
        /// </summary>
        protected virtual IChannelParser CreateChannelParser()
        {
            return new ChannelParser();
        }
    }
}
