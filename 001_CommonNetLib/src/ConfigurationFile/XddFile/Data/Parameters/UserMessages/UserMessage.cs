/*
 * Holds a user message as an ordered list of IUserMessageElement items. ParameterValue carries one
 * of these as an optional attachment. The list is stored by reference and not checked.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages
{
    [Serializable]
    public class UserMessage : IUserMessage
    {
        #region Properties
        public List<IUserMessageElement> UserMessageElements { get; }
        #endregion

        #region Methods
        #endregion

        #region Life-cycle
        public UserMessage(List<IUserMessageElement> userMessageElements)
        {
            UserMessageElements = userMessageElements;
        }
        #endregion
    }
}
