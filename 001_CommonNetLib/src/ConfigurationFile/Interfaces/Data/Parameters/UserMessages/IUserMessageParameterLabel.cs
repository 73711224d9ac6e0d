/*
 * Holds parameter and structure-variable references for a parameter label in a user message.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages
{
    public interface IUserMessageParameterLabel
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }
    }
}
