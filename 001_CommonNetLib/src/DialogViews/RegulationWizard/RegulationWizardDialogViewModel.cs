/*
 * Wizard dialog for the regulation wizard; the constructor builds the single dashboard container
 * through its builder. Each Show attaches and shows a new RegulationWizardViewModel before the
 * base Show. Whether the dialog may close is decided by the wizard rather than by a host callback:
 * Finish saves, while Cancel asks CanClose and then Close. Only on success does the base release
 * the dialog and report to the host. Elements inside the wizard reach this dialog through the
 * static GetWizardDialogViewModel, and can request an error message through
 * ShowGenericErrorMessageBox.
 */
using System;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DialogViews.BaseClasses.Wizard;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard;
using CommonNetLib.DialogViews.RegulationWizard.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.DialogViews.RegulationWizard
{
    public class RegulationWizardDialogViewModel : WizardDialogViewModel
    {
        #region Constructors        

        public RegulationWizardDialogViewModel()
                : base()
        {
            CreateRegulationWizardDialogViewModel();
        }

        #endregion  
      
        #region Public Events

        /// <summary>
        /// Raised by ShowGenericErrorMessageBox with empty arguments; the subscriber decides how
        /// the message is presented.
        /// </summary>
        public event EventHandler DisplayGenericErrorMessageBox;

        #endregion      

        #region IInteropCallbackInit Members

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = base.InitCallbackInterface(callback);

            // A regulation callback also counts as success, even if the base rejected it.
            if (callback is IRegulationWizardDialogViewModelCallback)
            {
                result = true;
            }

            return result;
        }

        #endregion

        #region Public Properties

        private WizardViewModel WizardViewModel
        {
            get
            {
                WizardViewModel wizardViewModel = null;

                // Any missing link in the chain from container to wizard yields null.
                if (DashboardContainerViewModel != null)
                {
                    if (DashboardContainerViewModel.WizardDashboardViewModel != null)
                    {
                        if (DashboardContainerViewModel.WizardDashboardViewModel.ContentViewModel != null)
                        {
                            wizardViewModel = DashboardContainerViewModel.WizardDashboardViewModel.ContentViewModel.WizardViewModel;
                        }
                    }
                }

                return wizardViewModel;
            }
        }

        #endregion 
     
        #region Public Methods

        public void ShowGenericErrorMessageBox()
        {
            // Copied to a local first, so an unsubscribe between the null check and the call
            // cannot leave a null delegate.
            EventHandler handler = DisplayGenericErrorMessageBox;

            if (handler != null)
            {
                handler.Invoke(this, EventArgs.Empty);
            }
        }
        
        #endregion

        #region WizardDialogViewModel Members

        public override bool CloseWizardDialog(WizardDialogResult dialogResult)
        {
            // Starts true, so a missing or non-regulation wizard skips its own checks and goes
            // straight to the base close.
            bool result = true;

            if (dialogResult == WizardDialogResult.Finish)
            {
                RegulationWizardViewModel regWizardViewModel = WizardViewModel as RegulationWizardViewModel;

                if (regWizardViewModel != null)
                {
                    result = regWizardViewModel.Save();
                }
            }
            else if (dialogResult == WizardDialogResult.Cancel)
            {
                RegulationWizardViewModel regWizardViewModel = WizardViewModel as RegulationWizardViewModel;

                if (regWizardViewModel != null)
                {
                    // Close runs only when CanClose agrees; a refusal from either keeps the dialog
                    // open.
                    result = regWizardViewModel.CanClose() && regWizardViewModel.Close();
                }
            }

            if (result)
            {
                // Results other than Finish and Cancel also reach this point with true; the base
                // then releases the dialog and returns false.
                result = base.CloseWizardDialog(dialogResult);
            }

            return result;
        }

        /// <summary>
        /// The wizard is built into the dialog before the base Show; its finish and cancel close
        /// the dialog.
        /// </summary>
        public override bool Show()
        {
            // A new wizard is created on every Show.
            AttachAndShowWizard(new RegulationWizardViewModel(this));

            return base.Show();
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Creates the Dashboard Container.
        /// </summary>
        private void CreateRegulationWizardDialogViewModel()
        {
            RegulationWizard.Builder.RegulationWizardDialogViewModelBuilder builder = new Builder.RegulationWizardDialogViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Gets the wizard dialog view model for the specified view model. Iterates through the
        /// parents of the specified view model until a RegulationWizardViewModel is found.
        /// </summary>
        public static RegulationWizardDialogViewModel GetWizardDialogViewModel(UiElementViewModel viewModel)
        {
            RegulationWizardDialogViewModel wizardDialogViewModel = null;
            
            if (viewModel != null)
            {
                // The search starts at the parent, so a RegulationWizardViewModel passed in is not
                // matched itself. Example: for a page whose parent is a panel whose parent is the
                // wizard, the loop finds the wizard on its second step and returns that wizard's
                // dialog. A null argument, or a chain with no regulation wizard, returns null.
                UiElementViewModel parent = viewModel.Parent;

                while (parent != null)
                {
                    if (parent is RegulationWizardViewModel)
                    {
                        wizardDialogViewModel = (parent as RegulationWizardViewModel).WizardDialogViewModel;
                        break;
                    }
                    
                    parent = parent.Parent;
                }
            }
            
            return wizardDialogViewModel;
        }

        #endregion
    }
}
