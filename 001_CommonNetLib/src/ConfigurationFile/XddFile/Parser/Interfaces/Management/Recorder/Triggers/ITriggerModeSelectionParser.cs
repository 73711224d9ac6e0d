/*
 * Declares the contract that converts one XML trigger mode selection node into an
 * ITriggerModeSelection object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerModeSelectionParser
    {
        ITriggerModeSelection Parse(XmlNode triggerModeSelectionNode);

    }
}
