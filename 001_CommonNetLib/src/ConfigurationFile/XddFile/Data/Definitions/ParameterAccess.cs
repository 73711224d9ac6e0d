/*
 * Lists parameter access rights; Unknown is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum ParameterAccess
    {
        Unknown,

        ReadOnly,

        ReadWrite,

        WriteOnly
    }
}
