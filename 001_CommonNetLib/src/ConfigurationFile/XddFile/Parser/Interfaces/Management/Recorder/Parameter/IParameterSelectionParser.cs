/*
 * Declares the contract that converts one XML parameter selection node into an IParameterSelection
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using System.Xml;

    public interface IParameterSelectionParser
    {
        IParameterSelection Parse(XmlNode parameterSelectionNode);

    }
}
