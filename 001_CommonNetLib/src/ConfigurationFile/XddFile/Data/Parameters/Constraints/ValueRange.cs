using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Limits the value range of a parameter.
    /// </summary>
    [Serializable]
    public class ValueRange : IValueRange
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="minValues">List of allowed minimum values.</param>
        /// <param name="maxValues">List of allowed maximum values.</param>
        /// <param name="conditionalSupport">Conditional support.</param>
        /// <param name="conditionalSupportReference">Reference to conditional support.</param>
        public ValueRange(List<IParameterValue> minValues, List<IParameterValue> maxValues,
            IConditionalSupport conditionalSupport = null, IDataElementReference conditionalSupportReference = null)
        {
            // The minimum and maximum lists are not paired or compared, so they can differ in
            // length, and a minimum above its maximum is accepted. Both conditional arguments
            // default to null, so an unconditional range needs only the two lists.
            MinValues = minValues;
            MaxValues = maxValues;
            ConditionalSupport = conditionalSupport;
            ConditionalSupportReference = conditionalSupportReference;
        }

        #region Implementation of IValueRange

        /// <summary>
        /// List of allowed minimum values.
        /// </summary>
        public List<IParameterValue> MinValues { get; }

        /// <summary>
        /// List of allowed maximum values.
        /// </summary>
        public List<IParameterValue> MaxValues { get; }

        /// <summary>
        /// Conditional support.
        /// </summary>
        public IConditionalSupport ConditionalSupport { get; }

        /// <summary>
        /// Reference to conditional support.
        /// </summary>
        public IDataElementReference ConditionalSupportReference { get; }
        #endregion
    }
}
