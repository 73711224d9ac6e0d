/*
 * Wraps a single dashboard content view model for a wizard dashboard. Its setter stores the value
 * and then raises a change notification named after the property. The content stays null until it
 * is assigned.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;

namespace CommonNetLib.DashboardFramework.Dashboards.WizardDashboard
{
    public class WizardDashboardViewModel : UiElementViewModel
    {
        public WizardDashboardViewModel()
            : base("WizardDashboardViewModel")
        {
           
        }

        private DashboardContentViewModel _contentViewModel;
        public DashboardContentViewModel ContentViewModel
        {
            get
            {
                return _contentViewModel;
            }
            set
            {
                _contentViewModel = value;
                OnPropertyChanged("ContentViewModel");
            }
        }
    }
}
