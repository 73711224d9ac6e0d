/*
 * Declares the contract that converts one XML parameters node into an IParameters object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using System.Xml;

    public interface IParametersParser
    {
        IParameters Parse(XmlNode parametersNode);

    }
}
