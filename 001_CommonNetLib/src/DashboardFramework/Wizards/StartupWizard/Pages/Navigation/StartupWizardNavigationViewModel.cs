namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Navigation
{
    /// <summary>
    /// This class defines the navigation view model for the startup wizard.
    /// </summary>
    public class StartupWizardNavigationViewModel : StartupWizardPageViewModel
    {
        /// <summary>
        /// Creates a new startup wizard navigation view model.
        /// </summary>
        public StartupWizardNavigationViewModel()
        {
            // Navigation pages group other pages and do not show their own state icon.
            IsStateIconVisible = false;
        }

        /// <summary>
        /// Gets the validity status of the view model.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            // Validity ignores the page itself and is taken from its descendants only, whatever
            // the caller passes.
            return base.GetIsValid(true);
        }
    }
}
