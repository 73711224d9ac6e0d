/*
 * Builds an IDeviceErrorHistory data object from a device-error history XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device
{
    public interface IDeviceErrorHistoryParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device.IDeviceErrorHistory Parse(XmlNode deviceErrorHistoryNode);
    }
}
