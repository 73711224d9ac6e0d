/*
 * Declares the contract that converts one XML trigger condition high node into an
 * ITriggerConditionHigh object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionHighParser
    {
        ITriggerConditionHigh Parse(XmlNode triggerConditionHighNode);

    }
}
