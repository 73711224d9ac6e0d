/*
 * Collects a parameter's attributes: access, PDO mapping, backup and setting flags, a CTO flag,
 * three fieldbus entries and one controller entry, each entry with its own restriction.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags
{
    public interface IParameterFlags
    {
        string UniqueId { get; }

        string Name { get; }

        ParameterAccess Access { get; }

        ParameterPdoMapping PdoMapping { get; }

        bool Backup { get; }

        bool Setting { get; }

        IFieldbus Fieldbus0 { get; }

        IFieldbus Fieldbus1 { get; }

        IFieldbus Fieldbus2 { get; }

        IController Controller1 { get; }

        bool CtoParameter { get; }
    }
}
