/*
 * Has the same references as IUserMessageParameterLabel, kept as a separate type for variable
 * labels.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages
{
    public interface IUserMessageVariableLabel
    {
        Common.IDataElementReference ParameterReference { get; }

        Common.IDataElementReference StructureVariableReference { get; }
    }
}
