/*
 * Builds one IAnalogInput data object from an analog-input XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO
{
    public interface IAnalogInputParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.IAnalogInput Parse(XmlNode analogInputNode);
    }
}
