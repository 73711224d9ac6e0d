/*
 * Declares the contract that converts one XML trigger condition parameter value node into an
 * ITriggerConditionParameterValue data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionParameterValueParser
    {
        ITriggerConditionParameterValue Parse(XmlNode triggerConditionParameterValueNode);

    }
}
