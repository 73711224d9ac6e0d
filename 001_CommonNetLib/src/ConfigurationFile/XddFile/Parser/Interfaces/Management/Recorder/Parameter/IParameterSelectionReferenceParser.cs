/*
 * Declares the contract that converts one XML parameter selection reference node into an
 * IParameterSelectionReference object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using System.Xml;

    public interface IParameterSelectionReferenceParser
    {
        IParameterSelectionReference Parse(XmlNode parameterSelectionReferenceNode);

    }
}
