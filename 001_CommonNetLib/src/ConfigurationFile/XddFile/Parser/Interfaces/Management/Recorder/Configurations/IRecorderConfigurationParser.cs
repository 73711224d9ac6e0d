/*
 * Declares the contract that converts one XML recorder configuration node into an
 * IRecorderConfiguration object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Configurations
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
    using System.Xml;

    public interface IRecorderConfigurationParser
    {
        IRecorderConfiguration Parse(XmlNode recorderConfigurationNode);

    }
}
