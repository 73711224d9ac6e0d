/*
 * Builds one IDigitalInputOutput, a combined digital input and output, from its XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO
{
    public interface IDigitalInputOutputParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.IDigitalInputOutput Parse(XmlNode digitalInputOutputNode);
    }
}
