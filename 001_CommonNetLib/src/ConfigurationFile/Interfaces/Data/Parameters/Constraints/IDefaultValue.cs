/*
 * Describes a parameter's default as a raw value, an enumeration-entry reference, a parameter
 * reference and a math function. It also holds conditional support, given inline or by reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IDefaultValue
    {
        IValue Value { get; }

        Common.IDataElementReference EnumerationEntryReference { get; }

        Common.IDataElementReference ParameterReference { get; }

        IMathFunction MathFunction { get; }

        IConditionalSupport ConditionalSupport { get; }

        Common.IDataElementReference ConditionalSupportReference { get; }
    }
}
