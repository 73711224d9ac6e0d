/*
 * Builds the IDeviceManager data object from a device-manager XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management
{
    public interface IDeviceManagerParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IDeviceManager Parse(XmlNode deviceManagerNode);
    }
}
