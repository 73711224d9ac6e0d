using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;

namespace CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Content
{
    /// <summary>
    /// Content of a generic dashboard that holds one panel container.
    /// </summary>
    public class SinglePanelDashboardContentViewModel : DashboardContentViewModel
    {
    }
}
