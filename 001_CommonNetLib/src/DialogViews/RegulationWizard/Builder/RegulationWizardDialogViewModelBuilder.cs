/*
 * Builder for the regulation wizard dialog with no members of its own;
 * RegulationWizardDialogViewModel uses it to call CreateSingleDashBoardContainerViewModel,
 * inherited from WizardDialogViewModelBuilder.
 */
using CommonNetLib.DialogViews.BaseClasses.Wizard.Builder;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Controller;

namespace CommonNetLib.DialogViews.RegulationWizard.Builder
{
    public class RegulationWizardDialogViewModelBuilder : WizardDialogViewModelBuilder
    {
        #region Constructors
        
        /// <summary>
        /// Parameterless constructor that passes straight to the base builder.
        /// </summary>
        public RegulationWizardDialogViewModelBuilder()
            : base()
        {
        }
    
        #endregion   
    }
}
