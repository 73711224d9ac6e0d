/*
 * Builds an IEdsDevice data object from the matching XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen
{
    public interface IEdsDeviceParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen.IEdsDevice Parse(XmlNode edsDeviceNode);
    }
}
