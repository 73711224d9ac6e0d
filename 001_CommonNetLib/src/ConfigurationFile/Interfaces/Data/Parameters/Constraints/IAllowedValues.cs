/*
 * Describes the values a parameter may take as a value range, explicit value entries,
 * enumeration-entry references and value configuration set references. It also holds user-level
 * references and conditional support, given inline or by reference.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IAllowedValues
    {
        string UniqueId { get; }

        Common.IDataElementReference StructureVariableReference { get; }

        IValueRange ValueRange { get; }

        List<IParameterValue> ValueEntries { get; }

        List<Common.IDataElementReference> EnumerationEntryReferences { get; }

        List<Common.IDataElementReference> ValueConfigurationSetReferences { get; }

        List<Common.IDataElementReference> UserLevelReferences { get; }

        IConditionalSupport ConditionalSupport { get; }

        Common.IDataElementReference ConditionalSupportReference { get; }
    }
}
