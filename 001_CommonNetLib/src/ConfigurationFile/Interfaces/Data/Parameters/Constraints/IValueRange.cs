/*
 * Gives a range as lists of minimum and maximum values, with conditional support given inline or
 * by reference.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IValueRange
    {
        List<IParameterValue> MinValues { get; }

        List<IParameterValue> MaxValues { get; }

        IConditionalSupport ConditionalSupport { get; }

        Common.IDataElementReference ConditionalSupportReference { get; }
    }
}
