/*
 * View model for the inputs area of the cyclic sync velocity mode panel, holding a digital-input
 * and an analog-input parameter view model that are created on first use. ActivateViewModel
 * exposes one of them as CyclicSyncVelocityInputParameterViewModel: the analog one when the analog
 * input handler reports success and true, otherwise the digital one. The choice is made again on
 * Initialize and on each Changed event of the handler. Initialize, Show, Hide and Release are
 * forwarded to the digital child, and also to the analog child when some analog input of the axis
 * offers the SetValueCurrent functionality. ApplyTargetVelocity and ApplyZeroVelocity go to the
 * active child.
 */
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Controls;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.DashboardFramework.BaseClasses;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    /// <summary>
    /// defines the ViewModel of the cyclic sync velocity mode panel inputs control
    /// </summary>
    public sealed class CyclicSyncVelocityModePanelInputsViewModel : UiElementViewModel
    {
        /// <summary>
        /// Kept only to be passed to the two child view models when they are created.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        private CyclicSyncVelocityDigitalInputParameterViewModel _digitalInputParameterViewModel;
        private CyclicSyncVelocityAnalogInputParameterViewModel _analogInputParameterViewModel;
        /// <summary>
        /// Null until ActivateViewModel first runs in Initialize or on a Changed event, so
        /// ApplyTargetVelocity and ApplyZeroVelocity need one of those to have happened first.
        /// </summary>
        private CyclicSyncVelocityInputParameterViewModel _inputParameterViewModel;

        public CyclicSyncVelocityModePanelInputsViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager, AnalogInputConfigurationHandler analogInputConfigurationHandler)
            : base("CyclicSyncVelocityModePanelInputs")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            _analogInputConfigurationHandler = analogInputConfigurationHandler;
            // The handler must be non-null. Each Changed event chooses the active child again.
            _analogInputConfigurationHandler.Changed += OnAnalogInputConfigurationChanged;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #region Init

        /// <summary>
        /// Returns false as soon as one step fails, and later steps, including base.Initialize, are
        /// then skipped.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool isSuccessful = true;

            // Runs first because the support flag decides below whether the analog child is
            // initialized.
            InitAnalogInputFunctionalitySupport();
            // Runs in both modes, so a minimized panel still has an active child for the apply
            // methods.
            ActivateViewModel();


            // Child view models are initialized only for a maximized window; Release mirrors this
            // check.
            if (UiElementInitializeMode.Maximized == mode)
            {
                isSuccessful = CyclicSyncVelocityDigitalInputParameterViewModel.Initialize(source, mode);

                if (isSuccessful && IsAnalogInputFunctionalitySupported)
                {
                    isSuccessful = CyclicSyncVelocityAnalogInputParameterViewModel.Initialize(source, mode);
                }
            }

            if (isSuccessful)
            {
                isSuccessful = base.Initialize(source, mode);
            }

            return isSuccessful;
        }

        /// <summary>
        /// make content visible, analogous to a property visible of the WPF control added to the View of this UiElement,
        /// depends on previous setup of this UiElement
        /// </summary>
        /// <returns>true is functionality was successful, otherwise false</returns>
        public override bool Show()
        {
            bool isSuccessful;

            // Children are shown only if the base show succeeded. The analog child uses the
            // support flag from the last Initialize.
            isSuccessful = base.Show();

            if (isSuccessful)
            {
                isSuccessful = CyclicSyncVelocityDigitalInputParameterViewModel.Show();
                if (isSuccessful && IsAnalogInputFunctionalitySupported)
                {
                    isSuccessful = CyclicSyncVelocityAnalogInputParameterViewModel.Show();
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// make content hidden, analogous to a property visible of the WPF control added to the View of this UiElement
        /// </summary>
        /// <returns>true is functionality was successful, otherwise false</returns>
        public override bool Hide()
        {
            bool isSuccessful;

            // Follows the same order and flag rule as Show.
            isSuccessful = base.Hide();

            if (isSuccessful)
            {
                isSuccessful = CyclicSyncVelocityDigitalInputParameterViewModel.Hide();
                if (isSuccessful && IsAnalogInputFunctionalitySupported)
                {
                    isSuccessful = CyclicSyncVelocityAnalogInputParameterViewModel.Hide();
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// setup this UiElement for normal usage and release all setup action of the initialize method,
        /// for example release all requested event registrations etc.
        /// </summary>
        /// <param name="source">defines the source (e.g. which window released this view), this could be defined with the "this" reference</param>
        /// <param name="mode">defines if initialize was called due to an maximized or minimized window</param>
        /// <returns>true is functionality was successful, otherwise false</returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // The children's results are ignored; only base.Release decides the return value.
            if (UiElementInitializeMode.Maximized == mode)
            {
                CyclicSyncVelocityDigitalInputParameterViewModel.Release(source, mode);

                if (IsAnalogInputFunctionalitySupported)
                {
                    CyclicSyncVelocityAnalogInputParameterViewModel.Release(source, mode);
                }
            }

            return base.Release(source, mode);
        }

        #endregion Init

        #region Properties

        public CyclicSyncVelocityDigitalInputParameterViewModel CyclicSyncVelocityDigitalInputParameterViewModel
        {
            get
            {
                // Created on first access and then reused, so every caller gets the same instance.
                return _digitalInputParameterViewModel ?? (_digitalInputParameterViewModel = new CyclicSyncVelocityDigitalInputParameterViewModel(_axisProxy, _statusManager, _connectionManager));
            }
        }

        public CyclicSyncVelocityAnalogInputParameterViewModel CyclicSyncVelocityAnalogInputParameterViewModel
        {
            get
            {
                return _analogInputParameterViewModel ?? (_analogInputParameterViewModel = new CyclicSyncVelocityAnalogInputParameterViewModel(_axisProxy, _statusManager, _connectionManager, _analogInputConfigurationHandler));
            }
        }

        public CyclicSyncVelocityInputParameterViewModel CyclicSyncVelocityInputParameterViewModel
        {
            get
            {
                // The setter is private and raises PropertyChanged, so the view binds to the new
                // child whenever ActivateViewModel switches it.
                return _inputParameterViewModel;
            }
            private set
            {
                _inputParameterViewModel = value;
                OnPropertyChanged("CyclicSyncVelocityInputParameterViewModel");
            }
        }

        /// <summary>
        /// False until InitAnalogInputFunctionalitySupport runs in Initialize; it controls
        /// forwarding to the analog child but not its selection in ActivateViewModel.
        /// </summary>
        private bool IsAnalogInputFunctionalitySupported
        {
            get;
            set;
        }

        #endregion Properties


        #region Events

        /// <summary>
        /// Only changes the active child; unlike Initialize, this does not re-check analog support.
        /// </summary>
        private void OnAnalogInputConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            ActivateViewModel();
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// A null axis proxy, a null InputsOutputs or a null item list leaves the flag false. The
        /// scan stops at the first analog input that has a matching state item.
        /// </summary>
        private void InitAnalogInputFunctionalitySupport()
        {
            IEnumerable<AnalogInputProxy> analogInputs = _axisProxy?.InputsOutputs?.AnalogInputItems;
            IsAnalogInputFunctionalitySupported = false;

            if (null != analogInputs)
            {
                foreach (AnalogInputProxy analogInputProxy in analogInputs)
                {
                    if (InitAnalogInputFunctionalitySupport(analogInputProxy.FuncStateItems))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// State items whose SelectionValue does not convert are skipped. A null list returns
        /// false, and so does a list with no SetValueCurrent item.
        /// </summary>
        private bool InitAnalogInputFunctionalitySupport(IEnumerable<AnalogInputFunctionalityStateProxy> stateItems)
        {
            bool breakLoop = false;

            if (null != stateItems)
            {
                foreach (var stateItem in stateItems)
                {
                    AnalogInputEnumerationConverter.EPredefinedFunctionality predefinedFunctionality;

                    if (AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(stateItem.SelectionValue, out predefinedFunctionality)
                        && AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent == predefinedFunctionality)
                    {
                        IsAnalogInputFunctionalitySupported = true;
                        breakLoop = true;
                        break;
                    }
                }
            }

            return breakLoop;
        }

        /// <summary>
        /// A failed query selects the digital child even if the out value is true; only success
        /// together with true selects the analog child.
        /// </summary>
        private void ActivateViewModel()
        {
            bool isVelocityControlledByAnalogInput;

            if (_analogInputConfigurationHandler.IsVelocityControlledByAnalogInput(out isVelocityControlledByAnalogInput)
                && isVelocityControlledByAnalogInput)
            {
                CyclicSyncVelocityInputParameterViewModel = CyclicSyncVelocityAnalogInputParameterViewModel;
            }
            else
            {
                CyclicSyncVelocityInputParameterViewModel = CyclicSyncVelocityDigitalInputParameterViewModel;
            }

            // UpdateModel runs on every activation, even when the same child is selected again.
            CyclicSyncVelocityInputParameterViewModel.UpdateModel();
        }

        /// <summary>
        /// Goes to whichever child ActivateViewModel last selected.
        /// </summary>
        public void ApplyTargetVelocity()
        {
            CyclicSyncVelocityInputParameterViewModel.ApplyTargetVelocity();
        }

        public void ApplyZeroVelocity()
        {
            CyclicSyncVelocityInputParameterViewModel.ApplyZeroVelocity();
        }
        #endregion Methods
    }
}
