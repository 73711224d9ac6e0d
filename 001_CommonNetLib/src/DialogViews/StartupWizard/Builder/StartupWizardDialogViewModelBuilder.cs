/*
 * Builds the startup wizard's dialog view model parts, adding nothing to the general wizard
 * builder it inherits.
 */
using CommonNetLib.DialogViews.BaseClasses.Wizard.Builder;

namespace CommonNetLib.DialogViews.StartupWizard.Builder
{
    public class StartupWizardDialogViewModelBuilder : WizardDialogViewModelBuilder
    {
        public StartupWizardDialogViewModelBuilder() : base()
        {
        }
    }
}
