/*
 * Lists fieldbus types; None is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum FieldbusType
    {
        None,

        CAN,

        EtherCAT
    }
}
