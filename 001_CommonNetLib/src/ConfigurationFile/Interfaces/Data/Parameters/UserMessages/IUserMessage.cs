/*
 * A user message made from a list of message elements.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages
{
    public interface IUserMessage
    {
        List<IUserMessageElement> UserMessageElements { get; }
    }
}
