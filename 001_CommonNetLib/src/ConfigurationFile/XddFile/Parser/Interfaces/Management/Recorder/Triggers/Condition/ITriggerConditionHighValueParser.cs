/*
 * Declares the contract that converts one XML trigger condition high value node into an
 * ITriggerConditionHighValue object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionHighValueParser
    {
        ITriggerConditionHighValue Parse(XmlNode triggerConditionHighValueNode);

    }
}
