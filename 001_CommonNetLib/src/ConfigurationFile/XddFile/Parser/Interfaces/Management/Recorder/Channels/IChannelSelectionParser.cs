/*
 * Declares the contract that converts one XML channel selection node into an IChannelSelection
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelSelectionParser
    {
        IChannelSelection Parse(XmlNode channelSelectionNode);

    }
}
