/*
 * Wraps a list of functionality states. The list is stored as passed, so a caller that adds states
 * afterwards changes what this object exposes.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class FunctionalityStates : IFunctionalityStates
    {
        public FunctionalityStates(List<IFunctionalityState> functionalityStateList)
        {
            FunctionalityStateList = functionalityStateList;
        }

        public List<IFunctionalityState> FunctionalityStateList { get; }
    }
}
