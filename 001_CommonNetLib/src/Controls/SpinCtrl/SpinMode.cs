namespace CommonNetLib.Controls.SpinCtrl
{
    /// <summary>
    /// Specifies the spin modes.
    /// </summary>
    public enum SpinMode
    {
        /// <summary>
        /// By delta value mode.
        /// </summary>
        Delta,

        /// <summary>
        /// By delta value mode. Float parameters are stepped to the nearest decimal of the current value when the button is pressed.
        /// </summary>
        DeltaDecimalWhenPressed,

        /// <summary>
        /// By factor mode.
        /// </summary>
        Factor,

        /// <summary>
        /// By factor mode. Float parameters are stepped to the nearest decimal of the current value when the button is pressed.
        /// </summary>
        FactorWhenPressed,

        /// <summary>
        /// By discrete value mode.
        /// </summary>
        DiscreteValues,
    }
}
