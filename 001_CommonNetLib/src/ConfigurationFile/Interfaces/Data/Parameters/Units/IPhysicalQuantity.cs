/*
 * Describes a physical quantity such as torque or velocity by id and type, with its labels and its
 * list of units.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units
{
    public interface IPhysicalQuantity
    {
        string UniqueId { get; }

        PhysicalQuantityType Type { get; }

        List<Common.ILabel> Labels { get; }

        List<IUnit> Units { get; }
    }
}
