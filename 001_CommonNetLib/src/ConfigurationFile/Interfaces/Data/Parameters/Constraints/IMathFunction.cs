/*
 * Describes a computation: a function type applied to a list of parameter-value arguments, with a
 * Round, Ceiling or Floor mode.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IMathFunction
    {
        List<IParameterValue> Arguments { get; }

        MathFunctionType Type { get; }

        MathFunctionMode Mode { get; }
    }
}
