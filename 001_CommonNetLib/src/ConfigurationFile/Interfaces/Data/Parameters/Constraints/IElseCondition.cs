/*
 * Else branch of IValueConfiguration, holding only a parameter reference and a structure-variable
 * reference.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IElseCondition
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }
    }
}
