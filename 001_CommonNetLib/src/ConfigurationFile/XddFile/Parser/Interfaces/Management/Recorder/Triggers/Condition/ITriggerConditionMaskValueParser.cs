/*
 * Declares the contract that converts one XML trigger condition mask value node into an
 * ITriggerConditionMaskValue object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionMaskValueParser
    {
        ITriggerConditionMaskValue Parse(XmlNode triggerConditionMaskValueNode);

    }
}
