/*
 * Lists acquisition modes; Undefined is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum AcquisitionMode
    {
        Undefined,

        Continuous,

        SingleTrigger
    }
}
