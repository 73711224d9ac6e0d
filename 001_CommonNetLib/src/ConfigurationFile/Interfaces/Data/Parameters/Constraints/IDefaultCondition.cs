/*
 * Declares one default condition: a parameter or structure-variable reference, together with a
 * parameter value and an enumeration-entry reference.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IDefaultCondition
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }

        Interfaces.Data.Parameters.IParameterValue ParameterValue { get; }

        Common.IDataElementReference EnumerationEntryReference { get; }
    }
}
