/*
 * Declares the contract that converts one XML channels node into an IChannels data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelsParser
    {
        IChannels Parse(XmlNode channelsNode);

    }
}
