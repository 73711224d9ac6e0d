/*
 * Base view model for dialogs set up by a host. Through the IInteropCallbackInit methods, the host
 * passes in a controller proxy, a terminology mode and a callback object, which this class keeps
 * for derived dialogs. InitController stores the controller and takes its first axis as Axis, so
 * Axis is only set after InitController has run. Help requests arrive as commands, for example
 * from DialogView.ShowHelp and RefreshDynamicHelp. They are forwarded to the controller and do
 * nothing while no controller is set. Release undoes whichever initialize stage, maximized or
 * minimized, the element reached.
 */
using System;
using System.Linq;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.Views.Definitions;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.DialogViews.BaseClasses.Dialog.Interfaces;

namespace CommonNetLib.DialogViews.BaseClasses.Dialog
{
    /// <summary>
    /// Provides basic functionality for derived dialog view models.
    /// </summary>
    public class DialogViewModel : UiElementViewModel, IInteropCallbackInit
    {
        #region Private Fields

        /// <summary>
        /// Set only by InitCallbackInterface and cleared by ResetCallbackInterface; null until a
        /// matching callback is given.
        /// </summary>
        private IDialogViewModelCallback _viewModelCallback;

        private ICommand _showHelpCommand;
        private ICommand _refreshDynamicHelpCommand;

        #endregion
        #region Constructors
        
        public DialogViewModel()
            : base("DialogViewModel")
        {
        }

        #endregion

        #region Properties

        public ICommand ShowHelpCommand
        {
            get
            {
                // Created on first access and cached, so every caller gets the same command; it is
                // always executable and passes the uint help id on to OnShowHelp.
                return _showHelpCommand ?? (_showHelpCommand = new DelegateCommand<uint>(
                        OnShowHelp, e => true));

            }
        }
        public ICommand RefreshDynamicHelpCommand
        {
            get
            {
                // Same lazy, always-executable pattern as ShowHelpCommand, routed to
                // OnRefreshDynamicHelp.
                return _refreshDynamicHelpCommand ?? (_refreshDynamicHelpCommand = new DelegateCommand<uint>(
                        OnRefreshDynamicHelp, e => true));

            }
        }
        #endregion

        #region Public Properties

        public AxisProxy Axis { get; private set; }

        public ControllerProxy Controller { get; private set; }

        public TerminologyMode TerminologyMode { get; set; }
        #endregion

        #region Private Helpers

        /// <summary>
        /// Accepts only a non-null axis; on null, Axis keeps its previous value and the method
        /// returns false.
        /// </summary>
        private bool InitAxis(AxisProxy axisProxy)
        {
            bool result = false;
            
            if (axisProxy != null)
            {
                Axis = axisProxy;
                result = true;
            }
           
            return result;
        }

        #endregion

        #region IInteropCallbackInit Members

        public virtual bool InitController(ControllerProxy controllerProxy)
        {
            bool result = false;

            if (controllerProxy != null)
            {
                Controller = controllerProxy;

                // The controller is kept even when it has no axes, and the result is then false.
                // An empty Axes collection makes FirstOrDefault return null, so InitAxis also
                // returns false.
                if (Controller.Axes != null)
                {
                    result = InitAxis(Controller.Axes.FirstOrDefault());
                }
            }

            return result;
        }

        public bool InitTerminologyMode(Int32 mode)
        {
            // The int is cast without a range check, so a value with no named member is stored as
            // it is; the method always reports success.
            TerminologyMode = (TerminologyMode)mode;

            return true;
        }

        public bool LoadParameterDictionary()
        {
            // Returns false while no controller is set, otherwise whatever the controller reports.
            return Controller?.LoadParameterDictionary() ?? false;
        }

        #endregion

        #region Public Methods

        public virtual bool Release()
        {
            bool result = false;
            // The maximized stage is checked first, so an element initialized in both stages
            // releases only the maximized one in this call; the result is false when neither stage
            // is initialized.
            if (IsInitialized(UiElementInitializeMode.Maximized))
            {
                result = Release(this, UiElementInitializeMode.Maximized);
            }
            else if (IsInitialized(UiElementInitializeMode.Minimized))
            {
                result = Release(this, UiElementInitializeMode.Minimized);
            }
            return result;
        }

        #endregion

        #region Protected Methods

        protected virtual void OnShowHelp(uint helpId)
        {
            Controller?.ShowHelp(helpId);
        }
        protected virtual void OnRefreshDynamicHelp(uint helpId)
        {
            Controller?.RefreshDynamicHelp(helpId);
        }

        #endregion
        #region IInteropCallbackInit Members

        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            // A callback of any other type is rejected and the previously stored callback is left
            // in place.
            if ((callback as IDialogViewModelCallback) != null)
            {
                _viewModelCallback = callback as IDialogViewModelCallback;
                result = true;
            }

            return result;           
        }

        public virtual void ResetCallbackInterface()
        {
            _viewModelCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            // Null before InitCallbackInterface succeeds or after ResetCallbackInterface.
            return _viewModelCallback as IInteropCallback;
        }

        #endregion
    }
}
