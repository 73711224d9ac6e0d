using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags
{
    /// <summary>
    /// Reference to a parameter flags.
    /// </summary>
    [Serializable]
    public class ParameterFlagsReference : DataElementReference
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="referencedUniqueId">Unique string identifier of the referenced flags.</param>
        public ParameterFlagsReference(string referencedUniqueId) : base(referencedUniqueId,
            DereferencingType.Clone) { }

        #endregion
    }
}
