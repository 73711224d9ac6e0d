/*
 * Base view model for the input parameter area of the cyclic synchronous torque panel: it owns the
 * read-only rated-torque field, the themed resource dictionary and the enabled state that views
 * bind to. The constructor stores the axis, status and connection proxies, subscribes to
 * communication and operation-mode changes, and loads the theme resources before setting up
 * controls. Initialize connects parameters only in maximized mode. Derived classes extend
 * ConnectViewModelParameters, AutoUpdate and DisconnectViewModelParameters and call this class for
 * the rated-torque part. Each status event recomputes IsEnabledControl through UpdateControls, and
 * subclasses raise TorqueValueChanged through OnTorqueValueChanged.
 */
using System;
using System.Reflection;
using System.Windows;

using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Themes;


namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Controls
{
    public class CyclicSyncTorqueInputParameterViewModel : UiElementViewModel
    {
        #region Private member
        private ViewConnectedParameterProxy _motorRatedTorqueConnection;
        private ParameterEditViewModel _motorRatedTorqueViewModel;
        private bool _isEnabledControl;
        #endregion

        #region Construction and Initialization
        /// <summary>
        /// The axis and status proxies must be non-null, since InitEvents subscribes to their
        /// events directly.
        /// </summary>
        public CyclicSyncTorqueInputParameterViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager, string uniqueId)
            : base(uniqueId)
        {
            AxisProxy = axisProxy;
            StatusManager = statusManager;
            ConnectionManager = connectionManager;

            InitEvents();
            InitResources();
            InitControls();
        }

        private void InitEvents()
        {
            AxisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            StatusManager.Cia402OperationModeChanged += OnOperationModeChanged;
        }

        private void InitResources()
        {
            // Builds a relative pack URI naming the executing assembly, so the dictionary comes
            // from this library's Themes/Generic.xaml; the label fallbacks read their text from
            // it.
            ResourceDictionary = new ResourceDictionary { Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute) };
        }

        private void InitControls()
        {
            InitMotorRatedTorqueControl();
        }

        /// <summary>
        /// Rated torque is display-only: no spinner, read-only, three decimals in mNm, starting at
        /// 0.0.
        /// </summary>
        private void InitMotorRatedTorqueControl()
        {
            MotorRatedTorqueViewModel.ShowLabel = false;
            MotorRatedTorqueViewModel.IsSpinnerVisible = false;
            MotorRatedTorqueViewModel.IsReadOnly = true;
            MotorRatedTorqueViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            MotorRatedTorqueViewModel.DecimalPlaces = 3;
            MotorRatedTorqueViewModel.Unit = "mNm";
            MotorRatedTorqueViewModel.DoubleValueMin = double.MinValue;
            MotorRatedTorqueViewModel.DoubleValueMax = double.MaxValue;
            MotorRatedTorqueViewModel.DoubleValue = 0.0;
        }
        #endregion

        #region Initialize, Release
        /// <summary>
        /// Parameters are connected before base initialization; a failed connection skips base
        /// initialization and returns false, while other modes go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var isSucceed = true;
            if (mode == UiElementInitializeMode.Maximized)
            {
                isSucceed = ConnectViewModelParameters();
            }
            if (isSucceed)
            {
                isSucceed = base.Initialize(source, mode);
            }
            return isSucceed;
        }

        /// <summary>
        /// Derived overrides combine their own connection results with this one.
        /// </summary>
        public virtual bool ConnectViewModelParameters()
        {
            return InitMotorRatedTorque();
        }

        private bool InitMotorRatedTorque()
        {
            var isInit = InitMotorRatedTorqueConnection();
            if (!isInit)
            {
                ReleaseMotorRatedTorqueConnection();
            }
            return isInit;
        }

        /// <summary>
        /// Connects the drive's rated torque object by index and subindex with cache reads and
        /// binds it to the edit model; unlike the sliders, no update handler is attached here.
        /// </summary>
        private bool InitMotorRatedTorqueConnection()
        {
            DcsCanOpenDrive dcsCanOpenDriv = AxisInfo.DcsCanOpenDrive;

            var isConnected = false;
            if (ConnectionManager != null)
            {
                isConnected = ConnectionManager.ConnectParameter(dcsCanOpenDriv.RatedTorque.Index, dcsCanOpenDriv.RatedTorque.SubIndex, out _motorRatedTorqueConnection);
            }
            if (isConnected)
            {
                _motorRatedTorqueConnection.ReadAccessMode = ReadAccessMode.Cache;
                MotorRatedTorqueViewModel.InitModel(_motorRatedTorqueConnection);

                // Raised so bindings switch MotorRatedTorqueLabel from the resource text to the
                // connection label.
                OnPropertyChanged("MotorRatedTorqueLabel");
            }
            return isConnected;
        }

        /// <summary>
        /// The digital subclass calls this last, after its own parameters have started or stopped.
        /// </summary>
        public virtual bool AutoUpdate(bool start)
        {
            var isActivated = AutoUpdateMotorRatedTorque(start);
            return isActivated;
        }

        private bool AutoUpdateMotorRatedTorque(bool start)
        {
            var isActivated = false;
            if (_motorRatedTorqueConnection != null)
            {
                if (start)
                {
                    MotorRatedTorqueViewModel.InitModelData();
                    isActivated = _motorRatedTorqueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                    // Read-only is set again after starting, whether or not the start succeeded.
                    MotorRatedTorqueViewModel.IsReadOnly = true;
                }
                else
                {
                    isActivated = _motorRatedTorqueConnection.StopAutoUpdate();
                }
            }

            return isActivated;
        }

        /// <summary>
        /// Skips everything when there is no connection manager, since the release step needs it to
        /// disconnect.
        /// </summary>
        public virtual void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseMotorRatedTorqueConnection();
            }
        }

        /// <summary>
        /// A refused model release leaves the connection assigned and connected.
        /// </summary>
        private void ReleaseMotorRatedTorqueConnection()
        {
            if (_motorRatedTorqueConnection != null)
            {
                var isReleased = MotorRatedTorqueViewModel.ReleaseModel(_motorRatedTorqueConnection);
                if (isReleased)
                {
                    ConnectionManager.DisconnectParameter(_motorRatedTorqueConnection);
                    _motorRatedTorqueConnection = null;
                }
            }
        }

        #endregion

        #region Public member
        public AxisProxy AxisProxy { get; set; }
        /// <summary>
        /// Null when AxisProxy is null; the connection methods read DcsCanOpenDrive from it, so
        /// they need an axis proxy with axis info.
        /// </summary>
        public IAxisInfo AxisInfo => AxisProxy?.AxisInfo;
        public ParameterViewConnectionManagerProxy ConnectionManager { get; set; }
        public AxisStatusManagerProxy StatusManager { get; set; }
        public ResourceDictionary ResourceDictionary { get; private set; }
        /// <summary>
        /// Null here; the digital subclass overrides both with lazily created sliders.
        /// </summary>
        public virtual ParameterSliderViewModel TargetTorqueViewModel => null;
        public virtual ParameterSliderViewModel TorqueOffsetViewModel => null;

        public ParameterEditViewModel MotorRatedTorqueViewModel
        {
            get { return _motorRatedTorqueViewModel ?? (_motorRatedTorqueViewModel = new ParameterEditViewModel()); }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsEnabledControl
        {
            get { return _isEnabledControl; }
            set
            {
                _isEnabledControl = value;
                OnPropertyChanged("IsEnabledControl");
            }
        }

        public string MotorRatedTorqueLabel
        {
            get
            {
                return _motorRatedTorqueConnection != null
                    ? _motorRatedTorqueConnection.Label
                    : ParameterMotorRatedTorque;
            }
        }
        #endregion

        #region Events
        public event EventHandler TorqueValueChanged;
        #endregion

        #region Events handling
        /// <summary>
        /// Unknown is passed for the value this event does not carry, so UpdateControls reads the
        /// current operation mode from the status manager.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControls(args.NewStatus, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Likewise, Unknown status makes UpdateControls read the current communication status from
        /// the axis proxy.
        /// </summary>
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControls(CommunicationStatus.Unknown, args.NewOperationMode);
        }

        /// <summary>
        /// Lets subclasses raise TorqueValueChanged; nothing is raised when there are no
        /// subscribers.
        /// </summary>
        protected void OnTorqueValueChanged()
        {
            TorqueValueChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Unknown in either argument means not supplied, and the live value is read from the axis
        /// proxy or status manager instead. For example, a mode change to cyclic sync torque while
        /// the axis reports Offline passes Unknown status, reads Offline, and disables the input.
        /// </summary>
        protected void UpdateControls(CommunicationStatus communicationStatus, Cia402OperationMode operationMode)
        {
            var tmpStatus = CommunicationStatus.Unknown != communicationStatus ? communicationStatus : AxisProxy.CommunicationStatus;
            var tmpOperationMode = Cia402OperationMode.Unknown != operationMode ? operationMode : StatusManager.Cia402OperationMode;

            // Input is enabled only in cyclic synchronous torque mode with communication that is
            // not unknown, offline or paused; any other status enables it.
            if (Cia402OperationMode.CyclicSyncTorqueMode == tmpOperationMode)
            {
                switch (tmpStatus)
                {
                    case CommunicationStatus.Unknown:
                    case CommunicationStatus.Offline:
                    case CommunicationStatus.Paused:
                        IsEnabledControl = false;
                        break;
                    default:
                        IsEnabledControl = true;
                        break;
                }
            }
            else
            {
                IsEnabledControl = false;
            }
        }

        public virtual void UpdateModel()
        {
        }
        #endregion

        #region Dictionary
        protected string ParameterTargetCurrent
        {
            get
            {
                string str = null;
                if (ResourceDictionary.Contains(ResourceKeys.ParameterTargetCurrent))
                {
                    str = (string)ResourceDictionary[ResourceKeys.ParameterTargetCurrent];
                }
                return str;
            }
        }

        /// <summary>
        /// Resource lookups return null when the key is missing; the label properties use these as
        /// fallbacks.
        /// </summary>
        protected string ParameterTargetTorque
        {
            get
            {
                string str = null;
                if (ResourceDictionary.Contains(ResourceKeys.ParameterTargetTorque))
                {
                    str = (string)ResourceDictionary[ResourceKeys.ParameterTargetTorque];
                }
                return str;
            }
        }

        private string ParameterMotorRatedTorque
        {
            get
            {
                string str = null;
                if (ResourceDictionary.Contains(ResourceKeys.ParameterMotorRatedTorque))
                {
                    str = (string)ResourceDictionary[ResourceKeys.ParameterMotorRatedTorque];
                }
                return str;
            }
        }
        #endregion
    }
}
