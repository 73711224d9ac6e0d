using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Reference to a value configuration set.
    /// </summary>
    [Serializable]
    public class ValueConfigurationSetReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced value configuration set.</param>
        public ValueConfigurationSetReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone) { }
        
        #endregion
    }
}
