using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Reference to a value configuration.
    /// </summary>
    [Serializable]
    public class ValueConfigurationReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced value configuration.</param>
        public ValueConfigurationReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone) { }
        
        #endregion
    }
}
