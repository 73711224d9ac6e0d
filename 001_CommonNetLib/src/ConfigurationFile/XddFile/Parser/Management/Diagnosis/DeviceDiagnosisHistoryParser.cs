/*
 * Builds a DeviceDiagnosisHistory from its element's unique id and up to four optional reference
 * children. Each recognised child is a wrapper whose first child node holds the actual reference,
 * so the private helpers step down one level before a ReferenceParser reads the
 * unique-id-reference attribute. A reference whose wrapper is missing stays null. All four
 * references are passed positionally to the constructor, so their order there matters.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Diagnosis;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Diagnosis
{
    public class DeviceDiagnosisHistoryParser : XmlParser, IDeviceDiagnosisHistoryParser
    {
        public IDeviceDiagnosisHistory Parse(XmlNode deviceDiagnosisHistoryNode)
        {
            var id = ReadNodeUniqueId(deviceDiagnosisHistoryNode);
            IIdReference paramMaximumMessagesReference = null;
            IIdReference paramNumberOfMessagesReference = null;
            IIdReference paramLastMessageReference = null;
            IIdReference paramFirstMessageBufferReference = null;

            // Each wrapper name maps to one slot. If a wrapper appears twice, the later one
            // replaces the earlier reference, and unknown children are skipped.
            foreach (XmlNode childNode in deviceDiagnosisHistoryNode)
            {
                if (childNode.Name == XmlConstants.ElementParamMaximumMessage)
                {
                    paramMaximumMessagesReference = ParseMaximumMessages(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementParamNewestMessage)
                {
                    paramNumberOfMessagesReference = ParseNewestMessage(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementParamLastMessage)
                {
                    paramLastMessageReference = ParseLastMessage(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementParamFirstMessageBuffer)
                {
                    paramFirstMessageBufferReference = ParseFirstMessageBuffer(childNode);
                }
            }

            return new DeviceDiagnosisHistory(id, paramMaximumMessagesReference, paramNumberOfMessagesReference, paramLastMessageReference, paramFirstMessageBufferReference);
        }

        /// <summary>
        /// Passes FirstChild rather than the wrapper itself, because the reference is read from the
        /// wrapper's first child node; the three helpers below follow the same pattern.
        /// </summary>
        private IIdReference ParseMaximumMessages(XmlNode maximumMessagesNode) { return ParseIdReference(maximumMessagesNode.FirstChild); }

        private IIdReference ParseNewestMessage(XmlNode newestMessageNode) { return ParseIdReference(newestMessageNode.FirstChild); }

        private IIdReference ParseLastMessage(XmlNode lastMessageNode) { return ParseIdReference(lastMessageNode.FirstChild); }

        private IIdReference ParseFirstMessageBuffer(XmlNode firstMessageBufferNode) { return ParseIdReference(firstMessageBufferNode.FirstChild); }

        private IIdReference ParseIdReference(XmlNode referenceNode) { return CreateIdReferenceParser().Parse(referenceNode); }

        /// <summary>
        /// Virtual factory used by all four helpers. A new ReferenceParser is created for every
        /// reference read, and a subclass may return another IIdReferenceParser.
        /// </summary>
        protected virtual IIdReferenceParser CreateIdReferenceParser() { return new ReferenceParser(); }
    }
}
