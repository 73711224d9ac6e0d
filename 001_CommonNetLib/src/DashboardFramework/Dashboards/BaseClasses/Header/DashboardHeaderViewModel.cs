/*
 * Base view model for dashboard headers; derived headers such as the controller and axis header
 * add their own state.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Header
{
    /// <summary>
    /// Base of the dashboard headers.
    /// </summary>
    public class DashboardHeaderViewModel : UiElementViewModel
    {
        public DashboardHeaderViewModel()
            : base("DashboardHeaderViewModel")
        {
        }
    }
}
