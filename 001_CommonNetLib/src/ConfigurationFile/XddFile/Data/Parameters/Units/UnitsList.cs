using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    /// <summary>
    /// Container for the predefined units list contained in the device description.
    /// </summary>
    [Serializable]
    public class UnitsList : IUnitsList
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="units">List of units.</param>
        public UnitsList(List<IUnits> units)
        {
            // The list is kept by reference, so adding to the caller's list later also changes
            // this container. Null is stored as given.
            Units = units;
        }

        #region Implementation of IUnitsList

        /// <summary>
        /// List of units.
        /// </summary>
        public List<IUnits> Units { get; }

        #endregion
    }
}
