/*
 * Lists number display formats, hex or decimal; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum DisplayFormat
    {
        Undefined,

        Hex,

        Dec
    }
}
