/*
 * Reads the device identity section into a DeviceIdentity, with each recognised child element
 * filling one field. Text elements become strings, family, text and URL elements become label
 * lists, the order number becomes an integer, and version elements feed a single firmware version
 * object. Every field starts with a default (an empty string, an empty list, zero or a new
 * FirmwareVersion), so any missing element leaves its default in the result. Children are visited
 * in document order, and unrecognised names are ignored.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.Common.Files.Firmware.Infos;
using CommonNetLib.Common.Files.Interfaces;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Identity;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Identity;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Identity;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Identity
{
    public class DeviceIdentityParser : XmlParser, IDeviceIdentityParser
    {
        public IDeviceIdentity Parse(XmlNode deviceIdentityNode)
        {
            string vendorName = string.Empty;
            List<ILabel> deviceFamily = new List<ILabel>();
            string productFamily = string.Empty;
            string productName = string.Empty;
            List<ILabel> productText = new List<ILabel>();
            List<ILabel> productUrl = new List<ILabel>();
            string productPicture = string.Empty;
            int orderNumber = 0;
            // A single version object is shared by all version elements, and each element sets
            // only the field that its type attribute selects.
            IFirmwareVersion version = new FirmwareVersion();

            foreach (XmlNode childNode in deviceIdentityNode)
            {
                if (childNode.Name == XmlConstants.ElementVendorName)
                {
                    // For repeated scalar elements the last occurrence wins, while repeated list
                    // elements keep appending to the same list.
                    vendorName = ReadNodeContent(childNode, XmlConstants.ElementVendorName);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceFamily)
                {
                    ParseList(childNode, ref deviceFamily);
                }
                else if (childNode.Name == XmlConstants.ElementProductFamily)
                {
                    productFamily = ReadNodeContent(childNode, XmlConstants.ElementProductFamily);
                }
                else if (childNode.Name == XmlConstants.ElementProductName)
                {
                    productName = ReadNodeContent(childNode, XmlConstants.ElementProductName);
                }
                else if (childNode.Name == XmlConstants.ElementProductText)
                {
                    ParseList(childNode, ref productText);
                }
                else if (childNode.Name == XmlConstants.ElementProductUrl)
                {
                    ParseList(childNode, ref productUrl);
                }
                else if (childNode.Name == XmlConstants.ElementProductPicture)
                {
                    productPicture = ReadNodeContent(childNode, XmlConstants.ElementProductPicture);
                }
                else if (childNode.Name == XmlConstants.ElementOrderNumber)
                {
                    // orderNumber is passed by ref and stays 0 unless ReadNodeContent assigns it.
                    ReadNodeContent(childNode, XmlConstants.ElementOrderNumber, ref orderNumber);
                }
                else if (childNode.Name == XmlConstants.ElementVersion)
                {
                    ParseVersion(childNode, ref version);
                }
            }

            DeviceIdentity deviceIdentity = new DeviceIdentity(vendorName, deviceFamily, productFamily, productName,
                productText, productUrl, productPicture, orderNumber, version);

            return deviceIdentity;
        }

        /// <summary>
        /// Every child node is handed to the label parser without a name check and appended in
        /// document order. The ref list is never reassigned, only extended in place.
        /// </summary>
        private void ParseList(XmlNode deviceFamilyNode, ref List<ILabel> list)
        {
            foreach (XmlNode childNode in deviceFamilyNode)
            {
                ILabel label = ParseLabel(childNode);

                list.Add(label);
            }
        }

        private ILabel ParseLabel(XmlNode labelNode)
        {
            ILabelParser labelParser = CreateLabelParser();

            return labelParser.ParseLabel(labelNode);
        }

        /// <summary>
        /// Reads the version element's numeric content and its type attribute, then stores the
        /// value in the matching field: "SW" for software, "HW" for hardware, "APPNB" for
        /// application number and "APPVER" for application version. Any other type string changes
        /// nothing, so a type of "sw" is dropped. The shared object is changed in place rather than
        /// replaced.
        /// </summary>
        private void ParseVersion(XmlNode childNode, ref IFirmwareVersion version)
        {
            ushort versionValue = 0;
            ReadNodeContent(childNode, XmlConstants.ElementVersion, ref versionValue);

            string versionType = ReadNodeAttributeValue(childNode, XmlConstants.AttributeVersionType);

            if (versionType == "SW")
            {
                version.SoftwareVersion = versionValue;
            }
            else if (versionType == "HW")
            {
                version.HardwareVersion = versionValue;
            }
            else if (versionType == "APPNB")
            {
                version.ApplicationNumber = versionValue;
            }
            else if (versionType == "APPVER")
            {
                version.ApplicationVersion = versionValue;
            }
        }

        /// <summary>
        /// This virtual factory is called for every label in every list, so overriding it changes
        /// how all identity labels are parsed.
        /// </summary>
        protected virtual ILabelParser CreateLabelParser()
        {
            return new LabelParser();
        }
    }
}
