using System;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Parameter.Events
{
    /// <summary>
    /// Event data for a range change of a structure variable of a parameter.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ParameterStructRangeChangedEventArgs : EventArgs
    {

        #region Properties

        /// <summary>
        /// Gets the parameter the struct range value has been changed for.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        public IParameterEntry Parameter { get; }

        /// <summary>
        /// Gets the structure variable unique identifier the range change affects.
        /// </summary>
        /// <value>
        /// The name of the structure variable.
        /// </value>
        public string VariableUniqueId { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStructRangeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="variableUniqueId">The name of the structure variable.</param>
        public ParameterStructRangeChangedEventArgs(IParameterEntry parameter, string variableUniqueId)
        {
            // Both values are stored unchecked; a handler may receive a null variable id.
            Parameter = parameter;
            VariableUniqueId = variableUniqueId;
        }

        #endregion
    }
}
