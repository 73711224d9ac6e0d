using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Limits;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Windows;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Navigation
{
    /// <summary>
    /// This class defines the view model for the controller page.
    /// </summary>
    public class ControllerNavigationViewModel : StartupWizardNavigationViewModel
    {
        /// <summary>
        /// Creates a new controller page view model.
        /// </summary>
        public ControllerNavigationViewModel()
        {
            // The label is read once from the theme resources when the page is built.
            InitLabel();
        }
        
        private void InitLabel()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelControllerKey];
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Sub pages are created only in Minimized mode and before the base initialization, so
            // the base can include them when it initializes.
            if (mode == UiElementInitializeMode.Minimized)
            {
                CreateSubPages();
            }
            
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Creates the sub pages.
        /// </summary>
        protected virtual void CreateSubPages()
        {
            AddSubPage(new RegulationPageViewModel());
            AddSubPage(new LimitsPageViewModel());
            AddSubPage(new WindowsPageViewModel());
            AddSubPage(new TouchProbePageViewModel());
        }
    }
}
