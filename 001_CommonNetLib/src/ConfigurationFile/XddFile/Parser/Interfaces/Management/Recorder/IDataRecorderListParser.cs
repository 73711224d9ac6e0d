/*
 * Builds the IDataRecorderList data object from the data-recorder list XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder
{
    public interface IDataRecorderListParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.IDataRecorderList Parse(XmlNode dataRecorderListNode);
    }
}
