/*
 * Declares the contract that converts one XML trigger condition low value node into an
 * ITriggerConditionLowValue object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionLowValueParser
    {
        ITriggerConditionLowValue Parse(XmlNode triggerConditionLowValueNode);

    }
}
