/*
 * Lists the physical quantity kinds used by IPhysicalQuantity; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum PhysicalQuantityType
    {
        Undefined,

        Current,

        Torque,

        Acceleration,

        Velocity,

        Position
    }
}
