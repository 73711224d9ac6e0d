using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    public partial class ParameterDictionary : IParameterDictionary
    {
        #region Properties
        #endregion

        #region Methods
        public List<IParameterEntryBase> Parameters => null;
        #endregion

        #region Life-cycle
        #endregion
    }

}
