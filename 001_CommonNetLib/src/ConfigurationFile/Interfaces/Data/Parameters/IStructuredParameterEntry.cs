/*
 * A parameter entry that nests child entries; AddParameter is the declared way to add one.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IStructuredParameterEntry : IParameterEntryBase
    {
        List<IParameterEntryBase> Parameters { get; }

        void AddParameter(IParameterEntryBase parameter);
    }
}
