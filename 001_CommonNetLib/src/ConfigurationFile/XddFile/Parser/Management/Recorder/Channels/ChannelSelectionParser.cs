/*
 * Parses a channel-selection element into a ChannelSelection made of its unique id and the id
 * references found in its channel-reference children, in document order. Each reference child is
 * handed to a new ReferenceParser from an overridable factory. Children with any other name are
 * ignored.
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

    public class ChannelSelectionParser : XmlParser, IChannelSelectionParser
    {
        public IChannelSelection Parse(XmlNode channelSelectionNode)
        {
            var uniqueId = ReadNodeUniqueId(channelSelectionNode);

            // Stays empty, not null, when the selection lists no channels. Duplicate references
            // are kept as separate entries because nothing here checks for repeats.
            var channelSubsets = new List<IIdReference>();

            foreach (var node in channelSelectionNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementChannelIdRef)
                {
                    var channelReference = ParseIdReference(childNode);
                    channelSubsets.Add(channelReference);
                }
            }

            var channelSelection = new ChannelSelection(uniqueId, channelSubsets);

            return channelSelection;
        }

        private IIdReference ParseIdReference(XmlNode referenceNode)
        {
            var parser = CreateIdReferenceParser();
            return parser.Parse(referenceNode);
        }

        /// <summary>
        /// A subclass or test can override this to supply a different IIdReferenceParser. It is
        /// called once per reference child.
        /// </summary>
        protected virtual IIdReferenceParser CreateIdReferenceParser()
        {
            return new ReferenceParser();
        }
    }
}
