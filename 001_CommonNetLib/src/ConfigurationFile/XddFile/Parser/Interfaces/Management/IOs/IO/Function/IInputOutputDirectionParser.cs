/*
 * Builds an IInputOutputDirection data object, a type separate from IDirection, from its XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IInputOutputDirectionParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IInputOutputDirection Parse(XmlNode inputOutputDirectionNode);
    }
}
