/*
 * Declares the contract that converts one XML recorder configuration list node into an
 * IRecorderConfigurationList object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Configurations
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
    using System.Xml;

    public interface IRecorderConfigurationListParser
    {
        IRecorderConfigurationList Parse(XmlNode recorderConfigurationListNode);

    }
}
