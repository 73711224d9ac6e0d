/*
 * An empty content view model type for wizard dashboards that adds nothing to its base.
 */
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;

namespace CommonNetLib.DashboardFramework.Dashboards.WizardDashboard.Content
{
    public class WizardDashboardContentViewModel : DashboardContentViewModel
    {
    }
}
