using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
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
                // Overridden by derived pages; this base page has none.
                CreateSubPages();
            }
            
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Creates the sub pages.
        /// </summary>
        protected virtual void CreateSubPages()
        {
        }
    }
}
