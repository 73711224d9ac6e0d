/*
 * Lists controller types; Positioning is value zero, so it is the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum ControllerType
    {
        Positioning,

        Servo
    }
}
