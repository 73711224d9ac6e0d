/*
 * Builds the IEtherCatSlaveInformation data object from the EtherCAT slave-information XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT
{
    public interface IEtherCatSlaveInformationParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.IEtherCatSlaveInformation Parse(XmlNode etherCatSlaveInformationNode);
    }
}
