namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes
{
    /// <summary>
    ///     Defines the parameter spinner mode class.
    /// </summary>
    public class ParameterSpinnerMode
    {
        #region properties

        /// <summary>
        ///     Get or set the mode.
        /// </summary>
        public SpinnerMode Mode { get; set; }

        /// <summary>
        ///     Get or set the factor.
        /// </summary>
        public double Factor { get; set; }

        /// <summary>
        ///     Get or set the delta.
        /// </summary>
        public uint Delta { get; set; }

        /// <summary>
        ///     Get or set the minimum delta.
        /// </summary>
        public uint MinDelta { get; set; }

        #endregion

        #region constants

        /// <summary>
        ///     Defines the spinner mode type.
        /// </summary>
        public enum SpinnerMode
        {
            /// <summary>
            /// Each step changes the value by a fixed Delta.
            /// </summary>
            Delta,
            DeltaDecimalWhenPressed,
            /// <summary>
            /// Each step scales the value by Factor.
            /// </summary>
            Factor,
            FactorWhenPressed
        }

        #endregion
    }
}
