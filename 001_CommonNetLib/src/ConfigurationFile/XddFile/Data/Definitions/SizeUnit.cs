/*
 * Lists size units, bit or byte; Unknown is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum SizeUnit
    {
        Unknown,

        Bit,

        Byte
    }
}
