/*
 * Extends IValue with references to a parameter and a structure variable, a math function, a
 * multiplier and offset, and a user message.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterValue : DataTypes.IValue
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }

        Constraints.IMathFunction MathFunction { get; }

        double Multiplier { get; }

        double Offset { get; }

        UserMessages.IUserMessage UserMessage { get; }
    }
}
