/*
 * Groups physical quantities under an id, with an accessibility such as Controller or Axis.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units
{
    public interface IUnits
    {
        string UniqueId { get; }

        UnitsAccessibility Accessibility { get; }

        List<IPhysicalQuantity> PhysicalQuantities { get; }
    }
}
