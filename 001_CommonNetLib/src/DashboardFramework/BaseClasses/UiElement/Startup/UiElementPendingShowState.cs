namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup
{
    /// <summary>
    /// State of the <see cref="UiElementShowPending"/> instance update mechanism.
    /// </summary>
    public enum UiElementPendingShowState
    {
        /// <summary>
        /// States follow in this order; WaitingToShow is the default for a new instance.
        /// </summary>
        WaitingToShow,
        ProcessingShow,
        Done,
    }
}
