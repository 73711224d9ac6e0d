/*
 * Describes a math function as its argument values together with a MathFunctionType and a
 * MathFunctionMode, all fixed at construction.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class MathFunction : IMathFunction
    {
        /// <summary>
        /// The argument list is stored as passed, not copied, and is not checked for null or
        /// length.
        /// </summary>
        public MathFunction(List<IParameterValue> arguments, MathFunctionType type, MathFunctionMode mode)
        {
            this.Arguments = arguments;
            this.Type = type;
            this.Mode = mode;
        }

        public List<IParameterValue> Arguments { get; }
        public MathFunctionType Type { get; }
        public MathFunctionMode Mode { get; }
    }
}
