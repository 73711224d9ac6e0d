/*
 * Builds one IDigitalInput data object from a digital-input XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO
{
    public interface IDigitalInputParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.IDigitalInput Parse(XmlNode digitalInputNode);
    }
}
