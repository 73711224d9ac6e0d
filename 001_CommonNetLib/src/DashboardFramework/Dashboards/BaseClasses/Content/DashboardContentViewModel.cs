/*
 * View model for a dashboard's content area, holding a panel container and a wizard. Each property
 * can be replaced and raises a change notification so the view can rebind. Either may be null. The
 * single dashboard container reads the panel container from here so it can initialize and show it
 * with the rest of the dashboard.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;

namespace CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content
{
    /// <summary>
    /// Content of a dashboard: a panel container or a wizard.
    /// </summary>
    public class DashboardContentViewModel : UiElementViewModel
    {
        private PanelContainerViewModel _panelContainerViewModel;
        private WizardViewModel _wizardViewModel;

        public DashboardContentViewModel()
            : base("DashboardContentViewModel")
        {
        }

        public PanelContainerViewModel PanelContainerViewModel
        {
            get { return _panelContainerViewModel; }
            set
            {
                _panelContainerViewModel = value;
                OnPropertyChanged("PanelContainerViewModel");
            }
        }

        public WizardViewModel WizardViewModel
        {
            get { return _wizardViewModel; }
            set
            {
                _wizardViewModel = value;
                OnPropertyChanged("WizardViewModel");
            }
        }
    }
}
