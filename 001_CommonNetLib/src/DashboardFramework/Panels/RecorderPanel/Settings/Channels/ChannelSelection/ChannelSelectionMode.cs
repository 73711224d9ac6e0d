/*
 * Two channel selection modes: ComboMode is 0 and SearchMode is 1.
 */
namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection
{
    /// <summary>
    /// Channel mode.
    /// </summary>
    public enum ChannelSelectionMode 
    {
        ComboMode,
        SearchMode,
    }
}
