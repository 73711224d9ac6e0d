/*
 * Declares one condition: a parameter or structure-variable reference tested through an IOperator,
 * plus references to a value configuration set and a value configuration.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface ICondition
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }

        IOperator ParameterOperator { get; }

        Common.IDataElementReference ValueConfigurationSetReference { get; }

        Common.IDataElementReference ValueConfigurationReference { get; }
    }
}
