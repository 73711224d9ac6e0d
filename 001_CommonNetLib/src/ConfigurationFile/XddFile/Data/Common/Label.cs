using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    /// <summary>
    /// The parameterless constructor leaves Content and Language null; only InitContent can set
    /// Content afterwards.
    /// </summary>
    [Serializable]
    public class Label : ILabel, IUserMessageElement
    {
        public Label()
        {
        }

        /// <summary>
        /// This class has the function of a label in a specific language.
        /// </summary>
        /// <param name="content">Content of the label.</param>
        /// <param name="language">Language of the label.</param>
        public Label(string content, string language)
        {
            Content = content;
            Language = language;
        }

        /// <summary>
        /// Content of the label.
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// Language of the label.
        /// </summary>
        public string Language { get; }

        /// <summary>
        /// Replaces the content later, for example when the text is resolved after construction;
        /// Language cannot be changed.
        /// </summary>
        public void InitContent(string content)
        {
            Content = content;
        }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        public string GetMessageText()
        {
            // Returns null when the label was built with the parameterless constructor and
            // InitContent was never called.
            return Content;
        }
    }
}
