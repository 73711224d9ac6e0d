/*
 * Declares the contract that converts one XML trigger condition node into an ITriggerCondition
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerConditionParser
    {
        ITriggerCondition Parse(XmlNode triggerConditionNode);

    }
}
