/*
 * Builds a DeviceErrorHistory from the element's unique id and two optional references: one found
 * under a number-of-errors wrapper and one under a first-error-buffer wrapper. Each wrapper's
 * first child node is handed to a ReferenceParser, which reads its unique-id-reference attribute.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device
{
    public class DeviceErrorHistoryParser : XmlParser, IDeviceErrorHistoryParser
    {
        public IDeviceErrorHistory Parse(XmlNode deviceErrorHistoryNode)
        {
            var id = ReadNodeUniqueId(deviceErrorHistoryNode);
            IIdReference paramNumberOfErrorsReference = null;
            IIdReference paramFirstErrorBufferReference = null;

            // Unrecognised children are ignored. A missing wrapper leaves its reference null, and
            // a repeated one overwrites the value read earlier.
            foreach (XmlNode childNode in deviceErrorHistoryNode)
            {
                if (childNode.Name == XmlConstants.ElementParamNumberOfErrors)
                {
                    paramNumberOfErrorsReference = ParseParamNumberOfErrors(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementParamFirstErrorBuffer)
                {
                    paramFirstErrorBufferReference = ParseParamFirstErrorBuffer(childNode);
                }
            }

            // The constructor receives the id first, then the number-of-errors reference, then the
            // first-error-buffer reference.
            return new DeviceErrorHistory(id, paramNumberOfErrorsReference, paramFirstErrorBufferReference);
        }

        /// <summary>
        /// The wrapper itself is not parsed; only its first child node reaches the reference
        /// parser.
        /// </summary>
        private IIdReference ParseParamNumberOfErrors(XmlNode paramNumberOfErrorsNode) { return ParseIdReference(paramNumberOfErrorsNode.FirstChild); }

        private IIdReference ParseParamFirstErrorBuffer(XmlNode paramFirstErrorBuffer) { return ParseIdReference(paramFirstErrorBuffer.FirstChild); }

        private IIdReference ParseIdReference(XmlNode referenceNode) { return CreateIdReferenceParser().Parse(referenceNode); }

        /// <summary>
        /// Overridable factory that produces a fresh reference parser for each read.
        /// </summary>
        protected virtual IIdReferenceParser CreateIdReferenceParser() { return new ReferenceParser(); }
    }
}
