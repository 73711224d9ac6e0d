namespace CommonNetLib.Controls.MessageBoxCtrl
{
    /// <summary>
    /// Type of a message box.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Error is the first member, so a default MessageType value means Error.
        /// </summary>
        Error,
        Warning,
        ActionIndependentWarning,
        Info,
        Question,
        ActionIndependentQuestion,
        UserInfo,
    }
}
