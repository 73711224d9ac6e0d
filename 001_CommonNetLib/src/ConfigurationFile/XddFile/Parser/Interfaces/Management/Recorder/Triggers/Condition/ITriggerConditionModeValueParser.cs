/*
 * Declares the contract that converts one XML trigger condition mode value node into an
 * ITriggerConditionModeValue object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionModeValueParser
    {
        ITriggerConditionModeValue Parse(XmlNode triggerConditionModeValueNode);

    }
}
