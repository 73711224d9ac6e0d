/*
 * Lists connector kinds; Undefined is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum ConnectorType
    {
        Undefined,

        General,

        Sensor
    }
}
