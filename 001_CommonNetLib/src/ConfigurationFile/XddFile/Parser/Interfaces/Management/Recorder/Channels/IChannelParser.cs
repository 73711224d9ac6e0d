/*
 * Declares the contract that converts one XML channel node into an IChannel data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelParser
    {
        IChannel Parse(XmlNode channelNode);

    }
}
