using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Defines a default value.
    /// </summary>
    [Serializable]
    public class DefaultValue : IDefaultValue
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="enumerationEntryReference">Reference to the enumeration entry in which the referenced value belongs.</param>
        /// <param name="parameterReference">Reference to a referenced default value.</param>
        /// <param name="mathFunction">Math function.</param>
        /// <param name="conditionalSupport">Conditional support.</param>
        /// <param name="conditionalSupportReference">Conditional support reference.</param>
        public DefaultValue(IValue value, IDataElementReference enumerationEntryReference, IDataElementReference parameterReference, IMathFunction mathFunction,
            IConditionalSupport conditionalSupport, IDataElementReference conditionalSupportReference)
        {
            // All six inputs are stored independently, and nothing enforces that only one of
            // value, enumeration entry, parameter reference or math function is given. Readers
            // decide which one takes precedence when more than one is set.
            Value = value;
            EnumerationEntryReference = enumerationEntryReference;
            ParameterReference = parameterReference;
            MathFunction = mathFunction;
            ConditionalSupport = conditionalSupport;
            ConditionalSupportReference = conditionalSupportReference;
        }

        #region Implementation of IDefaultValue
        /// <summary>
        /// Value.
        /// </summary>
        public IValue Value { get; }

        /// <summary>
        /// Reference to the enumeration entry in which the referenced value belongs.
        /// </summary>
        public IDataElementReference EnumerationEntryReference { get; }

        /// <summary>
        /// Reference to a referenced default value.
        /// </summary>
        public IDataElementReference ParameterReference { get; }

        /// <summary>
        /// Math function.
        /// </summary>
        public IMathFunction MathFunction { get; }

        /// <summary>
        /// Conditional support.
        /// </summary>
        public IConditionalSupport ConditionalSupport { get; }

        /// <summary>
        /// Conditional support reference.
        /// </summary>
        public IDataElementReference ConditionalSupportReference { get; }
        #endregion
    }
}
