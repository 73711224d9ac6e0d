/*
 * Builds the IInputsOutputsList data object from the inputs-outputs list XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs
{
    public interface IInputsOutputsListParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IInputsOutputsList Parse(XmlNode inputsOutputsListNode);
    }
}
