namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Controls
{
    using System.Collections.Generic;

    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
    using CommonNetLib.ManagedProxy.StatusManager;
    using CommonNetLib.ManagedProxy.StatusManager.Definitions;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Controls.AnalogInput;
    using CommonNetLib.DashboardFramework.Panels.BaseClasses;
    using CommonNetLib.DashboardFramework.Panels.Controls;
    using CommonNetLib.Controls.TextBoxCtrl;
    using CommonNetLib.ManagedProxy.Axis.Definitions;
    using CommonNetLib.Themes;

    /// <summary>
    /// Represents the view model for the analog input configuration parameters of the CyclicSyncVelocityMode panel.
    /// </summary>
    public class CyclicSyncVelocityAnalogInputParameterViewModel : CyclicSyncVelocityInputParameterViewModel
    {
        /// <summary>
        /// The analog input configuration handler.
        /// </summary>
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        /// <summary>
        /// The view model of the analog input.
        /// </summary>
        private ParameterEditViewModel _analogInputViewModel;

        /// <summary>
        /// The view model of the parameters analog input setpoint function.
        /// </summary>
        private AnalogInputSetpointFunctionViewModel _analogInputSetpointFunctionViewModel;

        /// <summary>
        /// The view model of the target velocity.
        /// </summary>
        private ParameterReadOnlyEditViewModel _targetVelocityViewModel;

        /// <summary>
        /// The view connected parameter proxies for analog input voltages.
        /// </summary>
        private List<ViewConnectedParameterProxy> _analogInputVoltageConnections;

        /// <summary>
        /// The view connected parameter proxy for the currently selected analog input.
        /// </summary>
        private ViewConnectedParameterProxy _analogInputConnection;

        /// <summary>
        /// The view connected parameter proxy for the target the velocity.
        /// </summary>
        private ViewConnectedParameterProxy _targetVelocityConnection;

        /// <summary>
        /// Initializes a new instance of the CyclicSyncVelocityAnalogInputParameterViewModel class.
        /// </summary>
        /// <param name="axisProxy">
        /// The axis proxy for this view model.
        /// </param>
        /// <param name="statusManager">
        /// A providing the status information.
        /// </param>
        /// <param name="connectionManager">
        /// A managing values of connected parameters.
        /// </param>
        /// <param name="analogInputConfigurationHandler">
        /// A handling the configuration of the analog input functionality.
        /// </param>
        public CyclicSyncVelocityAnalogInputParameterViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager,
            AnalogInputConfigurationHandler analogInputConfigurationHandler)
            : base(axisProxy, statusManager, connectionManager, "CyclicSyncVelocityAnalogInputParameterViewModel")
        {
            _analogInputConfigurationHandler = analogInputConfigurationHandler;

            InitControls();

            // Controls start in the unknown communication and mode state until real status
            // arrives.
            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);

            // Becomes visible once initialized in Maximized mode.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #region Initialization

        /// <summary>
        /// Initializes the controls of the view model.
        /// </summary>
        private void InitControls()
        {
            InitAnalogInputControl();
            InitTargetVelocityControl();
        }

        /// <summary>
        /// Initializes the analog input control.
        /// </summary>
        private void InitAnalogInputControl()
        {
            // Read-only integer display limited to -1000 to 1000 in volts; the value comes only
            // from the bound connection.
            AnalogInputViewModel.ShowLabel = false;
            AnalogInputViewModel.IsSpinnerVisible = false;
            AnalogInputViewModel.IsReadOnly = true;
            AnalogInputViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            AnalogInputViewModel.Unit = "V";
            AnalogInputViewModel.IntValueMin = -1000;
            AnalogInputViewModel.IntValueMax = 1000;
            AnalogInputViewModel.IntValue = 0;
        }

        /// <summary>
        /// Initializes the target velocity control.
        /// </summary>
        private void InitTargetVelocityControl()
        {
            TargetVelocityReadOnlyViewModel.ShowLabel = false;
            TargetVelocityReadOnlyViewModel.IsSpinnerVisible = false;
            TargetVelocityReadOnlyViewModel.IsReadOnly = true;
            TargetVelocityReadOnlyViewModel.IntValue = 0;
            // The target velocity display uses the unit "V" as set here.
            TargetVelocityReadOnlyViewModel.Unit = "V";
        }

        /// <summary>
        /// Connects all parameter used in this view model with the given connectionManager of the parent model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool ConnectViewModelParameters()
        {
            // Non-short-circuit & so every step runs even after an earlier one fails, connecting
            // as much as possible; the result is true only when all four succeed.
            return base.ConnectViewModelParameters() &
                   InitAnalogInputVoltageConnections() &
                   InitAnalogInputSetpointFunction() &
                   InitTargetVelocityConnection();
        }

        /// <summary>
        /// Initializes the analog input voltage connections.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool InitAnalogInputVoltageConnections()
        {
            bool success = false;

            long numberOfAiProps = 0;

            DcsDeviceDrive dcsDevice = this.AxisInfo.DcsDeviceDrive;
            if (this.GetNumberOfAnalogInputProperties(ref numberOfAiProps) &&
                numberOfAiProps > 0 &&
                this.ConnectionManager != null)
            {
                // Clearing first keeps a repeated connect from adding the same voltages twice.
                this.AnalogInputVoltageConnections.Clear();
                // Sub-indices run from 1 to the count read from the properties parameter, so a
                // count of 4 connects sub-indices 1, 2, 3 and 4 of that index. A byte index would
                // wrap past 255, so a count above 255 never ends the loop.
                for (byte index = 1; index <= numberOfAiProps; index++)
                {
                    ViewConnectedParameterProxy connection;
                    // A failed connection is skipped rather than aborting, so the list may hold
                    // fewer entries than the count and later entries shift down by one position.
                    if (this.ConnectionManager.ConnectParameter(dcsDevice.AnalogInputProperties.Index, index, out connection) && connection != null)
                    {
                        this.AnalogInputVoltageConnections.Add(connection);
                    }
                }

                // Success only reports that the count was read and positive, not that every
                // sub-index connected.
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Initializes the AnalogInputSetpointFunctionViewModel and connects it to the ui.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool InitAnalogInputSetpointFunction()
        {
            bool success;
            if (this.AnalogInputSetpointFunctionViewModel != null)
            {
                success = this.AnalogInputSetpointFunctionViewModel.Initialize(this, UiElementInitializeMode.Maximized);
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Initializes the target velocity connection.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool InitTargetVelocityConnection()
        {
            bool success = false;
            DcsCanOpenDrive dcsCanOpen = this.AxisInfo.DcsCanOpenDrive;
            if (this.ConnectionManager != null)
            {
                success = this.ConnectionManager.ConnectParameter(dcsCanOpen.TargetVelocity.Index, dcsCanOpen.TargetVelocity.SubIndex, out this._targetVelocityConnection);
            }

            if (success)
            {
                this._targetVelocityConnection.ReadAccessMode = ReadAccessMode.Cache;
                this.TargetVelocityReadOnlyViewModel.InitModel(this._targetVelocityConnection);
                this.OnPropertyChanged("TargetVelocityLabel");
            }

            return success;
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Initializes the analog input connection.
        /// </summary>
        private void InitAnalogInputConnection()
        {
            this.SelectedAnalogInput = GetSelectedAnalogInput();
            // Zero means no analog input is configured for velocity; the current binding is then
            // left untouched.
            if (this.SelectedAnalogInput != 0)
            {
                // The previous selection's model is released before binding a new one, so the view
                // never holds two connections. The proxy itself stays connected and is owned by
                // the voltage list.
                this.ReleaseAnalogInputConnection();
                if (AnalogInputVoltageConnections.Count > 0)
                {
                    // The selected input is a 1-based sub-index mapped to a 0-based list position,
                    // so input 2 reads entry 1. This assumes every earlier sub-index connected; a
                    // skipped one or a selection beyond the list count throws.
                    ViewConnectedParameterProxy connection = AnalogInputVoltageConnections[SelectedAnalogInput - 1];
                    this._analogInputConnection = connection;
                    // Cache mode makes reads come from the cached value instead of querying the
                    // device each time.
                    this._analogInputConnection.ReadAccessMode = ReadAccessMode.Cache;
                    this.AnalogInputViewModel.InitModel(this._analogInputConnection);
                    this.OnPropertyChanged("AnalogInputLabel");
                }
            }
        }

        /// <summary>
        /// Shows this view model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Show()
        {
            bool success = base.Show();
            if (success)
            {
                // The setpoint function view model is shown before auto update starts, and
                // UpdateModel runs last to bind the current analog input selection.
                success = this.AnalogInputSetpointFunctionViewModel.Show();
            }

            if (success)
            {
                success = this.AutoUpdate(true);
            }

            if (success)
            {
                this.UpdateModel();
            }

            return success;
        }

        /// <summary>
        /// Hides this view model.
        /// </summary>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Hide()
        {
            bool success = base.Hide();
            if (success)
            {
                success = this.AnalogInputSetpointFunctionViewModel.Hide();
            }

            if (success)
            {
                success = this.AutoUpdate(false);
            }

            return success;
        }

        /// <summary>
        /// Starts or stops the automatic update of the values of this view model.
        /// </summary>
        /// <param name="start">
        /// Determines whether the automatic update should be started or stopped.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool AutoUpdate(bool start)
        {
            // Order is analog input, target velocity, then base; a failure skips the remaining
            // steps.
            bool success = this.AutoUpdateAnalogInput(start);
            if (success)
            {
                success = this.AutoUpdateTargetVelocity(start);
            }

            if (success)
            {
                success = base.AutoUpdate(start);
            }

            return success;
        }

        /// <summary>
        /// Starts or stops the automatic update for the analog input.
        /// </summary>
        /// <param name="start">
        /// Determines whether the automatic update should be started or stopped.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool AutoUpdateAnalogInput(bool start)
        {
            bool success;
            if (this._analogInputConnection != null)
            {
                if (start)
                {
                    this.AnalogInputViewModel.InitModelData();
                    success = this._analogInputConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    success = this._analogInputConnection.StopAutoUpdate();
                }
            }
            else
            {
                // With no analog input bound, starting or stopping counts as success so the target
                // velocity update still runs.
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Starts or stops the automatic update for the target velocity.
        /// </summary>
        /// <param name="start">
        /// Determines whether the automatic update should be started or stopped.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool AutoUpdateTargetVelocity(bool start)
        {
            // Unlike the analog input, a missing target velocity connection makes this fail, which
            // also stops AutoUpdate before the base call.
            bool success = false;
            if (this._targetVelocityConnection != null)
            {
                if (start)
                {
                    this.TargetVelocityReadOnlyViewModel.InitModelData();
                    success = this._targetVelocityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    success = this._targetVelocityConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        /// <summary>
        /// Releases this view model completely or partially.
        /// </summary>
        /// <param name="source">
        /// The instance which initiated the release.
        /// </param>
        /// <param name="mode">
        /// The UI element initialize mode determines which parts of the view model will be released.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Parameters are disconnected only on a Maximized release; other modes only reach the
            // base release.
            if (mode == UiElementInitializeMode.Maximized)
            {
                this.DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Disconnects all connected parameter.
        /// </summary>
        public override void DisconnectViewModelParameters()
        {
            if (this.ConnectionManager != null)
            {
                // Releases run before the base disconnect so this class's connections go first.
                this.ReleaseAnalogInputVoltageConnections();
                this.ReleaseTargetVelocityConnection();
                this.ReleaseAnalogInputSetpointFunction();

                base.DisconnectViewModelParameters();
            }
        }

        /// <summary>
        /// Releases the analog input voltage connections.
        /// </summary>
        private void ReleaseAnalogInputVoltageConnections()
        {
            // The selected binding is released first because it points into the list that is about
            // to be disconnected and cleared.
            this.ReleaseAnalogInputConnection();
            foreach (ViewConnectedParameterProxy connection in this.AnalogInputVoltageConnections)
            {
                this.ConnectionManager.DisconnectParameter(connection);
            }

            this.AnalogInputVoltageConnections.Clear();
        }

        /// <summary>
        /// Release the analog input connection.
        /// </summary>
        private void ReleaseAnalogInputConnection()
        {
            if (_analogInputConnection != null)
            {
                this.AnalogInputViewModel.ReleaseModel(this._analogInputConnection);
                this._analogInputConnection = null;
            }
        }

        /// <summary>
        /// Releases the analog input setpoint function.
        /// </summary>
        private void ReleaseAnalogInputSetpointFunction()
        {
            this.AnalogInputSetpointFunctionViewModel.Release(this, UiElementInitializeMode.Maximized);
        }

        /// <summary>
        /// Releases the target velocity connection.
        /// </summary>
        private void ReleaseTargetVelocityConnection()
        {
            if (_targetVelocityConnection != null)
            {
                // The proxy is disconnected and the field cleared only if the view model released
                // it; otherwise the field keeps it for a later attempt.
                if (this.TargetVelocityReadOnlyViewModel.ReleaseModel(this._targetVelocityConnection))
                {
                    this.ConnectionManager.DisconnectParameter(this._targetVelocityConnection);
                    this._targetVelocityConnection = null;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the view model for analog input.
        /// </summary>
        public ParameterEditViewModel AnalogInputViewModel
        {
            get
            {
                return this._analogInputViewModel ?? (this._analogInputViewModel = new ParameterEditViewModel());
            }
        }

        /// <summary>
        /// Gets the parameters analog input setpoint function view model.
        /// </summary>
        public AnalogInputSetpointFunctionViewModel AnalogInputSetpointFunctionViewModel
        {
            get
            {
                // Lazy creation; CreateSetpointFunctionViewModel checks the field again, so it
                // always returns the existing instance when one exists.
                return this._analogInputSetpointFunctionViewModel ?? (this._analogInputSetpointFunctionViewModel = CreateSetpointFunctionViewModel());
            }
        }

        /// <summary>
        /// Gets the target the velocity view model.
        /// </summary>
        public ParameterReadOnlyEditViewModel TargetVelocityReadOnlyViewModel
        {
            get
            {
                return this._targetVelocityViewModel ?? (this._targetVelocityViewModel = new ParameterReadOnlyEditViewModel());
            }
        }

        /// <summary>
        /// Gets the view connected parameter proxies for analog input voltages.
        /// </summary>
        public List<ViewConnectedParameterProxy> AnalogInputVoltageConnections
        {
            get
            {
                return this._analogInputVoltageConnections ?? (this._analogInputVoltageConnections = new List<ViewConnectedParameterProxy>());
            }
        }

        /// <summary>
        /// Gets the analog input label.
        /// </summary>
        public string AnalogInputLabel
        {
            get
            {
                // The selected input's sub-index fills the resource format; with no connection a
                // null argument fills the placeholder.
                return string.Format(this.ParameterAnalogInput, this._analogInputConnection?.SubIndex);
            }
        }

        /// <summary>
        /// Gets the selected analog input.
        /// </summary>
        public byte SelectedAnalogInput { get; private set; }
        #endregion

        #region Private helper methods
        /// <summary>
        /// Updates the entire view model depending on the current state.
        /// </summary>
        public override void UpdateModel()
        {
            // A positive selection is required before rebinding. Auto update is stopped on the old
            // connection, the binding is switched, and it is restarted on the new one so polling
            // follows the current selection.
            if (this.GetSelectedAnalogInput() > 0)
            {
                // restart refreshing
                this.AutoUpdateAnalogInput(false);
                this.InitAnalogInputConnection();
                this.AutoUpdateAnalogInput(true);
            }
        }

        /// <summary>
        /// Creates the AnalogInputSetpointViewModel.
        /// </summary>
        /// <returns>
        /// Returns the created AnalogInputSetpointViewModel.
        /// </returns>
        private AnalogInputSetpointFunctionViewModel CreateSetpointFunctionViewModel()
        {
            AnalogInputSetpointFunctionViewModel viewModel;
            if (this._analogInputSetpointFunctionViewModel == null)
            {
                // The velocity functionality ties the setpoint function view model to velocity
                // setpoints; the second argument is passed as null.
                viewModel = new AnalogInputSetpointFunctionViewModel(this.AxisProxy, null, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality.Velocity);
                viewModel.InitParent(this, false);
            }
            else
            {
                viewModel = this._analogInputSetpointFunctionViewModel;
            }

            return viewModel;
        }

        /// <summary>
        /// Gets the number of analog input properties.
        /// </summary>
        /// <param name="number">
        /// Returns the number of analog input properties.
        /// </param>
        /// <returns>
        /// A value indicating whether the method exits on success or failure.
        /// </returns>
        private bool GetNumberOfAnalogInputProperties(ref long number)
        {
            bool success = false;
            DcsDeviceDrive dcsDeviceDrive = this.AxisInfo.DcsDeviceDrive;
            ViewConnectedParameterProxy connection;
            // The count parameter is connected here but never disconnected in this class.
            if (this.ConnectionManager != null && this.ConnectionManager.ConnectParameter(dcsDeviceDrive.AnalogInputProperties.Index, dcsDeviceDrive.AnalogInputProperties.SubIndex, out connection) && connection != null)
            {
                long tempNumber = 0;
                string errorText = string.Empty;
                // On a failed read, number keeps the caller's value and false is returned.
                if (connection.GetValue(ref tempNumber, ref errorText))
                {
                    number = tempNumber;
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Gets the selected analog input.
        /// </summary>
        /// <returns>
        /// Returns the selected analog input.
        /// </returns>
        private byte GetSelectedAnalogInput()
        {
            byte selectedAnalogInput = 0;
            ViewConnectedParameterProxy selectedAnalogInputParameter = null;

            // With no configuration handler the parameter stays null and the method returns 0.
            this._analogInputConfigurationHandler?.GetConfiguredVelocityByAnalogInput(ref selectedAnalogInputParameter);
            // An index of zero is treated as an unconfigured parameter, so the method returns 0
            // (no input).
            if (selectedAnalogInputParameter != null && selectedAnalogInputParameter.Index != 0)
            {
                selectedAnalogInput = selectedAnalogInputParameter.SubIndex;
            }

            return selectedAnalogInput;
        }

        /// <summary>
        /// Gets the value of the <see cref="ResourceKeys.ParameterAnalogInputXKey"/>
        /// </summary>
        private string ParameterAnalogInput
        {
            get
            {
                // Falls back to an empty format string when the resource key is absent.
                string key = string.Empty;
                if (this.ResourceDictionary.Contains(ResourceKeys.ParameterAnalogInputXKey))
                {
                    key = (string)this.ResourceDictionary[ResourceKeys.ParameterAnalogInputXKey];
                }

                return key;
            }
        }
        #endregion
    }
}
