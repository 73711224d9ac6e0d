/*
 * Holds parameter entries through their base interface IParameterEntryBase.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterList
    {
        List<IParameterEntryBase> Parameters { get; }
    }
}
