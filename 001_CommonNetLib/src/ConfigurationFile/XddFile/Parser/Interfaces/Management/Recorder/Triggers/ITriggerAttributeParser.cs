/*
 * Declares the contract that converts one XML trigger attribute node into an ITriggerAttribute
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerAttributeParser
    {
        ITriggerAttribute Parse(XmlNode triggerAttributeNode);

    }
}
