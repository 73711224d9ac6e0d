/*
 * Declares the contract that converts one XML trigger condition low node into an
 * ITriggerConditionLow object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionLowParser
    {
        ITriggerConditionLow Parse(XmlNode triggerConditionLowNode);

    }
}
