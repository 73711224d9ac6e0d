/*
 * Declares the contract that converts one XML trigger group selection node into an
 * ITriggerGroupSelection object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerGroupSelectionParser
    {
        ITriggerGroupSelection Parse(XmlNode triggerGroupSelectionNode);

    }
}
