/*
 * Declares the contract that converts one XML trigger condition mode node into an
 * ITriggerConditionMode object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionModeParser
    {
        ITriggerConditionMode Parse(XmlNode triggerConditionModeNode);

    }
}
