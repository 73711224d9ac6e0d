/*
 * Drives a dashboard panel where the operator edits and sends an axis's target velocity while the
 * drive is in CiA 402 cyclic synchronous velocity mode. The constructor stores the proxies,
 * subscribes to communication-state and operation-mode changes, and loads the theme resources.
 * Those events feed UpdateControls, which sets IsEnabledControl. Initialize in Maximized mode
 * connects the target velocity parameter. After that, AutoUpdate, the Apply methods and
 * DisconnectViewModelParameters all work on that one shared connection. AxisInfo is not set by the
 * constructor and is dereferenced during connection, so it has to be assigned before
 * ConnectViewModelParameters runs.
 */
namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Controls
{
    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.Controls.MessageBoxCtrl;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.Themes;
    using CommonNetLib.Common;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Axis.Definitions;
    using CommonNetLib.ManagedProxy.Axis.Interfaces;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.StatusManager;
    using CommonNetLib.ManagedProxy.StatusManager.Definitions;
    using CommonNetLib.ManagedProxy.StatusManager.Events;
    using CommonNetLib.MvvmFramework.ViewModels;
    using System;
    using System.Globalization;
    using System.Windows;

    public class CyclicSyncVelocityInputParameterViewModel : UiElementViewModel
    {
        #region Constructors

        /// <summary>
        /// The proxies are stored before InitEvents because the subscriptions dereference AxisProxy
        /// and StatusManager; a null proxy would throw there.
        /// </summary>
        public CyclicSyncVelocityInputParameterViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager, string uniqueId)
            : base(uniqueId)
        {
            AxisProxy = axisProxy;
            StatusManager = statusManager;
            ConnectionManager = connectionManager;

            this.InitEvents();
            this.InitResources();
        }

        #endregion 

        #region Construction helpers

        /// <summary>
        /// In this class these handlers are the only callers of UpdateControls, so IsEnabledControl
        /// stays at its default false until one of the two events fires.
        /// </summary>
        private void InitEvents()
        {
            AxisProxy.CommunicationStateChanged += this.OnCommunicationStateChanged;
            StatusManager.Cia402OperationModeChanged += OnOperationModeChanged;
        }

        private void InitResources()
        {
            // The pack URI is built from the executing assembly's name, so Generic.xaml is loaded
            // from whichever assembly contains this class; the label getters under Used Resources
            // read from it.
            ResourceDictionary = new ResourceDictionary() { Source = new Uri("/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        #endregion

        #region Public Properties

        public AxisProxy AxisProxy { get; set; }

        public IAxisInfo AxisInfo { get; set; }

        public ParameterViewConnectionManagerProxy ConnectionManager { get; set; }
        
        public AxisStatusManagerProxy  StatusManager { get; set; }

        public ResourceDictionary ResourceDictionary { get; private set; }

        public ParameterEditViewModel TargetVelocityViewModel
        {
            get
            {
                // Created lazily on first access and then reused, so bindings, the connection code
                // and the Apply path all share the same instance.
                return _targetVelocityViewModel ?? (_targetVelocityViewModel = new ParameterEditViewModel());
            }
        }

        public string TargetVelocityLabel
        {
            get
            {
                // The resource string is only a fallback until a connection exists;
                // InitTargetVelocityConnection raises PropertyChanged for this property once the
                // connection's own label is available.
                string label = this.ParameterTargetVelocity;

                if (_targetVelocityConnection != null)
                {
                    label = _targetVelocityConnection.Label;
                }

                return label;
            }
        }
		
		public bool IsEnabledControl
        {
            get
            {
                return _isEnabledControl;
            }
            set
            {
                _isEnabledControl = value;
                OnPropertyChanged("IsEnabledControl");
            }
        }
		
		public bool IsTargetVelocityEnabled
        {
            get
            {
                return _isTargetVelocityEnabled;
            }
            set
            {
                _isTargetVelocityEnabled = value;
                OnPropertyChanged("IsTargetVelocityEnabled");
            }
        }

        #endregion

        #region Control Activation

        /// <summary>
        /// Unknown means the caller did not report that value. Each handler passes what its event
        /// carried plus Unknown for the other, which is then read from the proxy. Example: the mode
        /// changes to CyclicSyncVelocityMode while AxisProxy.CommunicationStatus is Offline, so the
        /// control stays disabled.
        /// </summary>
        protected void UpdateControls(CommunicationStatus communicationStatus, Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus)
            {
                communicationStatus = AxisProxy.CommunicationStatus;
            }

            if (Cia402OperationMode.Unknown == operationMode)
            {
                operationMode = StatusManager.Cia402OperationMode;
            }

            // Input is allowed only in cyclic synchronous velocity mode while communication is
            // past Offline. Every other mode, and the Unknown, Disconnected and Offline
            // states, disable it.
            if (Cia402OperationMode.CyclicSyncVelocityMode == operationMode)
            {
                switch (communicationStatus)
                {
                    case CommunicationStatus.Unknown:
                    case CommunicationStatus.Disconnected:
                    case CommunicationStatus.Offline:
                        this.IsEnabledControl = false;
                        break;

                    default:
                        this.IsEnabledControl = true;
                        break;
                }
            }
            else
            {
                this.IsEnabledControl = false;
            }
        }

        #endregion

        #region Overridden functions - UiElementViewModel overrides

        /// <summary>
        /// Parameters are connected only for the Maximized mode. A false result skips
        /// base.Initialize and is returned. ConnectViewModelParameters in this class always returns
        /// true, so here a failure can come only from an override or from the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                // Connect view model parameters
                success = this.ConnectViewModelParameters();
            }

            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The connection result goes into IsTargetVelocityEnabled rather than the return value, so
        /// a parameter that cannot be connected disables the field without failing initialization.
        /// </summary>
        public virtual bool ConnectViewModelParameters()
        {
            this.IsTargetVelocityEnabled = this.InitTargetVelocity();
            return true;
        }

        private bool InitTargetVelocity()
        {
            // On failure, whatever ConnectParameter left in _targetVelocityConnection is handed to
            // ReleaseTargetVelocityConnection.
            bool success = this.InitTargetVelocityConnection();
            if (!success)
            {
                this.ReleaseTargetVelocityConnection();
            }
            return success;
        }

        private bool InitTargetVelocityConnection()
        {
            // Index and subindex come from the TargetVelocity entry of the axis's CANopen drive
            // dictionary.
            DcsCanOpenDrive dictionary = this.AxisInfo.DcsCanOpenDrive;

            bool isConnected = false;

            // With no connection manager, isConnected stays false and nothing else is set up.
            if (ConnectionManager != null)
            {
                isConnected = ConnectionManager.ConnectParameter(dictionary.TargetVelocity.Index, dictionary.TargetVelocity.SubIndex, out _targetVelocityConnection);
            }

            if (isConnected)
            {
                string formattedValue = string.Empty;
                string unit = string.Empty;
                
                // A failed initial read seeds the edit field with "0.0" instead of leaving it
                // empty.
                if (!_targetVelocityConnection.GetValue(ref formattedValue, ref unit, ValueFormat.Dec))
                {
                    formattedValue = "0.0";
                }
                                        
                // The initial read above happens before the access mode is switched to Cache.
                _targetVelocityConnection.ReadAccessMode = ManagedProxy.ParameterViewConnectionManager.Definitions.ReadAccessMode.Cache;
                this.TargetVelocityViewModel.DoubleValue = Convert.ToDouble(formattedValue);
                this.TargetVelocityViewModel.InitModel(_targetVelocityConnection);
                // This subscription is what turns edits in the field into VelocityValueChanged
                // notifications.
                this.TargetVelocityViewModel.ModelDataUpdated += OnTargetVelocityModelUpdated;
                this.OnPropertyChanged("TargetVelocityLabel");
            }
            return isConnected;
        }

        public virtual bool AutoUpdate(bool start)
        {
            return this.AutoUpdateTargetVelocity(start);
        }

        /// <summary>
        /// Returns false when nothing is connected, so calling AutoUpdate before connecting, or
        /// after a release, reports failure. On start, the edit model's data is reinitialised
        /// before auto-update begins.
        /// </summary>
        private bool AutoUpdateTargetVelocity(bool start)
        {
            bool autoUpdateEnabled = false;

            if (_targetVelocityConnection != null)
            {
                if (start)
                {
                    this.TargetVelocityViewModel.InitModelData();
                    autoUpdateEnabled = _targetVelocityConnection.StartAutoUpdate(ManagedProxy.ParameterViewConnectionManager.Definitions.ViewConnectedParameterPriority.Low);
                }
                else
                {
                    autoUpdateEnabled = _targetVelocityConnection.StopAutoUpdate();
                }
            }

            return autoUpdateEnabled;
        }

        public virtual void DisconnectViewModelParameters()
        {
            this.ReleaseTargetVelocityConnection();
        }

        private void ReleaseTargetVelocityConnection()
        {
            // The parameter is disconnected and the field cleared only when the edit view model
            // agrees to release it. If ReleaseModel returns false, the connection stays set and
            // Apply and AutoUpdate keep using it.
            if (_targetVelocityConnection != null && this.TargetVelocityViewModel.ReleaseModel(_targetVelocityConnection))
            {
                ConnectionManager.DisconnectParameter(_targetVelocityConnection);
                _targetVelocityConnection = null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised through OnVelocityValueChanged each time the edit view model reports
        /// ModelDataUpdated.
        /// </summary>
        public event EventHandler VelocityValueChanged;
        #endregion

        #region Private Methods

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            this.UpdateControls(args.NewStatus, Cia402OperationMode.Unknown);
        }

        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            this.UpdateControls(CommunicationStatus.Unknown, args.NewOperationMode);
        }

        private void OnTargetVelocityModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
           this.OnVelocityValueChanged();
        }

        protected void OnVelocityValueChanged()
        {
            // With no subscribers the notification is dropped.
            if (null != VelocityValueChanged)
            {
                VelocityValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty virtual hook; this class does nothing on a model update.
        /// </summary>
        public virtual void UpdateModel()
        {

        }

        /// <summary>
        /// Sends whatever value is currently in the edit field, read as described in
        /// GetViewModelTargetVelocityValue.
        /// </summary>
        public virtual void ApplyTargetVelocity()
        {
            this.ApplyTargetVelocityValue();
        }

        private void ApplyTargetVelocityValue()
        {
            string value = this.GetViewModelTargetVelocityValue();
            this.SetTargetVelocityValue(value);
        }

        public virtual void ApplyZeroVelocity()
        {
            this.ApplyZeroTargetVelocityValue();
        }

        /// <summary>
        /// Writes "0" to the drive regardless of the edited value, and leaves the edit field
        /// showing what the operator typed.
        /// </summary>
        private void ApplyZeroTargetVelocityValue()
        {
            this.SetTargetVelocityValue("0");
        }

        /// <summary>
        /// Example: with Format DF_DOUBLE and DoubleValue 12.5 the result is "12.5"; with any other
        /// format and IntValue 300 it is "300".
        /// </summary>
        private string GetViewModelTargetVelocityValue()
        {
            string value = "0";
            if (this.TargetVelocityViewModel != null)
            {
                // The edited value is read from the property that matches the control's format,
                // which the connected parameter sets, and it is formatted with the invariant culture
                // so the decimal separator does not follow the operator's locale.
                value = (this.TargetVelocityViewModel.Format == CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE ? this.TargetVelocityViewModel.DoubleValue : this.TargetVelocityViewModel.IntValue).ToString(CultureInfo.InvariantCulture);
            }

            return value;
        }

        private void SetTargetVelocityValue(string value)
        {
            // Without a connection the write is skipped silently. A write the connection rejects
            // shows an error box using the resource label.
            if (_targetVelocityConnection != null)
            {
                if (!_targetVelocityConnection.SetValue(value))
                {
                    DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedSetTargetVelocity, "", "", "", "");
                }
            }
        }

        #endregion

        #region Used Resources

        protected string ParameterTargetVelocity
        {
            get
            {
                string label = null;

                // Returns null when the key is missing, so TargetVelocityLabel can be null before
                // a connection exists.
                if (this.ResourceDictionary.Contains(ResourceKeys.ParameterTargetVelocity))
                {
                    label = (string)this.ResourceDictionary[ResourceKeys.ParameterTargetVelocity];
                }

                return label;
            }
        }

        private string LabelFailedSetTargetVelocity
        {
            get
            {
                string label = null;

                // The missing-key case yields null, which is then passed as the message box text.
                if (this.ResourceDictionary != null && this.ResourceDictionary.Contains(ResourceKeys.LabelFailedSetTargetVelocityKey))
                {
                    label = (string)this.ResourceDictionary[ResourceKeys.LabelFailedSetTargetVelocityKey];
                }

                return label;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The single connection used by connect, auto-update, apply and release; null means not
        /// connected.
        /// </summary>
        private ViewConnectedParameterProxy _targetVelocityConnection;
        private ParameterEditViewModel _targetVelocityViewModel;
        private bool _isEnabledControl;
        private bool _isTargetVelocityEnabled;
        #endregion
    }
}
