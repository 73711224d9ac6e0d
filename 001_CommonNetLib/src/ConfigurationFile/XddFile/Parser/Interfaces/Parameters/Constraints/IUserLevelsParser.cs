/*
 * Declares the contract that converts one XML user levels node into an IUserLevels object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IUserLevelsParser
    {
        IUserLevels Parse(XmlNode userLevelsNode);

    }
}
