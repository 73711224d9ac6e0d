/*
 * Builds one IAnalogOutput data object from an analog-output XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO
{
    public interface IAnalogOutputParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.IAnalogOutput Parse(XmlNode analogOutputNode);
    }
}
