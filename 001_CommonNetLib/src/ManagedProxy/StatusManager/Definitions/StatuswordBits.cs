/*
 * Names status word bit patterns. Several names share 0x1000 or 0x2000, so Enum.ToString cannot
 * tell those names apart.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum StatuswordBits
    {
        /// <summary>
        /// Because this value is zero, a bitwise test against it always matches.
        /// </summary>
        NotReadyToSwitchOn = 0x0000,
        SwitchOnDisabled = 0x0040,
        ReadyToSwitchOn = 0x0021,
        SwitchedOn = 0x0023,
        OperationEnabled = 0x0027,
        QuickStopActive = 0x0007,
        FaultReactionActive = 0x000F,
        Fault = 0x0008,
        TargetReached = 0x0400,
        MaxSlippageError = 0x2000,
        Speed = 0x1000,
        DriveFollowCommand = 0x1000,
        HomingAttained = 0x1000,
        SetpointAcknowledge = 0x1000,
        FollowingError = 0x2000,
        HomingError = 0x2000,
        PositionReferencedToHomePosition = 0x8000
    }
}
