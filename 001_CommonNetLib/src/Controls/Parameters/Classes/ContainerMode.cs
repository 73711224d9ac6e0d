namespace CommonNetLib.Controls.Parameters.Classes
{
    /// <summary>
    /// Container mode definition.
    /// </summary>
    public enum ContainerMode
    {
        /// <summary>
        /// Default mode.
        /// </summary>
        Default,

        /// <summary>
        /// DataGrid mode.
        /// </summary>
        DataGrid,
    }
}
