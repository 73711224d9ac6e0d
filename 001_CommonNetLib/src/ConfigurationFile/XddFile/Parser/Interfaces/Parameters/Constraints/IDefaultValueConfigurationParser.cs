/*
 * Declares the contract that converts one XML default value configuration node into an
 * IDefaultValueConfiguration data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IDefaultValueConfigurationParser
    {
        IDefaultValueConfiguration Parse(XmlNode defaultValueConfigurationNode);

    }
}
