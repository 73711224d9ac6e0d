namespace CommonNetLib.Controls.Magnifier
{
    /// <summary>
    /// Definition of the deviation measurement frame type.
    /// </summary>
    public enum FrameType
    {
        /// <summary>
        /// Use a circular frame.
        /// </summary>
        Circle,

        /// <summary>
        /// Use a rectangular frame.
        /// </summary>
        Rectangle,
    }
}
