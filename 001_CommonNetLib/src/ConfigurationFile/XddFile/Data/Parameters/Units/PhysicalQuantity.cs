using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    /// <summary>
    /// Defines a physical quantity category of the units.
    /// </summary>
    [Serializable]
    public class PhysicalQuantity : IPhysicalQuantity
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this physical quantity in external elements.</param>
        /// <param name="type">Type of the physical quantity.</param>
        /// <param name="labels">Labels corresponding to the physical quantity.</param>
        /// <param name="units">List of units belonging to this physical quantity.</param>
        public PhysicalQuantity(string uniqueId, PhysicalQuantityType type, List<ILabel> labels,
            List<IUnit> units)
        {
            // The type is a value type and cannot be null. The identifier, labels and units are
            // stored unchecked, so any of them may be null.
            UniqueId = uniqueId;
            Type = type;
            Labels = labels;
            // The units list is shared with the caller rather than copied. An empty list and a
            // null list stay distinct here, so readers must handle both.
            Units = units;
        }

        #region Implementation of IPhysicalQuantity

        /// <summary>
        /// Unique string identifier to reference this physical quantity in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Type of the physical quantity.
        /// </summary>
        public PhysicalQuantityType Type { get; }

        /// <summary>
        /// Labels corresponding to the physical quantity.
        /// </summary>
        public List<ILabel> Labels { get; }

        /// <summary>
        /// List of units belonging to this physical quantity.
        /// </summary>
        public List<IUnit> Units { get; }
        #endregion
    }
}
