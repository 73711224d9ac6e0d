/*
 * One part of a user message; GetMessageText returns that part's text.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages
{
    public interface IUserMessageElement
    {
        string GetMessageText();
    }
}
