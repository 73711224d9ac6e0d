namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    /// <summary>
    /// Status word patterns. The 0x1000 and 0x2000 entries share a bit whose meaning depends on the
    /// operation mode, so these names are aliases for the same value.
    /// </summary>
    public enum StatuswordBits
    {
        NotReadyToSwitchOn = (int)0x0000,
        SwitchOnDisabled = (int)0x0040,
        ReadyToSwitchOn = (int)0x0021,
        SwitchedOn = (int)0x0023,
        OperationEnabled = (int)0x0027,
        QuickStopActive = (int)0x0007,
        FaultReactionActive = (int)0x000F,
        Fault = (int)0x0008,
        TargetReached = (int)0x0400,
        MaxSlippageError = (int)0x2000,
        Speed = (int)0x1000,
        DriveFollowCommand = (int)0x1000,
        HomingAttained = (int)0x1000,
        SetpointAcknowledge = (int)0x1000,
        FollowingError = (int)0x2000,
        HomingError = (int)0x2000,
        PositionReferencedToHomePosition = (int)0x8000
    }
}
