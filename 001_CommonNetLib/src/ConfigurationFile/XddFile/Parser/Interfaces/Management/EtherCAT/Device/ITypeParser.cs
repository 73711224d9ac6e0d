/*
 * Builds an EtherCAT device IType data object from a type node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device
{
    public interface ITypeParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device.IType Parse(XmlNode typeNode);
    }
}
