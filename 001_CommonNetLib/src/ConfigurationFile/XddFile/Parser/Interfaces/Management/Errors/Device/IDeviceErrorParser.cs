/*
 * Builds one IDeviceError data object from a single device-error XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device
{
    public interface IDeviceErrorParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device.IDeviceError Parse(XmlNode deviceErrorNode);
    }
}
