/*
 * Wizard dialog for the CAN wizard; the constructor builds the single dashboard container. Each
 * Show creates a new CanWizardViewModel, subscribes to its finish and cancel events and
 * initializes it in the minimized stage. It then attaches the wizard to the dashboard content and
 * shows it before the base Show. Closing first asks the host callback, passing the wizard's
 * parameter dictionary, saves on Finish, and only then lets the base release the dialog and report
 * the result.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.BaseClasses.Wizard;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.DashboardFramework.Wizards.CanWizard;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.DialogViews.CanWizard.Interfaces;

namespace CommonNetLib.DialogViews.CanWizard
{
    /// <summary>
    /// Represents the view model for the can wizard. Implements the IInteropCallbackInit interface.
    /// </summary>
    public class CanWizardDialogViewModel : WizardDialogViewModel
    {
        #region Private Fields

        /// <summary>
        /// Replaced by a new instance on every Show.
        /// </summary>
        private CanWizardViewModel _canWizardViewModel;

        #endregion

        #region Constructors
        
        public CanWizardDialogViewModel()
                : base()
        {
            CreateCanWizardDialogViewModel();
        }

        #endregion

        #region IInteropCallbackInit Members

        /// <summary>
        /// <see cref="IInteropCallbackInit.InitCallbackInterface"/>
        /// </summary>
        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            // The callback counts as accepted if the base accepts it or if it is a CAN wizard
            // callback.
            return base.InitCallbackInterface(callback) || callback is ICanWizardDialogViewModelCallback;
        }

        #endregion

        #region Public Properties

        private WizardViewModel WizardViewModel
        {
            get
            {
                return DashboardContainerViewModel?.WizardDashboardViewModel?.ContentViewModel?.WizardViewModel;
            }
        }

        #endregion

        #region WizardDialogViewModel Members

        /// <summary>
        /// <see cref="WizardDialogViewModel.CloseWizardDialog"/>
        /// </summary>
        public override bool CloseWizardDialog(WizardDialogResult dialogResult)
        {
            bool result = false;

            // The result stays false when no wizard is attached or the attached one is not a CAN
            // wizard.
            CanWizardViewModel viewModel = WizardViewModel as CanWizardViewModel;

            if (viewModel != null)
            {
                // The host sees the wizard's parameter dictionary and can refuse the close;
                // without a wizard callback this returns false and the dialog stays open.
                result = ClosingWizardDialog(dialogResult, viewModel.ParameterDictionary);

                if (result)
                {
                    if (dialogResult == WizardDialogResult.Finish)
                    {
                        // Saving happens only on Finish and only after the host agreed; a failed
                        // save keeps the dialog open.
                        result = viewModel.Save();
                    }

                    if (result)
                    {
                        result = base.CloseWizardDialog(dialogResult);
                    }
                }
            }

            return result;
        }
        #endregion
        #region Private Helpers

        /// <summary>
        /// Creates the Dashboard Container.
        /// </summary>
        private void CreateCanWizardDialogViewModel()
        {
            CanWizard.Builder.CanWizardDialogViewModelBuilder builder = new Builder.CanWizardDialogViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        public override bool Show()
        {
            // The wizard is built, attached and shown before the base Show runs.
            CreateWizardViewModel();
            _canWizardViewModel?.Show();

            return base.Show();

        }

        private void CreateWizardViewModel()
        {
            _canWizardViewModel = new CanWizardViewModel(this);

            InitCanWizardViewModel();

            AttachWizardContentViewModel(_canWizardViewModel);
        }

        private void InitCanWizardViewModel()
        {
            if (_canWizardViewModel != null)
            {
                InitCanWizardEventsHandling();
                _canWizardViewModel.Initialize(this, UiElementInitializeMode.Minimized);
            }
        }
        private void InitCanWizardEventsHandling()
        {
            if (_canWizardViewModel != null)
            {
                //dialog view model handles the wizard's finish and cancel events by closing the dialog
                _canWizardViewModel.WizardFinished -= OnWizardFinishClicked;
                // Removing before adding keeps a single subscription per handler, even if this
                // runs twice for the same wizard.
                _canWizardViewModel.WizardFinished += OnWizardFinishClicked;

                _canWizardViewModel.WizardCanceled -= OnWizardCancelClicked;
                _canWizardViewModel.WizardCanceled += OnWizardCancelClicked;
            }
        }
        #endregion
    }
}
