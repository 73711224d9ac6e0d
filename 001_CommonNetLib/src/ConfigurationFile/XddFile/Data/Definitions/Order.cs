/*
 * Lists ordering kinds; Fixed is the only member besides the zero default, Undefined.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum Order
    {
        Undefined,

        Fixed
    }
}
