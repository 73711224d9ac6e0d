namespace CommonNetLib.Controls.Parameters.Classes
{
    /// <summary>
    /// Enumeration of parameter control format.
    /// </summary>
    public enum EParameterControlFormat
    {
        /// <summary>
        /// Integer is the first member, so a default format value means Integer.
        /// </summary>
        Integer,
        Hex,
        Double,
        Text,
    }
}
