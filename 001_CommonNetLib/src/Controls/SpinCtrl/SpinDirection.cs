namespace CommonNetLib.Controls.SpinCtrl
{
    /// <summary>
    /// Spin direction.
    /// </summary>
    public enum SpinDirection
    {
        /// <summary>
        /// Increase value.
        /// </summary>
        Increase,

        /// <summary>
        /// Decrease value.
        /// </summary>
        Decrease
    }
}
