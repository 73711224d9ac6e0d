/*
 * Declares the contract that converts one XML trigger mode node into an ITriggerMode object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerModeParser
    {
        ITriggerMode Parse(XmlNode triggerModeNode);

    }
}
