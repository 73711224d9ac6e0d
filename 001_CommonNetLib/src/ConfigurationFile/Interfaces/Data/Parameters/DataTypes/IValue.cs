/*
 * A value held as string content together with an encoding string.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IValue
    {
        string Content { get; }

        string Encoding { get; }
    }
}
