/*
 * Declares the contract that converts one XML trigger group node into an ITriggerGroup object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
    using System.Xml;

    public interface ITriggerGroupParser
    {
        ITriggerGroup Parse(XmlNode triggerGroupNode);

    }
}
