/*
 * Ties a fieldbus type such as CAN or EtherCAT to a restriction.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags
{
    public interface IFieldbus
    {
        FieldbusType Type { get; }

        Restriction Restriction { get; }
    }
}
