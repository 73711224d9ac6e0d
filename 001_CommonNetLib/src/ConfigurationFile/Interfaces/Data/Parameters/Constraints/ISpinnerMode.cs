/*
 * Describes spinner stepping by a SpinnerType, a float factor, and an integer delta and minimum
 * delta.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface ISpinnerMode
    {
        SpinnerType Type { get; }

        float Factor { get; }

        int Delta { get; }

        int MinDelta { get; }
    }
}
