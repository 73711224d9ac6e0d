/*
 * Wraps a list of IFunctionalityState entries, as used by analog I/O.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function
{
    public interface IFunctionalityStates
    {
        List<IFunctionalityState> FunctionalityStateList { get; }

    }
}
