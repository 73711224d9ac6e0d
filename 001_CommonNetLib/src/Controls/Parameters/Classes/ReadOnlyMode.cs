namespace CommonNetLib.Controls.Parameters.Classes
{
    /// <summary>
    /// Read-only mode definition.
    /// </summary>
    public enum ReadOnlyMode
    {
        /// <summary>
        /// Default mode.
        /// </summary>
        Default,

        /// <summary>
        /// Grayed mode.
        /// </summary>
        Grayed,
    }
}
