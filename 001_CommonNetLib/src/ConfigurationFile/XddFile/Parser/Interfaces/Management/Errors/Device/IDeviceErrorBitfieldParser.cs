/*
 * Builds an IDeviceErrorBitfield data object from a device-error bitfield XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device
{
    public interface IDeviceErrorBitfieldParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device.IDeviceErrorBitfield Parse(XmlNode deviceErrorBitfieldNode);
    }
}
