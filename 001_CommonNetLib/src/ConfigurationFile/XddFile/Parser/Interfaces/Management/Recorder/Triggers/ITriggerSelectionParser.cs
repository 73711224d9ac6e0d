/*
 * Declares the contract that converts one XML trigger selection node into an ITriggerSelection
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerSelectionParser
    {
        ITriggerSelection Parse(XmlNode triggerSelectionNode);

    }
}
