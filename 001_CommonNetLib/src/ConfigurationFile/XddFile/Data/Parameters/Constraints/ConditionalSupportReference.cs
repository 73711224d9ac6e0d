using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Reference to a conditional support.
    /// </summary>
    [Serializable]
    public class ConditionalSupportReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced conditional support.</param>
        public ConditionalSupportReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone) { }
        
        #endregion
    }
}
