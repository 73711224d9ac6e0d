/*
 * Builds an IPolarity data object for an IO function from a polarity node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IPolarityParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IPolarity Parse(XmlNode polarityNode);
    }
}
