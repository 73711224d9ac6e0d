using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    /// <summary>
    /// Definition of a value included in a configuration.
    /// </summary>
    [Serializable]
    public class ConfigurationValue : IConfigurationValue
    {

        #region Constructor

        /// <summary>
        /// Definition of a value included in a configuration.
        /// </summary>
        /// <param name="parameterReference">Parameter reference</param>
        /// <param name="structureVariableReference">The reference to the variable in structure.</param>
        /// <param name="parameterValue">Parameter including value</param>
        /// <param name="enumerationEntryReference">The reference to the enumeration entry</param>
        public ConfigurationValue(IDataElementReference parameterReference, IDataElementReference structureVariableReference, IParameterValue parameterValue, IDataElementReference enumerationEntryReference)
        {
            // Any of the references may be null; which ones are set depends on whether the value
            // targets a parameter, a structure variable or an enumeration entry.
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
            ParameterValue = parameterValue;
            EnumerationEntryReference = enumerationEntryReference;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Parameter reference.
        /// </summary>
        public IDataElementReference ParameterReference { get; }

        /// <summary>
        /// Parameter including value.
        /// </summary>
        public IParameterValue ParameterValue { get; }

        /// <summary>
        /// The reference to the variable in structure.
        /// </summary>
        public IDataElementReference StructureVariableReference { get; }

        /// <summary>
        /// The reference to the enumeration entry.
        /// </summary>
        public IDataElementReference EnumerationEntryReference { get; }

        #endregion
    }
}
