using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Reference to the a structure variable.
    /// </summary>
    [Serializable]
    public class StructureVariableReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced structure variable.</param>
        public StructureVariableReference(string referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone) { }
        
        #endregion
    }
}
