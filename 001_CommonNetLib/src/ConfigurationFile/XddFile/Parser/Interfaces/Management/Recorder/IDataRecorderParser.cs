/*
 * Builds one IDataRecorder data object from a single data-recorder XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder
{
    public interface IDataRecorderParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.IDataRecorder Parse(XmlNode dataRecorderNode);
    }
}
