using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Defines the behaviour of a spinner.
    /// </summary>
    [Serializable]
    public class SpinnerMode : ISpinnerMode
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Type of the spinner.</param>
        /// <param name="factor">Factor.</param>
        /// <param name="delta">Delta.</param>
        /// <param name="minDelta">Minimal delta value.</param>
        public SpinnerMode(SpinnerType type, float factor, int delta, int minDelta)
        {
            // The factor, delta and minimum delta are not checked for sign or zero, and nothing
            // requires the minimum delta to be no larger than the delta.
            Type = type;
            Factor = factor;
            Delta = delta;
            MinDelta = minDelta;
        }

        #region Implementation of ISpinnerMode

        /// <summary>
        /// Type of the spinner.
        /// </summary>
        public SpinnerType Type { get; }

        /// <summary>
        /// Factor.
        /// </summary>
        public float Factor { get; }

        /// <summary>
        /// Delta.
        /// </summary>
        public int Delta { get; }

        /// <summary>
        /// Minimal delta value.
        /// </summary>
        public int MinDelta { get; }

        #endregion
    }
}
