using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Gear;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Navigation
{
    /// <summary>
    /// This class defines the view model for the drive system page.
    /// </summary>
    public class DriveSystemNavigationViewModel : StartupWizardNavigationViewModel
    {
        /// <summary>
        /// Creates a new drive system page view model.
        /// </summary>
        public DriveSystemNavigationViewModel()
        {
            // The label comes from the theme resources and is set once here.
            InitLabel();
        }

        private void InitLabel()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDriveSystemKey];
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {

            // Sub pages are created only in Minimized mode, before the base initialization runs.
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
            AddSubPage(new MotorPageViewModel());
            AddSubPage(new GearPageViewModel());
            AddSubPage(new SensorsPageViewModel());
            AddSubPage(new CommutationPageViewModel());
        }
    }
}
