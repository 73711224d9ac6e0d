/*
 * Declares the contract that converts one XML trigger condition mask node into an
 * ITriggerConditionMask object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionMaskParser
    {
        ITriggerConditionMask Parse(XmlNode triggerConditionMaskNode);

    }
}
