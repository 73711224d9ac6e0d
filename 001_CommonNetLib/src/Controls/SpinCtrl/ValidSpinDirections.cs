namespace CommonNetLib.Controls.SpinCtrl
{
    using System;

    /// <summary>
    /// Possible spin directions.
    /// </summary>
    [Flags]
    public enum ValidSpinDirections
    {
        /// <summary>
        /// No direction.
        /// </summary>
        None = 0, 
        
        /// <summary>
        /// Increase value.
        /// </summary>
        Increase = 1,

        /// <summary>
        /// Decrease value.
        /// </summary>
        Decrease = 2 
    }
}
