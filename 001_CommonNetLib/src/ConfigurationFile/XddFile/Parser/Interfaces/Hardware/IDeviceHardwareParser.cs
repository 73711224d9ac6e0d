/*
 * Builds the IDeviceHardware data object from a device-hardware XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IDeviceHardwareParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IDeviceHardware Parse(XmlNode deviceHardwareNode);
    }
}
