/*
 * Builds one IDigitalOutput data object from a digital-output XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO
{
    public interface IDigitalOutputParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.IDigitalOutput Parse(XmlNode digitalOutputNode);
    }
}
