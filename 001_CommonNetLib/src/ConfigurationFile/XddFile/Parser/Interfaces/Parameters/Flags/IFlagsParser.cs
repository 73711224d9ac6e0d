/*
 * Declares the contract that converts one XML flags node into an IParameterFlags.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Flags
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags;
    using System.Xml;

    public interface IFlagsParser
    {
        IParameterFlags Parse(XmlNode flagsNode);

    }
}
