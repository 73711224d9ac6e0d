using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Controls;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    /// <summary>
    /// View model for cyclic sync torque mode panel inputs.
    /// </summary>
    public sealed class CyclicSyncTorqueModePanelInputsViewModel : UiElementViewModel
    {
        #region members
        /// <summary>
        /// The target axis proxy object.
        /// </summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>
        /// The status manager proxy instance - used to get informations about axis mode of operation.
        /// </summary>
        private readonly AxisStatusManagerProxy _statusManager;

        /// <summary>
        /// The instance of the connection manager - used to connect to parameters.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// The instance of analog input configuration handler
        /// </summary>
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        /// <summary>
        /// The instance of the digital input view model.
        /// </summary>
        private CyclicSyncTorqueDigitalInputParameterViewModel _digitalInputParameterViewModel;

        /// <summary>
        /// The instance of the analog input view model.
        /// </summary>
        private CyclicSyncTorqueAnalogInputParameterViewModel _analogInputParameterViewModel;

        /// <summary>
        /// The instance of the input torque view model.
        /// </summary>
        private CyclicSyncTorqueInputParameterViewModel _cyclicSyncTorqueInputParameterViewModel;
        #endregion members

        #region constructor
        /// <summary>
        /// Wires the torque input panel to the axis. It subscribes to the analog input
        /// configuration handler, so the handler must not be null. The subscription is never
        /// removed here, so the handler keeps this view model alive.
        /// </summary>
        public CyclicSyncTorqueModePanelInputsViewModel(AxisProxy axisProxy,
                                                        AxisStatusManagerProxy statusManager,
                                                        ParameterViewConnectionManagerProxy connectionManager,
                                                        AnalogInputConfigurationHandler analogInputConfigurationHandler)
            : base("CyclicSyncTorqueModePanelInputs")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            _analogInputConfigurationHandler = analogInputConfigurationHandler;

            // Subscribe to the analog input config factory changed event.
            _analogInputConfigurationHandler.Changed += OnAnalogInputConfigurationChanged;

            // The panel becomes visible after initialization only in maximized mode.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }
        #endregion constructor

        #region public methods
        /// <summary>
        /// Initiates the view model.
        /// </summary>
        /// <param name="source">the source of this request</param>
        /// <param name="mode">the initialization mode</param>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool returnValue = true;

            // Support has to be known before the children are initialized, shown, hidden or
            // released, because each of those steps checks it.
            InitAnalogInputFunctionalitySupport();
            // Picks the digital or analog child as the active torque input before any child is
            // initialized. In the analog case this getter creates the analog child, even when
            // analog support is false.
            ActivateViewModel();

            if (mode == UiElementInitializeMode.Maximized)
            {
                // The digital child is always initialized in maximized mode. The analog child is
                // initialized only when an analog input offers the current set value function.
                returnValue = CyclicSyncTorqueDigitalInputParameterViewModel.Initialize(source, mode);
                if (returnValue && IsAnalogInputFunctionalitySupported)
                {
                    returnValue = CyclicSyncTorqueAnalogInputParameterViewModel.Initialize(source, mode);
                }
            }

            // The base is initialized only if every child succeeded, so a failed child leaves this
            // element uninitialized.
            if (returnValue)
            {
                returnValue = base.Initialize(source, mode);
            }

            return returnValue;
        }

        /// <summary>
        /// Shows the view model UI children.
        /// </summary>
        public override bool Show()
        {
            bool returnValue = base.Show();

            if (returnValue)
            {
                // Children are shown only after the base shows successfully. The first failure
                // stops the chain and is returned.
                returnValue = CyclicSyncTorqueDigitalInputParameterViewModel.Show();

                if (returnValue && IsAnalogInputFunctionalitySupported)
                {
                    returnValue = CyclicSyncTorqueAnalogInputParameterViewModel.Show();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Hides the view model UI children.
        /// </summary>
        public override bool Hide()
        {
            bool returnValue = base.Hide();

            if (returnValue)
            {
                // The order matches Show: base first, then digital, then analog when supported.
                returnValue = CyclicSyncTorqueDigitalInputParameterViewModel.Hide();

                if (returnValue && IsAnalogInputFunctionalitySupported)
                {
                    returnValue = CyclicSyncTorqueAnalogInputParameterViewModel.Hide();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Releases the view model.
        /// </summary>
        /// <param name="source">the source of this request</param>
        /// <param name="mode">the initialization mode</param>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Children are released only in maximized mode, matching Initialize. Their results are
            // ignored, so the base is always released.
            if (mode == UiElementInitializeMode.Maximized)
            {
                CyclicSyncTorqueDigitalInputParameterViewModel.Release(source, mode);
                if (IsAnalogInputFunctionalitySupported)
                {
                    CyclicSyncTorqueAnalogInputParameterViewModel.Release(source, mode);
                }
            }

            return base.Release(source, mode);
        }
        #endregion public methods

        #region public props
        /// <summary>
        /// Gets the cyc sync torque panel - digital input parameter view model.
        /// </summary>
        public CyclicSyncTorqueDigitalInputParameterViewModel CyclicSyncTorqueDigitalInputParameterViewModel
        {
            get
            {
                // The child is created lazily on first access and then reused for the life of this
                // view model.
                return _digitalInputParameterViewModel ??
                       (_digitalInputParameterViewModel = new CyclicSyncTorqueDigitalInputParameterViewModel(
                           _axisProxy, _statusManager, _connectionManager));
            }
        }

        /// <summary>
        /// Gets the cyc sync torque panel - analog input parameter view model.
        /// </summary>
        public CyclicSyncTorqueAnalogInputParameterViewModel CyclicSyncTorqueAnalogInputParameterViewModel
        {
            get
            {
                // Created lazily like the digital child. It can be created and made active without
                // being initialized when analog support is false.
                return _analogInputParameterViewModel ??
                       (_analogInputParameterViewModel = new CyclicSyncTorqueAnalogInputParameterViewModel(
                           _axisProxy, _statusManager, _connectionManager, _analogInputConfigurationHandler));
            }
        }

        /// <summary>
        /// Gets the cyc sync torque panel - torque input parameter view model.
        /// </summary>
        public CyclicSyncTorqueInputParameterViewModel CyclicSyncTorqueInputParameterViewModel
        {
            get { return _cyclicSyncTorqueInputParameterViewModel; }
            // Raises a change notification so the view switches to whichever input child is now
            // active.
            private set
            {
                _cyclicSyncTorqueInputParameterViewModel = value;
                OnPropertyChanged("CyclicSyncTorqueInputParameterViewModel");
            }
        }

        /// <summary>
        /// Indicates whether the external analog input is supported.
        /// </summary>
        private bool IsAnalogInputFunctionalitySupported { get; set; }
        #endregion public props

        #region event handler
        /// <summary>
        /// Handles the analog input config item changed event.
        /// </summary>
        private void OnAnalogInputConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            // Reselects the active torque input whenever the analog input configuration changes.
            ActivateViewModel();
        }
        #endregion event handler

        #region helper methods
        /// <summary>
        /// Initiates the analog input functionality support.
        /// </summary>
        private void InitAnalogInputFunctionalitySupport()
        {
            // A null axis, a null InputsOutputs or a null item list all leave support set to
            // false.
            IEnumerable<AnalogInputProxy> analogInputItems = _axisProxy?.InputsOutputs?.AnalogInputItems;
            // The flag is reset on every call, so a new Initialize reflects the current analog
            // input items.
            IsAnalogInputFunctionalitySupported = false;
            if (analogInputItems != null)
            {
                foreach (AnalogInputProxy analogInputItem in analogInputItems)
                {
                    if (InitAnalogInputFunctionalitySupport(analogInputItem.FuncStateItems))
                    {
                        // Stops at the first analog input that offers the required function.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Initiates the analog input functionality.
        /// </summary>
        private bool InitAnalogInputFunctionalitySupport(IEnumerable<AnalogInputFunctionalityStateProxy> stateItems)
        {
            bool returnValue = false;

            // search...
            if (stateItems != null)
            {
                foreach (AnalogInputFunctionalityStateProxy stateItem in stateItems)
                {
                    // Sets the support flag and returns true on the first state item whose
                    // selection converts to SetValueCurrent. A null list, a failed conversion or
                    // no match returns false and leaves the flag unchanged.
                    AnalogInputEnumerationConverter.EPredefinedFunctionality generalFunctionality;
                    long selection = stateItem.SelectionValue;

                    // check...
                    if (AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(selection, out generalFunctionality)
                        && generalFunctionality == AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent)
                    {
                        IsAnalogInputFunctionalitySupported = true;
                        returnValue = true;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Activates the torque input view model.
        /// </summary>
        private void ActivateViewModel()
        {
            bool isTorqueControlledByAnalogInput;
            // The analog child is used only when the query succeeds and reports analog control. A
            // failed query falls back to digital.
            if (_analogInputConfigurationHandler.IsTorqueControlledByAnalogInput(out isTorqueControlledByAnalogInput) &&
                isTorqueControlledByAnalogInput)
            {
                CyclicSyncTorqueInputParameterViewModel = CyclicSyncTorqueAnalogInputParameterViewModel;
            }
            else
            {
                CyclicSyncTorqueInputParameterViewModel = CyclicSyncTorqueDigitalInputParameterViewModel;
            }

            // Refreshes the newly active child's model so it shows current data right after the
            // switch.
            CyclicSyncTorqueInputParameterViewModel.UpdateModel();
        }
        #endregion helper methods
    }
}
