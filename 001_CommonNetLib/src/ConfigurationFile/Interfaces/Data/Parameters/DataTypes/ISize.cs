/*
 * Gives a size as an unsigned count in the unit named by SizeUnit.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface ISize
    {
        SizeUnit Unit { get; }

        ulong Value { get; }
    }
}
