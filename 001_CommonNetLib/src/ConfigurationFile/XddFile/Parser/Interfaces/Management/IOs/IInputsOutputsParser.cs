/*
 * Builds an IInputsOutputs data object from an inputs-outputs XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs
{
    public interface IInputsOutputsParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IInputsOutputs Parse(XmlNode inputsOutputsNode);
    }
}
