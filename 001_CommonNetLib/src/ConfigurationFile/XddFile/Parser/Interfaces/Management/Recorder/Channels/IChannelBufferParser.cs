/*
 * Declares the contract that converts a single XML channel buffer node into an IChannelBuffer
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelBufferParser
    {
        IChannelBuffer Parse(XmlNode channelBufferNode);

    }
}
