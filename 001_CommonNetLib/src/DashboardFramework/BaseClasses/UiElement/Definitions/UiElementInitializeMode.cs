namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions
{
    /// <summary>
    /// Ui element initialize mode definition.
    /// </summary>
    public enum UiElementInitializeMode
    {
        /// <summary>
        /// None is the default value, meaning neither minimized nor maximized is requested.
        /// </summary>
        None,
        Minimized,
        Maximized,
    }
}
