/*
 * Declares the contract that converts one XML trigger condition reference node into an
 * ITriggerConditionReference object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerConditionReferenceParser
    {
        ITriggerConditionReference Parse(XmlNode triggerConditionReferenceNode);

    }
}
