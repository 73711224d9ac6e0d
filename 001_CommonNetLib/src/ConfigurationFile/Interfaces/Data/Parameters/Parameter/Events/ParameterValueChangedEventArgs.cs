/*
 * Three EventArgs types that carry the IParameterEntry whose value or range changed; the structure
 * value variant also carries the unique identifier string of the structure variable it affects.
 */
using System;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Parameter.Events
{
    public class ParameterRangeChangedEventArgs : EventArgs
    {
        public IParameterEntry Parameter { get; }

        public ParameterRangeChangedEventArgs(IParameterEntry parameter)
        {
            Parameter = parameter;
        }
    }

    public class ParameterStructValueChangedEventArgs : EventArgs
    {
        public IParameterEntry Parameter { get; }

        public string VariableUniqueId { get; }

        /// <summary>
        /// Both arguments are stored exactly as passed, with no null check, and the get-only
        /// properties cannot be reassigned after construction.
        /// </summary>
        public ParameterStructValueChangedEventArgs(IParameterEntry parameter, string variableUniqueId)
        {
            Parameter = parameter;
            VariableUniqueId = variableUniqueId;
        }
    }

    public class ParameterValueChangedEventArgs : EventArgs
    {
        public IParameterEntry Parameter { get; }

        public ParameterValueChangedEventArgs(IParameterEntry parameter)
        {
            Parameter = parameter;
        }
    }
}
