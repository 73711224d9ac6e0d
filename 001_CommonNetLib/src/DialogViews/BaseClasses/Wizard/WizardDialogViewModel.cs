/*
 * Dialog view model that hosts a wizard inside a single dashboard container, whose wizard
 * dashboard content holds the WizardViewModel. InitController drives setup: after the base stores
 * the controller and axis, a startup thread is created and initialized, then the dialog and the
 * container are initialized in the minimized stage. The thread is run and resumed only if all
 * three steps succeed. Closing goes through CloseWizardDialog, which releases the thread, hides
 * the dialog and releases its stages before reporting finish or cancel to the host callback. Show
 * and Hide cascade to child elements that reached both initialize stages.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.DialogViews.BaseClasses.Dialog;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces;
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.Dashboards.WizardDashboard;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Startup;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;

namespace CommonNetLib.DialogViews.BaseClasses.Wizard
{
    public class WizardDialogViewModel : DialogViewModel
    {
        #region Private Fields

        /// <summary>
        /// Separate from the base class's callback field and set by this class's
        /// InitCallbackInterface; WizardFinished, WizardCanceled and ClosingWizardDialog return
        /// false while it is null.
        /// </summary>
        private IWizardDialogViewModelCallback _viewModelCallback;
        private SingleDashboardContainerViewModel _dashboardContainerViewModel;
        /// <summary>
        /// Assigned by InitializeStartupThread even when its Init fails, and cleared only by
        /// ReleaseStartupThread; while it is set, a further InitializeStartupThread returns false.
        /// </summary>
        private WizardDialogStartupThread _startupThread;

        #endregion

        #region Public Properties
        
        public SingleDashboardContainerViewModel DashboardContainerViewModel 
        {
            get
            {
                return _dashboardContainerViewModel;
            }
            set
            {
                _dashboardContainerViewModel = value;
                // Raises change notification so a view bound to the container picks up the new
                // instance.
                OnPropertyChanged("DashboardContainerViewModel");
            }
        }
        
        #endregion

        #region IInteropCallbackInit Members

        public override bool InitCallbackInterface(CommonNetLib.InteropFramework.Interfaces.IInteropCallback callback)
        {
            // The base result is kept, but a wizard callback also counts as success, so the method
            // is true if the callback matches either interface.
            bool result = base.InitCallbackInterface(callback);

            if ((callback as IWizardDialogViewModelCallback) != null)
            {
                _viewModelCallback = callback as IWizardDialogViewModelCallback;
                result = true;
            }

            return result;
        }

        public override void ResetCallbackInterface()
        {
            base.ResetCallbackInterface();
            _viewModelCallback = null;
        }

        public override bool InitController(CommonNetLib.ManagedProxy.Controller.ControllerProxy controllerProxy)
        {
            // The wizard dashboard is set up whatever the base result, and its own success is not
            // part of the returned value.
            bool result = base.InitController(controllerProxy);
            
            InitWizardDashboard();

            return result;
        }

        #endregion

        #region Private Properties

        private WizardDashboardViewModel WizardDashboardViewModel
        {
            get
            {
                return DashboardContainerViewModel?.WizardDashboardViewModel;
            }
        }

        private DashboardContentViewModel DashboardContentViewModel
        {
            get
            {
                return WizardDashboardViewModel?.ContentViewModel;
            }
        }
        #endregion

        #region Private Helpers



        private void InitWizardDashboard()
        {
            // Evaluation short-circuits: if a thread already exists, setup stops before the dialog
            // is initialized, and a null container makes the last step false, so the thread is not
            // run.
            if (InitializeStartupThread() && InitializeDialogViewModel() && InitializeDashboardContainerViewModel())
            {
                RunStartupThread();
            }
        }

        /// <summary>
        /// Initializes the dialog's own minimized stage, which Release releases; the startup thread
        /// initializes only the elements below the dialog.
        /// </summary>
        private bool InitializeDialogViewModel()
        {
            return IsInitialized(UiElementInitializeMode.Minimized) || Initialize(this, UiElementInitializeMode.Minimized);
        }

        private bool InitializeDashboardContainerViewModel()
        {
            // False when no container has been assigned.
            return DashboardContainerViewModel?.Initialize(this, UiElementInitializeMode.Minimized) ?? false;
        }

        private void ReleaseDashboardContentViewModel()
        {
            // Releases only the wizard's minimized stage; nothing happens when any link from
            // container to wizard is missing.
            DashboardContentViewModel?.WizardViewModel?.Release(this, UiElementInitializeMode.Minimized);
        }

        public void AttachWizardContentViewModel(WizardViewModel wizardViewModel)
        {
            // Does nothing while the dashboard content is missing, so the wizard is then not
            // attached.
            if (DashboardContentViewModel != null)
            {
                DashboardContentViewModel.WizardViewModel = wizardViewModel;
            }
        }

        /// <summary>
        /// Builds the wizard into the dialog before the dialog's own Show, as the CAN wizard dialog
        /// does: its finish and cancel close the dialog, and it is initialized, attached and shown.
        /// </summary>
        protected void AttachAndShowWizard(WizardViewModel wizardViewModel)
        {
            // Each of the two events ends in CloseWizardDialog, with Finish or Cancel
            // respectively.
            wizardViewModel.WizardFinished += OnWizardFinishClicked;
            wizardViewModel.WizardCanceled += OnWizardCancelClicked;
            wizardViewModel.Initialize(this, UiElementInitializeMode.Minimized);
            AttachWizardContentViewModel(wizardViewModel);
            wizardViewModel.Show();
        }

        #endregion

        #region Public Methods

        public override bool Release()
        {
            // The startup thread is released and cleared first, so a later InitController can
            // create and run a new one.
            ReleaseStartupThread();

            if (IsVisible)
            {
                Hide();
            }
            
            return base.Release();
        }

        #endregion

        #region UiElementViewModel Methods
        /// <summary>
        /// Shows this window.
        /// </summary>
        /// <returns>True if succesful</returns>
        public override bool Show()
        {
            bool result = base.Show();

            // Children are shown only after the dialog itself. The first child that fails to show
            // stops the loop, leaves the later ones unshown and makes the result false; a failed
            // base Show also gives false, but the children are still shown.
            foreach (UiElementViewModel uiElementViewModel in GetAllPanelInitializedUiElements())
            {
                if (!uiElementViewModel.IsVisible)
                {
                    if (!uiElementViewModel.Show())
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Hides this window.
        /// </summary>
        /// <returns>True if succesful</returns>
        public override bool Hide()
        {
            bool result = base.Hide();

            // Mirrors Show: the first child that fails to hide stops the loop and makes the result
            // false, and children are still hidden when the base Hide failed.
            foreach (UiElementViewModel uiElementViewModel in GetAllPanelInitializedUiElements())
            {
                if (uiElementViewModel.IsVisible)
                {
                    if (!uiElementViewModel.Hide())
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Release (gets called in reversed order then Init - first level childs to render controls, then the element itself to release data objects.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // The wizard content is released only with the minimized stage, and before the base
            // releases this element's minimized stage.
            if (mode == UiElementInitializeMode.Minimized)
            {
                ReleaseDashboardContentViewModel();
            }

            return base.Release(source, mode);
        }

        #endregion

        #region private helpers

        private IEnumerable<UiElementViewModel> GetAllPanelInitializedUiElements()
        {
            // Collects children initialized in both the minimized and maximized stages, skipping a
            // child with only one stage; returns an empty list when ChildElements is null.
            List<UiElementViewModel> panelUiElements = new List<UiElementViewModel>();

            if (ChildElements != null)
            {
                foreach (UiElementViewModel uiElementViewModel in ChildElements)
                {
                    if (uiElementViewModel.IsInitialized(UiElementInitializeMode.Minimized))
                    {
                        if (uiElementViewModel.IsInitialized(UiElementInitializeMode.Maximized))
                        {
                            panelUiElements.Add(uiElementViewModel);
                        }
                    }
                }
            }

            return panelUiElements;
        }

        #region Startup Threading

        private void RunStartupThread()
        {
            // Run, then Resume, in that order; both are skipped when no thread exists.
            _startupThread?.Run();
            _startupThread?.Resume();
        }

        private void ReleaseStartupThread()
        {
            _startupThread?.Release();

            _startupThread = null;
        }

        private bool InitializeStartupThread()
        {
            bool result = false;

            if (_startupThread == null)
            {
                // Bound to the dispatcher of the calling thread, which is the thread running
                // InitController.
                _startupThread = new WizardDialogStartupThread(Dispatcher.CurrentDispatcher, this);
                result = _startupThread.Init();
            }

            return result;
        }

        #endregion

        public virtual bool CloseWizardDialog(WizardDialogResult dialogResult)
        {
            // Release must succeed before the host is told anything; if it fails, the result is
            // false and neither callback runs. Only Finish and Cancel are reported, and any other
            // value returns false after the dialog has been released.
            bool result = Release();

            if (result)
            {
                result = false;

                switch (dialogResult)
                {
                    case WizardDialogResult.Finish:
                        result = WizardFinished();
                        break;
                    case WizardDialogResult.Cancel:
                        result = WizardCanceled();
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        public virtual bool ClosingWizardDialog(WizardDialogResult dialogResult, ParameterDictionaryProxy modifiedParameterDictionary)
        {
            // Lets the host accept or refuse the close, given the changed parameters; false when
            // no wizard callback is set.
            return _viewModelCallback?.WizardClosing(dialogResult, modifiedParameterDictionary) ?? false;
        }

        protected virtual bool WizardCanceled()
        {
            return _viewModelCallback?.WizardCanceled() ?? false;
        }

        protected virtual bool WizardFinished()
        {
            return _viewModelCallback?.WizardFinished() ?? false;
        }

        protected void OnWizardCancelClicked(object sender, EventArgs eventArgs)
        {
            // The close result is discarded by this event handler.
            CloseWizardDialog(WizardDialogResult.Cancel);
        }

        protected void OnWizardFinishClicked(object sender, EventArgs eventArgs)
        {
            CloseWizardDialog(WizardDialogResult.Finish);
        }

        #endregion
    }
}
