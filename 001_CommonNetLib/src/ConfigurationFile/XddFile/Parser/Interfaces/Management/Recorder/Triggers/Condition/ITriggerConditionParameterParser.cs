/*
 * Declares the contract that converts one XML trigger condition parameter node into an
 * ITriggerConditionParameter object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
    using System.Xml;

    public interface ITriggerConditionParameterParser
    {
        ITriggerConditionParameter Parse(XmlNode triggerConditionParameterNode);

    }
}
