/*
 * Holds one allowed-values constraint for a parameter: a structure-variable reference, a value
 * range, explicit value entries, lists of references to enumeration entries, value configuration
 * sets and user levels, and conditional support given inline or by reference. All parts are set
 * once in the constructor and read through get-only properties, and Clone returns a shallow copy
 * typed as IDataElement.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class AllowedValues : IAllowedValues, IDataElement
    {
        /// <summary>
        /// Stores each argument as given, with no null checks and no copying, so the lists stay the
        /// same instances the caller passed in.
        /// </summary>
        public AllowedValues(string uniqueId, IDataElementReference structureVariableReference, IValueRange valueRange, List<IParameterValue> valueEntries, List<IDataElementReference> enumerationEntryReferences, List<IDataElementReference> valueConfigurationSetReferences, List<IDataElementReference> userLevelReferences, IConditionalSupport conditionalSupport, IDataElementReference conditionalSupportReference)
        {
            this.UniqueId = uniqueId;
            this.StructureVariableReference = structureVariableReference;
            this.ValueRange = valueRange;
            this.ValueEntries = valueEntries;
            this.EnumerationEntryReferences = enumerationEntryReferences;
            this.ValueConfigurationSetReferences = valueConfigurationSetReferences;
            this.UserLevelReferences = userLevelReferences;
            this.ConditionalSupport = conditionalSupport;
            this.ConditionalSupportReference = conditionalSupportReference;
        }

        public string UniqueId { get; }
        public IDataElementReference StructureVariableReference { get; }
        public IValueRange ValueRange { get; }
        public List<IParameterValue> ValueEntries { get; }
        public List<IDataElementReference> EnumerationEntryReferences { get; }
        public List<IDataElementReference> ValueConfigurationSetReferences { get; }
        public List<IDataElementReference> UserLevelReferences { get; }
        /// <summary>
        /// ConditionalSupport holds the object itself while ConditionalSupportReference points to
        /// one by id; the constructor accepts both and enforces no rule between them.
        /// </summary>
        public IConditionalSupport ConditionalSupport { get; }
        public IDataElementReference ConditionalSupportReference { get; }

        /// <summary>
        /// A shallow copy; the parsed parts are not changed after parsing.
        /// </summary>
        public IDataElement Clone()
        {
            // MemberwiseClone copies references only, so the clone shares every list with this
            // instance, and adding to a list through one shows in both.
            return (IDataElement)MemberwiseClone();
        }
    }
}
