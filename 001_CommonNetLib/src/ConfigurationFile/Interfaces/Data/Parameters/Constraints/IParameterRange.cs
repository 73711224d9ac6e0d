/*
 * Identifies a span of parameters by first and last index and sub-index, all held as strings.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IParameterRange
    {
        string UniqueId { get; }

        string StartIndex { get; }

        string LastIndex { get; }

        string StartSubIndex { get; }

        string LastSubIndex { get; }
    }
}
