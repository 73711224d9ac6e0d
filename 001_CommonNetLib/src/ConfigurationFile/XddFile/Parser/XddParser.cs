/*
 * Turns a loaded XML document into a device profile object. Parse checks the root element, then
 * walks its direct children in document order. Each recognised section goes to a parser obtained
 * from one of the four virtual factory methods, and the result is stored on the matching profile
 * property. Subclasses can swap any section parser by overriding its factory without changing the
 * dispatch loop.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data;
using CommonNetLib.ConfigurationFile.XddFile.Data;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Identity;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Identity;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser
{
    /// <summary>
    /// Holds no state. Reads the device profile root and hands each section to its parser;
    /// a missing section stays null and unknown elements are ignored.
    /// </summary>
    public class XddParser : IXddParser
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
            // Names are compared exactly, and XmlNode.Name includes any namespace prefix, so a
            // prefixed root element is rejected. A document with no root element also yields null.
            if (rootNode == null || rootNode.Name != XmlConstants.ElementDeviceProfile)
            {
                return null;
            }

            var deviceProfile = new DeviceProfile();
            // Only direct children are visited; nested elements are left to the section parsers.
            // If a section appears twice, the later one wins, because each match assigns the
            // property again.
            foreach (XmlNode childNode in rootNode)
            {
                if (childNode.Name == XmlConstants.ElementDeviceIdentity)
                {
                    deviceProfile.DeviceIdentity = CreateDeviceIdentityParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceManager)
                {
                    deviceProfile.DeviceManager = CreateDeviceManagerParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceHardware)
                {
                    deviceProfile.DeviceHardware = CreateDeviceHardwareParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementApplicationProcess)
                {
                    deviceProfile.ApplicationProcess = CreateApplicationProcessParser().Parse(childNode);
                }
            }
            // A profile is returned even when no child matched. A valid root therefore never
            // produces null here, only a profile with no sections set by this loop.
            return deviceProfile;
        }

        /// <summary>
        /// Factory hooks for subclasses. A new parser is created for each section.
        /// </summary>
        protected virtual IDeviceIdentityParser CreateDeviceIdentityParser()
        {
            return new DeviceIdentityParser();
        }

        protected virtual IDeviceManagerParser CreateDeviceManagerParser()
        {
            return new DeviceManagerParser();
        }

        protected virtual IDeviceHardwareParser CreateDeviceHardwareParser()
        {
            return new DeviceHardwareParser();
        }

        protected virtual IApplicationProcessParser CreateApplicationProcessParser()
        {
            return new ApplicationProcessParser();
        }
    }
}
