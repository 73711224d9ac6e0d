/*
 * Sub view model for outputs without a predefined functionality, named after the None member of
 * DigitalOutputPredefinedFunctionality and adding nothing to DigitalOutputViewModel.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Definitions;
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.SubViews
{
    public class NoneFunctionalityViewModel : DigitalOutputViewModel
    {
        #region Constructor

        public NoneFunctionalityViewModel()
            : base(DigitalOutputPredefinedFunctionality.None.ToString())
        {
        }

        #endregion Constructor
    }
}
