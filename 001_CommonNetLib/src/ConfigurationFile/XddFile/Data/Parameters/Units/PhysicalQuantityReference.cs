/*
 * Refers to a physical quantity by its unique id. Like the other reference types here, it only
 * fixes DataElementReference's dereferencing mode to Clone.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    [Serializable]
    public class PhysicalQuantityReference : DataElementReference
    {
        #region Life-cycle
        public PhysicalQuantityReference(String referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone)
        {
        }
        #endregion
    }
}
