/*
 * Hosts the startup wizard inside a dialog. The constructor builds a single-dashboard container,
 * and Show attaches a new StartupWizardViewModel before the base dialog opens. CloseWizardDialog
 * reaches that wizard through the container's wizard dashboard content. When closing, the base
 * class first processes the wizard's parameter dictionary, then the wizard is saved only on
 * Finish, and the dialog closes only if every step before it returned true.
 */
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Dashboards.WizardDashboard;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard;
using CommonNetLib.DialogViews.BaseClasses.Wizard;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.DialogViews.StartupWizard.Builder;
using CommonNetLib.DialogViews.StartupWizard.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.DialogViews.StartupWizard
{
    public class StartupWizardDialogViewModel : WizardDialogViewModel
    {
        public StartupWizardDialogViewModel()
        {
            CreateStartupWizardDialogViewModel();
        }

        #region override DialogViewModel methods

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            // Because of short-circuiting, the base call always runs, and the type test is checked
            // only when the base returns false.
            return base.InitCallbackInterface(callback) || callback is IStartupWizardDialogViewModelCallback;
        }

        #endregion override DialogViewModel methods

        #region override WizardDialogViewModel methods

        /// <summary>
        /// Null when the container, its wizard dashboard or that dashboard's content is missing, so
        /// callers must handle a null result.
        /// </summary>
        private WizardViewModel WizardViewModel
        {
            get
            {
                WizardViewModel wizardViewModel = null;

                WizardDashboardViewModel wizardDashboardViewModel = DashboardContainerViewModel?.WizardDashboardViewModel;
                DashboardContentViewModel dashboardContentViewModel = wizardDashboardViewModel?.ContentViewModel;
                if (dashboardContentViewModel != null)
                {
                    wizardViewModel = dashboardContentViewModel.WizardViewModel;
                }
                return wizardViewModel;
            }
        }

        /// <summary>
        /// Returns false and leaves the dialog open when no startup wizard is attached, when the
        /// base closing step rejects the result, or when saving on Finish fails. Cancel skips Save
        /// but still needs the base closing step to succeed.
        /// </summary>
        public override bool CloseWizardDialog(WizardDialogResult dialogResult)
        {
            bool retVal = false;

            var startupWizardViewModel = WizardViewModel  as StartupWizardViewModel;
            if (startupWizardViewModel != null)
            {
                retVal = base.ClosingWizardDialog(dialogResult, startupWizardViewModel.ParameterDictionary);
                if (retVal)
                {
                    if (dialogResult == WizardDialogResult.Finish)
                    {
                        retVal = startupWizardViewModel.Save();
                    }

                    if (retVal)
                    {
                        retVal = base.CloseWizardDialog(dialogResult);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The wizard is built into the dialog before the base Show; its finish and cancel close
        /// the dialog.
        /// </summary>
        public override bool Show()
        {
            // A new wizard is created on every Show and is given this dialog model.
            AttachAndShowWizard(new StartupWizardViewModel(this));

            return base.Show();
        }

        #endregion override WizardDialogViewModel methods

        #region private methods

        private void CreateStartupWizardDialogViewModel()
        {
            var dialogViewModelBuilder = new StartupWizardDialogViewModelBuilder();
            // Runs from the constructor, so DashboardContainerViewModel is set before any Show or
            // close call; the WizardViewModel lookup depends on it.
            DashboardContainerViewModel = dialogViewModelBuilder.CreateSingleDashBoardContainerViewModel();
        }

        #endregion private methods
    }
}
