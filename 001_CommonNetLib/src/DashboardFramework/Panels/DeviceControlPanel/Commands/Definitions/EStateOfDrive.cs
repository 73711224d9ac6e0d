namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands.Definitions
{
    /// <summary>
    /// State of drive, according to CiA402 specifications.
    /// </summary>
    public enum EStateOfDrive
    {
        /// <summary>
        /// Undefined is pinned to 0 so a default value never maps to a real drive state; the others
        /// follow as 1 to 8.
        /// </summary>
        Undefined = 0,
        NotReadyToSwitchOn,
        SwitchOnDisabled,
        ReadyToSwitchOn,
        SwitchedOn,
        OperationEnabled,
        QuickStopActive,
        FaultReactionActive,
        Fault
    }
}
