/*
 * Declares the contract that converts one XML channel sub-buffers node into an IChannelSubBuffers
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelSubBuffersParser
    {
        IChannelSubBuffers Parse(XmlNode channelSubBuffersNode);

    }
}
