/*
 * Builds the wizard dialog view model together with its chain of nested view models: a
 * single-dashboard container, a wizard dashboard inside it, and that dashboard's content view
 * model.
 */
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.Dashboards.WizardDashboard;
using CommonNetLib.DashboardFramework.Dashboards.WizardDashboard.Content;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DialogViews.BaseClasses.Dialog.Builder;

namespace CommonNetLib.DialogViews.BaseClasses.Wizard.Builder
{
  public class WizardDialogViewModelBuilder : DialogViewModelBuilder
  {
    #region Methods
    /// <summary>
    /// Each call creates a new, fully nested chain; no instances are shared between dialogs.
    /// </summary>
    public WizardDialogViewModel CreateWizardDialogViewModel()
    {
      return new WizardDialogViewModel {DashboardContainerViewModel = CreateSingleDashBoardContainerViewModel()};
    }

    public SingleDashboardContainerViewModel CreateSingleDashBoardContainerViewModel()
    {
      return new SingleDashboardContainerViewModel {WizardDashboardViewModel = CreateWizardDashboardViewModel()};
    }

    private WizardDashboardViewModel CreateWizardDashboardViewModel()
    {
      return new WizardDashboardViewModel {ContentViewModel = CreateWizardDashboardContentViewModel()};
    }

    private WizardDashboardContentViewModel CreateWizardDashboardContentViewModel()
    {
      return new WizardDashboardContentViewModel();
    }
    #endregion
  }
}
