using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data;
using CommonNetLib.ConfigurationFile.XddFile.Data;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Identity;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser
{
    /// <summary>
    /// Holds no state. Reads the device profile root and hands each section to its parser;
    /// a missing section stays null and unknown elements are ignored.
    /// </summary>
    public class XddParser
    {
        public XddParser()
        {
        }

        /// <summary>
        /// Returns null when the root element is not the device profile.
        /// </summary>
        public IDeviceProfile Parse(XmlDocument document)
        {
            var rootNode = document.DocumentElement;
            if (rootNode == null || rootNode.Name != XmlConstants.ElementDeviceProfile)
            {
                return null;
            }

            var deviceProfile = new DeviceProfile();
            foreach (XmlNode childNode in rootNode)
            {
                if (childNode.Name == XmlConstants.ElementDeviceIdentity)
                {
                    deviceProfile.DeviceIdentity = new DeviceIdentityParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceManager)
                {
                    deviceProfile.DeviceManager = new DeviceManagerParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceHardware)
                {
                    deviceProfile.DeviceHardware = new DeviceHardwareParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementApplicationProcess)
                {
                    deviceProfile.ApplicationProcess = new ApplicationProcessParser().Parse(childNode);
                }
            }
            return deviceProfile;
        }
    }
}
