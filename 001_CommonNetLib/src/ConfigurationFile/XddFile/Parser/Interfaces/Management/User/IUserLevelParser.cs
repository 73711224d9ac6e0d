/*
 * Declares the contract that converts one XML user level node into an IUserLevel.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.User
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
    using System.Xml;

    public interface IUserLevelParser
    {
        IUserLevel Parse(XmlNode userLevelNode);

    }
}
