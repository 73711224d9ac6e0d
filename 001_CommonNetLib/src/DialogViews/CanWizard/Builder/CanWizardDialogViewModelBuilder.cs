using CommonNetLib.DialogViews.BaseClasses.Wizard.Builder;
using CommonNetLib.DashboardFramework.Wizards.CanWizard;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;

namespace CommonNetLib.DialogViews.CanWizard.Builder
{
    /// <summary>
    /// Provides a way to create the components of the class 
    /// <see cref="CanWizardDialogViewModel"/>.
    /// </summary>
    public class CanWizardDialogViewModelBuilder : WizardDialogViewModelBuilder
    {
        /// <summary>
        /// Adds nothing to the base builder.
        /// </summary>
        public CanWizardDialogViewModelBuilder()
                : base()
        {
        }
    }
}
