/*
 * Declares the contract for turning one XML buffer node into an IBuffer data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Buffers
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;
    using System.Xml;

    public interface IBufferParser
    {
        IBuffer Parse(XmlNode bufferNode);

    }
}
