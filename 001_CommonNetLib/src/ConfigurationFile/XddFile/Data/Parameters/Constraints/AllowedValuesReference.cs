using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Reference to an allowed values.
    /// </summary>
    [Serializable]
    public class AllowedValuesReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced allowed values.</param>
        public AllowedValuesReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone) { }
        
        #endregion
    }
}
