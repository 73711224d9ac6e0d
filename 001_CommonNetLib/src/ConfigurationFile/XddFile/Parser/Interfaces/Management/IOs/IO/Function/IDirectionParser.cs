/*
 * Builds an IDirection data object for an IO function from a direction node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IDirectionParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IDirection Parse(XmlNode directionNode);
    }
}
