/*
 * Declares the contract that converts one XML trigger node into an ITrigger data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerParser
    {
        ITrigger Parse(XmlNode triggerNode);

    }
}
