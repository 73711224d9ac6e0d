/*
 * Minimal parameter identity held by the dictionary: unique id, a ushort index and labels.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterEntryBase
    {
        string UniqueId { get; }
        ushort Index { get; }
        List<ILabel> Labels { get; }
    }
}
