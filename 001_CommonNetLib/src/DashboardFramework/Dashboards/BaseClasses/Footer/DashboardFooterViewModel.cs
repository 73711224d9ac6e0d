/*
 * Base view model for dashboard footers; it adds nothing beyond passing its fixed name to the base
 * element.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Footer
{
    /// <summary>
    /// Base of the dashboard footers.
    /// </summary>
    public class DashboardFooterViewModel : UiElementViewModel
    {
        public DashboardFooterViewModel()
            : base("DashboardFooterViewModel")
        {
        }
    }
}
