using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    /// <summary>
    /// Defines a unit (basic or custom) to be used in the device description.
    /// </summary>
    [Serializable]
    public class Units : IUnits
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this parameter unit in external elements.</param>
        /// <param name="accessibility">Accessibility of the unit.</param>
        /// <param name="unitPhysicalQuantities">List of physical quantities holding different categories of units.</param>
        public Units(string uniqueId, UnitsAccessibility accessibility,
            List<IPhysicalQuantity> unitPhysicalQuantities)
        {
            // The identifier and the list of physical quantities are stored unchecked, and the
            // list is kept by reference. A null list is not replaced by an empty one.
            UniqueId = uniqueId;
            Accessibility = accessibility;
            PhysicalQuantities = unitPhysicalQuantities;
        }

        #region Implementation of IUnits

        /// <summary>
        /// Unique string identifier to reference this parameter unit in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Accessibility of the unit.
        /// </summary>
        public UnitsAccessibility Accessibility { get; }

        /// <summary>
        /// List of physical quantities holding different categories of units.
        /// </summary>
        public List<IPhysicalQuantity> PhysicalQuantities { get; }

        #endregion
    }
}
