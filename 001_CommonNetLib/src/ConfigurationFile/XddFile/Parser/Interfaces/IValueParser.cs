/*
 * Builds a plain IValue, content with encoding, from a value node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces
{
    public interface IValueParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes.IValue Parse(XmlNode valueNode);
    }
}
