/*
 * Declares the contract that converts one XML user level list node into an IUserLevelList.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.User
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
    using System.Xml;

    public interface IUserLevelListParser
    {
        IUserLevelList Parse(XmlNode userLevelListNode);

    }
}
