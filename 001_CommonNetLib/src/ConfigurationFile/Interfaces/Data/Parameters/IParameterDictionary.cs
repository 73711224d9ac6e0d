/*
 * Holds parameter entries as IParameterEntryBase. Callers can clone the dictionary, enumerate it,
 * or look up one entry by unique id or by index and sub-index.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterDictionary
    {
        List<IParameterEntryBase> Parameters { get;  }
        IParameterDictionary Clone();
        IParameterEntryBase SearchParameter(string uniqueId);
        IParameterEntryBase SearchParameter(ushort index, byte subIndex);
        IEnumerable<IParameterEntryBase> GetEntries();
    }
}
