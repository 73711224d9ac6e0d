/*
 * Declares the contract that converts one XML user message node into an IUserMessage object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.UserMessages
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
    using System.Xml;

    public interface IUserMessageParser
    {
        IUserMessage Parse(XmlNode userMessageNode);

    }
}
