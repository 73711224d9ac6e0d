/*
 * Refers to a parameter by its unique id. It adds nothing to DataElementReference except fixing
 * the dereferencing mode to Clone.
 */
using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    [Serializable]
    public class ParameterReference : DataElementReference
    {
        #region Methods   
        #endregion

        #region Life-cycle
        public ParameterReference(String referencedUniqueId) : base(referencedUniqueId, DereferencingType.Clone)
        {

        }
        #endregion
    }
}
