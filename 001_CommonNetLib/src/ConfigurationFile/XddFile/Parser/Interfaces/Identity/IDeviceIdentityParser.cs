/*
 * Builds the IDeviceIdentity data object from a device-identity XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Identity
{
    public interface IDeviceIdentityParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Identity.IDeviceIdentity Parse(XmlNode deviceIdentityNode);
    }
}
