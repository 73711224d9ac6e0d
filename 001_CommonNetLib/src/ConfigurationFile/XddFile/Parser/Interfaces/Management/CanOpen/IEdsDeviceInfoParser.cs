/*
 * Builds an IEdsDeviceInfo data object from the matching XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen
{
    public interface IEdsDeviceInfoParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen.IEdsDeviceInfo Parse(XmlNode edsDeviceInfoNode);
    }
}
