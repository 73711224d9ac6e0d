/*
 * Declares the contract that converts one XML parameter buffer node into an IParameterBuffer
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using System.Xml;

    public interface IParameterBufferParser
    {
        IParameterBuffer Parse(XmlNode parameterBufferNode);

    }
}
