/*
 * Declares the contract that converts one XML channel selection reference node into an
 * IChannelSelectionReference object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
    using System.Xml;

    public interface IChannelSelectionReferenceParser
    {
        IChannelSelectionReference Parse(XmlNode channelSelectionReferenceNode);

    }
}
