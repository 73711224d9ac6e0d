/*
 * Builds a DeviceErrorBitfield from four parts: the element's unique id, an error-register
 * reference, a warning-mask reference and the device error children. The two references sit inside
 * wrapper elements, so their helpers pass the wrapper's first child node to a ReferenceParser.
 * Each device error is parsed by DeviceErrorParser, and the errors keep their document order in
 * the list.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device
{
    public class DeviceErrorBitfieldParser : XmlParser, IDeviceErrorBitfieldParser
    {
        public IDeviceErrorBitfield Parse(XmlNode deviceErrorBitfieldNode)
        {
            var id = ReadNodeUniqueId(deviceErrorBitfieldNode);
            // Both references start null and stay null when their wrapper is absent. The error
            // list instead starts empty, so a bitfield without error children still gets a
            // non-null list.
            IIdReference errorRegisterReference = null;
            IIdReference warningMaskReference = null;
            var errors = new List<IDeviceError>();

            foreach (XmlNode childNode in deviceErrorBitfieldNode)
            {
                if (childNode.Name == XmlConstants.ElementErrorRegister)
                {
                    errorRegisterReference = ParseErrorRegister(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementWarningMask)
                {
                    warningMaskReference = ParseWarningMask(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementDeviceError)
                {
                    var error = ParseDeviceError(childNode);
                    errors.Add(error);
                }
            }

            return new DeviceErrorBitfield(id, errorRegisterReference, warningMaskReference, errors);
        }

        /// <summary>
        /// FirstChild steps past the wrapper element to the node whose attribute the reference
        /// parser reads.
        /// </summary>
        private IIdReference ParseErrorRegister(XmlNode errorRegisterNode) { return ParseIdReference(errorRegisterNode.FirstChild); }

        private IIdReference ParseWarningMask(XmlNode warningMaskNode) { return ParseIdReference(warningMaskNode.FirstChild); }

        private IDeviceError ParseDeviceError(XmlNode deviceErrorNode) { return CreateDeviceErrorParser().Parse(deviceErrorNode); }

        private IIdReference ParseIdReference(XmlNode referenceNode) { return CreateIdReferenceParser().Parse(referenceNode); }

        /// <summary>
        /// Both factories are virtual and called once per child, so a subclass can substitute
        /// either nested parser.
        /// </summary>
        protected virtual IDeviceErrorParser CreateDeviceErrorParser() { return new DeviceErrorParser(); }

        protected virtual IIdReferenceParser CreateIdReferenceParser() { return new ReferenceParser(); }
    }
}
