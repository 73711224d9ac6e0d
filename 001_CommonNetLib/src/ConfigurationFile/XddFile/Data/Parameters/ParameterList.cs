/*
 * Wraps a flat list of parameter entries. Unlike ParameterDictionary, it offers no search and no
 * cloning, and it does not flatten structured entries.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{

    public class ParameterList : IParameterList
    {
        #region Properties
        public List<IParameterEntryBase> Parameters { get; }
        #endregion

        #region Life-cycle
        public ParameterList(List<IParameterEntryBase> parameters)
        {
            Parameters = parameters;
        }
        #endregion
    }

}
