/*
 * Builds the ICanOpenInformation data object from the CANopen information XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen
{
    public interface ICanOpenInformationParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen.ICanOpenInformation Parse(XmlNode canOpenInformationNode);
    }
}
