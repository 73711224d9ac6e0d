/*
 * Enumerations for a CiA 402 drive axis covering device state, operation mode and homing method,
 * with Unknown as 0 in each.
 */
namespace CommonNetLib.ManagedProxy.Axis.Definitions
{
    public enum Cia402DeviceState
    {
        Unknown = 0,
        Disabled = 1,
        Enabled = 2,
        Stopped = 3,
        Fault = 4
    }

    /// <summary>
    /// Values are not contiguous and some are negative, so a cast from a raw integer such as
    /// (Cia402OperationMode)2 compiles but yields a value that no member names.
    /// </summary>
    public enum Cia402OperationMode
    {
        Unknown = 0,
        ProfilePositionMode = 1,
        ProfileVelocityMode = 3,
        HomingMode = 6,
        CyclicSyncPositionMode = 8,
        CyclicSyncVelocityMode = 9,
        CyclicSyncTorqueMode = 10,
        PositionTuningMode = -11,
        CurrentTuningMode = -12,
        CurrentPulseMode = -21
    }

    /// <summary>
    /// The negative members home on a current threshold rather than on a switch, and each switch
    /// method has a with-index and a without-index member, e.g. NegativeLimitSwitchIndex = 1 versus
    /// NegativeLimitSwitch = 17.
    /// </summary>
    public enum Cia402HomingMethod
    {
        CurrentThresholdNegativeSpeed = -4,
        CurrentThresholdPositiveSpeed = -3,
        CurrentThresholdNegativeSpeedIndex = -2,
        CurrentThresholdPositiveSpeedIndex = -1,
        Unknown = 0,
        NegativeLimitSwitchIndex = 1,
        PositiveLimitSwitchIndex = 2,
        HomeSwitchPositiveSpeedIndex = 7,
        HomeSwitchNegativeSpeedIndex = 11,
        NegativeLimitSwitch = 17,
        PositiveLimitSwitch = 18,
        HomeSwitchPositiveSpeed = 23,
        HomeSwitchNegativeSpeed = 27,
        IndexNegativeSpeed = 33,
        IndexPositiveSpeed = 34,
        ActualPosition = 37
    }
}
