/*
 * Builds an IMask data object for an IO function from a mask node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IMaskParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IMask Parse(XmlNode maskNode);
    }
}
