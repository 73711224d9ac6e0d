/*
 * Refers to a unit by its unique id. It builds on DataElementReference with the dereferencing mode
 * fixed to Clone.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    [Serializable]
    public class UnitReference : DataElementReference
    {
        #region Life-cycle
        public UnitReference(String referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone)
        {
        }
        #endregion
    }
}
