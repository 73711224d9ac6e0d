/*
 * Declares the contract that converts one XML label node into an IUserMessageElement data object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.UserMessages
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
    using System.Xml;

    public interface IUserMessageLabelParser
    {
        IUserMessageElement Parse(XmlNode labelNode);

    }
}
