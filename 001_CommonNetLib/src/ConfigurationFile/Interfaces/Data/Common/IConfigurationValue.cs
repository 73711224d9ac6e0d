/*
 * One configured value: the parameter it belongs to, the value itself, and references to a
 * structure variable and an enumeration entry.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface IConfigurationValue
    {
        IDataElementReference ParameterReference { get; }
        IParameterValue ParameterValue { get; }
        IDataElementReference StructureVariableReference { get; }
        IDataElementReference EnumerationEntryReference { get; }
    }
}
