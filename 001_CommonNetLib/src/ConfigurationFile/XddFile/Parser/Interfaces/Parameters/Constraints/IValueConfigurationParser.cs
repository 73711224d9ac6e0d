/*
 * Declares the contract that converts one XML value configuration node into an IValueConfiguration
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IValueConfigurationParser
    {
        IValueConfiguration Parse(XmlNode valueConfigurationNode);

    }
}
