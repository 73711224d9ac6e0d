/*
 * Physical quantity a unit applies to (current, torque, acceleration, velocity or position), with
 * Unknown as zero.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Definitions
{
    public enum PhysicalQuantityType
    {
        Unknown = 0,
        Current = 1,
        Torque = 2,
        Acceleration = 3,
        Velocity = 4,
        Position = 5
    }
}
