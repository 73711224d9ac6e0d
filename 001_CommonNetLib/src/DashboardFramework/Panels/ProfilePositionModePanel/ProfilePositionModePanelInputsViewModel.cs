/*
 * Backs the input panel for profile position mode, where six drive parameters (target position,
 * profile type, profile velocity, acceleration, deceleration and quick-stop deceleration) are each
 * shown through a child edit or combo view model tied to a view-connected parameter proxy. The
 * constructor wires communication and operation-mode events, loads the theme resources and sets
 * control defaults. Initialize in Maximized mode then connects each parameter by its CANopen index
 * and subindex, Show starts low-priority auto-updates, Hide stops them and Release in Maximized
 * mode releases and disconnects them. The connect, start and stop sequences are chained, so the
 * first failure skips the remaining parameters. Whether the inputs are editable is recomputed from
 * the communication status and CiA 402 operation mode whenever either one changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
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
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    /// <summary>
    /// Overrides the base lifecycle methods Initialize, Show, Hide and Release; the string passed
    /// to the base constructor names this UI element.
    /// </summary>
    public sealed class ProfilePositionModePanelInputsViewModel : UiElementViewModel
    {
        #region Fields
        
        /// <summary>
        /// Source of the axis info used to address parameters and of the communication status; its
        /// CommunicationStateChanged event is subscribed in the constructor.
        /// </summary>
        private readonly AxisProxy                  _axisProxy;
        /// <summary>
        /// Supplies the current CiA 402 operation mode for UpdateControls and raises an event when
        /// the mode changes.
        /// </summary>
        private readonly AxisStatusManagerProxy     _statusManager;
        /// <summary>
        /// Creates and removes parameter connections. Connect and release steps check it for null,
        /// so with no manager every connection fails and Initialize in Maximized mode returns
        /// false.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        
        /// <summary>
        /// Child view models are created lazily by their public properties below, and the rest of
        /// the class reaches them only through those properties.
        /// </summary>
        private ParameterEditViewModel      _targetPositionViewModel;
        private ParameterComboViewModel     _profileTypeViewModel;
        private ParameterEditViewModel      _profileVelocityViewModel;
        private ParameterEditViewModel      _profileAccelerationViewModel;
        private ParameterEditViewModel      _profileDecelerationViewModel;
        private ParameterEditViewModel      _quickStopDecelerationViewModel;
        
        private ResourceDictionary          _resourceDictionary;
        
        /// <summary>
        /// Each connection stays null until its Init*Connection call succeeds and is set back to
        /// null once released; label properties and AutoUpdate methods treat null as not connected.
        /// </summary>
        private ViewConnectedParameterProxy _targetPositionConnection;
        private ViewConnectedParameterProxy _profileTypeConnection;
        private ViewConnectedParameterProxy _profileVelocityConnection;
        private ViewConnectedParameterProxy _profileAccelerationConnection;
        private ViewConnectedParameterProxy _profileDecelerationConnection;
        private ViewConnectedParameterProxy _quickStopDecelerationConnection;
        
        /// <summary>
        /// Created on first access by the command properties and then reused.
        /// </summary>
        private ICommand            _absoluteTargetClickedCommand;
        private ICommand            _relativeTargetClickedCommand;
        private ICommand            _changeSetImmediatelyCheckedCommand;

        private ObservableCollection<bool>  _targetModeList = new ObservableCollection<bool> { true, false };    // true -> relative, false -> absolute

        private bool                _isEnabledControl;
        /// <summary>
        /// Relative target mode is the default, and changing the set immediately starts checked.
        /// </summary>
        private bool                _isRelativeTarget   = true;
        private bool                _isCheckedChangeSetImmediately = true;
        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Order matters. Events are hooked first, and resources must be loaded before anything
        /// reads a label property, because the fallback labels read _resourceDictionary.
        /// UpdateControls needs both proxies, so a null axis proxy or status manager throws here.
        /// Passing Unknown for both arguments makes the first update read the current values from
        /// the proxies.
        /// </summary>
        public ProfilePositionModePanelInputsViewModel(AxisProxy axisProxy,
                                                       AxisStatusManagerProxy statusManager,
                                         ParameterViewConnectionManagerProxy connectionManager) : base("ProfilePositionModePanelInputs")
        {
            _axisProxy          = axisProxy;
            _statusManager      = statusManager;
            _connectionManager  = connectionManager;
            InitEvents();
            InitResources();
            InitControls();
            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        /// <summary>
        /// The null-conditional only guards the proxy; the Init*Connection methods dereference this
        /// result directly, so the axis info must exist by the time Initialize runs in Maximized
        /// mode.
        /// </summary>
        private IAxisInfo AxisInfo { get { return _axisProxy?.AxisInfo; } }

        private void InitEvents()
        {
            _axisProxy.CommunicationStateChanged     += OnCommunicationStateChanged;
            _statusManager.Cia402OperationModeChanged += OnOperationModeChanged;
        }

        private void InitControls()
        {
            InitTargetPositionControl();
            InitProfileTypeControl();
            InitProfileVelocityControl();
            InitProfileAccelerationControl();
            InitProfileDecelerationControl();
            InitQuickStopDecelerationControl();
        }

        /// <summary>
        /// The URI is built from the executing assembly's name, so an assembly named Foo gives
        /// /Foo;component/Themes/Generic.xaml and the labels come from the dictionary compiled into
        /// the assembly that holds this class.
        /// </summary>
        private void InitResources()
        {
            // load resource file
            _resourceDictionary = new ResourceDictionary { Source = new Uri($"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        /// <summary>
        /// Each Init*Control method sets the defaults shown before any parameter is connected: no
        /// built-in label, a unit string, the full Int64 range and an initial value of zero. Labels
        /// are exposed separately through the Parameter*Label properties.
        /// </summary>
        private void InitTargetPositionControl()
        {
            TargetPositionViewModel.ShowLabel     = false;
            TargetPositionViewModel.Unit          = "inc";
            TargetPositionViewModel.IntValueMin   = Int64.MinValue;   // minimum value of int type
            TargetPositionViewModel.IntValueMax   = Int64.MaxValue;   // maximum value of int type
            TargetPositionViewModel.IntValue      = 0;                // Initial value
        }

        /// <summary>
        /// The combo shows the text Undefined until a connection is made and its data is loaded.
        /// </summary>
        private void InitProfileTypeControl()
        {
            ProfileTypeViewModel.ShowLabel        = false;
            ProfileTypeViewModel.StringValue      = "Undefined";
        }

        /// <summary>
        /// Velocity is shown in rpm; acceleration and both decelerations below share rpm/s.
        /// </summary>
        private void InitProfileVelocityControl()
        {
            ProfileVelocityViewModel.ShowLabel    = false;
            ProfileVelocityViewModel.Unit         = "rpm";
            ProfileVelocityViewModel.IntValueMin  = Int64.MinValue;   // minimum value of int type
            ProfileVelocityViewModel.IntValueMax  = Int64.MaxValue;   // maximum value of int type
            ProfileVelocityViewModel.IntValue     = 0;                // Initial value
        }

        private void InitProfileAccelerationControl()
        {
            ProfileAccelerationViewModel.ShowLabel    = false;
            ProfileAccelerationViewModel.Unit         = "rpm/s";
            ProfileAccelerationViewModel.IntValueMin  = Int64.MinValue;   // minimum value of int type
            ProfileAccelerationViewModel.IntValueMax  = Int64.MaxValue;   // maximum value of int type
            ProfileAccelerationViewModel.IntValue     = 0;                // Initial value
        }

        private void InitProfileDecelerationControl()
        {
            ProfileDecelerationViewModel.ShowLabel    = false;
            ProfileDecelerationViewModel.Unit         = "rpm/s";
            ProfileDecelerationViewModel.IntValueMin  = Int64.MinValue;   // minimum value of int type
            ProfileDecelerationViewModel.IntValueMax  = Int64.MaxValue;   // maximum value of int type
            ProfileDecelerationViewModel.IntValue     = 0;                // Initial value
        }

        private void InitQuickStopDecelerationControl()
        {
            QuickStopDecelerationViewModel.ShowLabel    = false;
            QuickStopDecelerationViewModel.Unit         = "rpm/s";
            QuickStopDecelerationViewModel.IntValueMin  = Int64.MinValue;   // minimum value of int type
            QuickStopDecelerationViewModel.IntValueMax  = Int64.MaxValue;   // maximum value of int type
            QuickStopDecelerationViewModel.IntValue     = 0;                // Initial value
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each label takes the connection's own label once connected and otherwise falls back to
        /// the theme resource string, which is null when the key is absent. For example, before
        /// Initialize the target position label comes from the resource entry; after a successful
        /// connection it comes from the proxy.
        /// </summary>
        public string   ParameterTargetPositionLabel    { get { return _targetPositionConnection != null ? _targetPositionConnection.Label : ParameterTargetPosition; } }
        public string   ParameterProfileTypeLabel       { get { return _profileTypeConnection != null ? _profileTypeConnection.Label: ParameterProfileType; } }
        public string   ParameterProfileVelocityLabel   { get { return _profileVelocityConnection != null ? _profileVelocityConnection.Label : ParameterProfileVelocity; } }
        public string   ParameterProfileAccelerationLabel { get { return _profileAccelerationConnection != null ? _profileAccelerationConnection.Label : ParameterProfileAcceleration; } }
        public string   ParameterProfileDecelerationLabel { get { return _profileDecelerationConnection != null ? _profileDecelerationConnection.Label : ParameterProfileDeceleration; } }
        public string   ParameterQuickStopDecelerationLabel { get { return _quickStopDecelerationConnection != null ? _quickStopDecelerationConnection.Label : ParameterQuickStopDeceleration; } }

        /// <summary>
        /// The setter is private, so the value changes only through the absolute and relative
        /// target commands.
        /// </summary>
        public bool IsRelativeTarget
        {
            get { return _isRelativeTarget; }
            private set { _isRelativeTarget = value; }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs. It is set from the
        /// ChangeSetImmediately command handler as well as by bindings.
        /// </summary>
        public bool IsCheckedChangeSetImmediately
        {
            get { return _isCheckedChangeSetImmediately; }
            set
            {
                if (_isCheckedChangeSetImmediately != value)
                {
                    _isCheckedChangeSetImmediately = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even an unchanged value, so each UpdateControls
        /// call notifies bindings.
        /// </summary>
        public bool IsEnabledControl
        {
            get { return _isEnabledControl; }
            set
            {
                _isEnabledControl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting a new collection replaces the whole list and notifies bindings; items inside
        /// keep the relative/absolute encoding.
        /// </summary>
        public ObservableCollection<bool> TargetModeList
        {
            get { return _targetModeList; }
            set
            {
                _targetModeList = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Lazy creation means the Init*Control calls in the constructor create these instances.
        /// Every edit model uses the integer data format, and profile type alone uses a combo
        /// model.
        /// </summary>
        public ParameterEditViewModel TargetPositionViewModel { get { return _targetPositionViewModel ?? (_targetPositionViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterComboViewModel ProfileTypeViewModel { get { return _profileTypeViewModel ?? (_profileTypeViewModel = new ParameterComboViewModel()); } }
        public ParameterEditViewModel ProfileVelocityViewModel { get { return _profileVelocityViewModel ?? (_profileVelocityViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel ProfileAccelerationViewModel { get { return _profileAccelerationViewModel ?? (_profileAccelerationViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel ProfileDecelerationViewModel { get { return _profileDecelerationViewModel ?? (_profileDecelerationViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel QuickStopDecelerationViewModel { get { return _quickStopDecelerationViewModel ?? (_quickStopDecelerationViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT)); } }

        #endregion

        #region Commands

        /// <summary>
        /// Can-execute delegates return true, so CanExecute never disables these commands. The
        /// check-box command receives the routed event arguments so the handler can read the
        /// sender's state.
        /// </summary>
        public ICommand AbsoluteTargetClickedCommand => _absoluteTargetClickedCommand ?? (_absoluteTargetClickedCommand = new DelegateCommand(OnAbsoluteTargetClicked, () => true));
        public ICommand RelativeTargetClickedCommand => _relativeTargetClickedCommand ?? (_relativeTargetClickedCommand = new DelegateCommand(OnRelativeTargetClicked, () => true));
        public ICommand ChangeSetImmediatelyCheckedCommand => _changeSetImmediatelyCheckedCommand ?? (_changeSetImmediatelyCheckedCommand = new DelegateCommand<RoutedEventArgs>(OnChangeSetImmediatelyCheckedCommand, e => true));
        #endregion

        #region Initialization & Release Methods

        /// <summary>
        /// In Maximized mode the parameters are connected before base initialization, and the base
        /// is skipped if a connection fails. Other modes go straight to the base. Connections made
        /// before a failure stay in place until Release.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool isSuccess = true;
            if (UiElementInitializeMode.Maximized == mode)
                isSuccess = ConnectViewModelParameters();

            if (isSuccess)
                isSuccess = base.Initialize(source, mode);
            return isSuccess;
        }

        /// <summary>
        /// Short-circuit chain. For example, if profile velocity fails, acceleration and both
        /// decelerations are never attempted and their connections stay null, so Show later returns
        /// false at the first null connection.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            var isSuccess = InitTargetPositionConnection();
            if (isSuccess)
                isSuccess = InitProfileTypeConnection();
            if (isSuccess)
                isSuccess = InitProfileVelocityConnection();
            if (isSuccess)
                isSuccess = InitProfileAccelerationConnection();
            if (isSuccess)
                isSuccess = InitProfileDecelerationConnection();
            if (isSuccess)
                isSuccess = InitQuickStopDecelerationConnection();
            
            return isSuccess;
        }

        /// <summary>
        /// Every Init*Connection method follows this pattern: look up the object's index and
        /// subindex in AxisInfo.DcsCanOpenDrive and ask the manager for a connection. On success
        /// the method switches reads to the cache and hands the connection to the child view model.
        /// With no manager the result is false.
        /// </summary>
        private bool InitTargetPositionConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.TargetPosition.Index, dcsObject.TargetPosition.SubIndex, out _targetPositionConnection);
            if (isOk)
            {
                // The cache read mode is set before the view model receives the connection.
                _targetPositionConnection.ReadAccessMode = ReadAccessMode.Cache;
                TargetPositionViewModel.InitModel(_targetPositionConnection);
                
            }
            return isOk;
        }

        private bool InitProfileTypeConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.ProfileType.Index, dcsObject.ProfileType.SubIndex, out _profileTypeConnection);
            if (isOk)
            {
                _profileTypeConnection.ReadAccessMode = ReadAccessMode.Cache;
                ProfileTypeViewModel.InitModel(_profileTypeConnection);
            }
            return isOk;
        }

        private bool InitProfileVelocityConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.ProfileVelocity.Index, dcsObject.ProfileVelocity.SubIndex, out _profileVelocityConnection);
            if (isOk)
            {
                _profileVelocityConnection.ReadAccessMode = ReadAccessMode.Cache;
                ProfileVelocityViewModel.InitModel(_profileVelocityConnection);
            }
            return isOk;
        }

        private bool InitProfileAccelerationConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.ProfileAcceleration.Index, dcsObject.ProfileAcceleration.SubIndex, out _profileAccelerationConnection);
            if (isOk)
            {
                _profileAccelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
                ProfileAccelerationViewModel.InitModel(_profileAccelerationConnection);
            }
            return isOk;
        }

        private bool InitProfileDecelerationConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.ProfileDeceleration.Index, dcsObject.ProfileDeceleration.SubIndex, out _profileDecelerationConnection);
            if (isOk)
            {
                _profileDecelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
                ProfileDecelerationViewModel.InitModel(_profileDecelerationConnection);
            }
            return isOk;
        }

        private bool InitQuickStopDecelerationConnection()
        {
            var dcsObject = AxisInfo.DcsCanOpenDrive;
            var isOk = false;

            if (_connectionManager != null)
                isOk = _connectionManager.ConnectParameter(dcsObject.QuickStopDeceleration.Index, dcsObject.QuickStopDeceleration.SubIndex, out _quickStopDecelerationConnection);
            if (isOk)
            {
                _quickStopDecelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
                QuickStopDecelerationViewModel.InitModel(_quickStopDecelerationConnection);
            }
            return true;
        }

        /// <summary>
        /// Base Show runs first, and the control state is refreshed from the proxies whatever its
        /// result. Auto-updates then start in a chain. If a connection is null, for example because
        /// Initialize ran in a non-Maximized mode, its AutoUpdate returns false, later parameters
        /// are skipped and Show returns false.
        /// </summary>
        public override bool Show()
        {
            bool isSuccess = base.Show();
            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);

            if (isSuccess)
                isSuccess = AutoUpdateTargetPosition(true);
            if (isSuccess)
                isSuccess = AutoUpdateProfileType(true);
            if (isSuccess)
                isSuccess = AutoUpdateProfileVelocity(true);
            if (isSuccess)
                isSuccess = AutoUpdateProfileAcceleration(true);
            if (isSuccess)
                isSuccess = AutoUpdateProfileDeceleration(true);
            if (isSuccess)
                isSuccess = AutoUpdateQuickStopDeceleration(true);

            return isSuccess;
        }

        /// <summary>
        /// Stops auto-updates in the same order after the base Hide. The first failure, including a
        /// null connection, leaves every later parameter's auto-update running.
        /// </summary>
        public override bool Hide()
        {
            var isSuccess = base.Hide();
            if (isSuccess)
                isSuccess = AutoUpdateTargetPosition(false);
            if (isSuccess)
                isSuccess = AutoUpdateProfileType(false);
            if (isSuccess)
                isSuccess = AutoUpdateProfileVelocity(false);
            if (isSuccess)
                isSuccess = AutoUpdateProfileAcceleration(false);
            if (isSuccess)
                isSuccess = AutoUpdateProfileDeceleration(false);
            if (isSuccess)
                isSuccess = AutoUpdateQuickStopDeceleration(false);

            return isSuccess;
        }

        /// <summary>
        /// All six AutoUpdate methods share this logic. They return false when not connected. When
        /// starting, InitModelData reloads the view model's data before updates begin at low
        /// priority, and this happens on each Show. When stopping, the connection's own result is
        /// returned.
        /// </summary>
        private bool AutoUpdateTargetPosition(bool start)
        {
            var isSuccess = false;
            if (_targetPositionConnection != null)
            {
                if (start)
                {
                    TargetPositionViewModel.InitModelData();
                    isSuccess = _targetPositionConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _targetPositionConnection.StopAutoUpdate();
            }
            return isSuccess;
        }

        private bool AutoUpdateProfileType(bool start)
        {
            var isSuccess = false;
            if (_profileTypeConnection != null)
            {
                if (start)
                {
                    ProfileTypeViewModel.InitModelData();
                    isSuccess = _profileTypeConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _profileTypeConnection.StopAutoUpdate();
            }
            return isSuccess;
        }

        private bool AutoUpdateProfileVelocity(bool start)
        {
            var isSuccess = false;
            if (_profileVelocityConnection != null)
            {
                if (start)
                {
                    ProfileVelocityViewModel.InitModelData();
                    isSuccess = _profileVelocityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _profileVelocityConnection.StopAutoUpdate();
            }
            return isSuccess;
        }

        private bool AutoUpdateProfileAcceleration(bool start)
        {
            var isSuccess = false;
            if (_profileAccelerationConnection != null)
            {
                if (start)
                {
                    ProfileAccelerationViewModel.InitModelData();
                    isSuccess = _profileAccelerationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _profileAccelerationConnection.StopAutoUpdate();
            }
            return isSuccess;
        }

        private bool AutoUpdateProfileDeceleration(bool start)
        {
            var isSuccess = false;
            if (_profileDecelerationConnection != null)
            {
                if (start)
                {
                    ProfileDecelerationViewModel.InitModelData();
                    isSuccess = _profileDecelerationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _profileDecelerationConnection.StopAutoUpdate();
            }
            return isSuccess;
        }

        private bool AutoUpdateQuickStopDeceleration(bool start)
        {
            var isSuccess = false;
            if (_quickStopDecelerationConnection != null)
            {
                if (start)
                {
                    QuickStopDecelerationViewModel.InitModelData();
                    isSuccess = _quickStopDecelerationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                    isSuccess = _quickStopDecelerationConnection.StopAutoUpdate();
            }
            return isSuccess;
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Passes Unknown for the mode so UpdateControls reads the current mode from the status
        /// manager; the mode handler below does the reverse for the status.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControls(args.NewStatus, Cia402OperationMode.Unknown);
        }

        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControls(CommunicationStatus.Unknown, args.NewOperationMode);
        }

        /// <summary>
        /// Absolute is encoded as false, matching the convention of TargetModeList.
        /// </summary>
        private void OnAbsoluteTargetClicked()
        {
            ChangeTargetMode(false);
        }

        private void OnRelativeTargetClicked()
        {
            ChangeTargetMode(true);
        }

        private void ChangeTargetMode(bool relative)
        {
            IsRelativeTarget = relative;
        }

        /// <summary>
        /// Reads the state from the check box that raised the event. Any other source, or an
        /// indeterminate (null) IsChecked, leaves the setting unchanged.
        /// </summary>
        private void OnChangeSetImmediatelyCheckedCommand(RoutedEventArgs e)
        {
            var checkBox = e.Source as CheckBox;
            if (checkBox != null)
            {
               if (checkBox.IsChecked != null)
                   IsCheckedChangeSetImmediately = checkBox.IsChecked.Value;
            }
        }

        /// <summary>
        /// Works out whether the inputs are editable. An argument of Unknown means the caller has
        /// no fresh value for it, so the current value is read from the proxy instead. This lets
        /// each event handler pass only the value that changed. Controls are enabled only in
        /// profile position mode. Even then they stay disabled while the drive is disconnected,
        /// offline or paused. Any other communication status, including one the proxy
        /// itself reports as Unknown, counts as connected.
        /// </summary>
        private void UpdateControls(CommunicationStatus communicationStatus, Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus)
                communicationStatus = _axisProxy.CommunicationStatus;
            if (Cia402OperationMode.Unknown == operationMode)
                operationMode = _statusManager.Cia402OperationMode;

            // Enable control when the operation mode is profile position mode & working.
            if (Cia402OperationMode.ProfilePositionMode == operationMode)
            {
                // Example: if the operation mode changes to ProfilePositionMode while the axis
                // proxy reports Paused, the controls stay disabled. The same change enables them
                // under any status other than Disconnected, Offline or Paused. Leaving profile
                // position mode disables them whatever the status.
                if ((CommunicationStatus.Disconnected == communicationStatus) ||
                    (CommunicationStatus.Offline == communicationStatus) ||
                    (CommunicationStatus.Paused == communicationStatus))
                    IsEnabledControl = false;
                else
                    IsEnabledControl = true;
            }
            else
                IsEnabledControl = false;
        }

        /// <summary>
        /// Only Maximized mode connects parameters, so only that mode disconnects them. The base
        /// Release runs in every mode and its result is returned.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
                DisconnectViewModelParameters();
            return base.Release(source, mode);
        }

        /// <summary>
        /// The six releases are independent, so one refusal does not skip the others. Without a
        /// manager nothing is released and the connection fields keep their values.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (_connectionManager != null)
            {
                ReleaseTargetPositionConnection();
                ReleaseProfileTypeConnection();
                ReleaseProfileVelocityConnection();
                ReleaseProfileAccelerationConnection();
                ReleaseProfileDecelerationConnection();
                ReleaseQuickStopDecelerationConnection();
            }
        }

        /// <summary>
        /// The connection is disconnected and cleared only if the view model accepts the release.
        /// Otherwise the field keeps it, so the label still comes from the connection and a later
        /// Maximized Release tries again. The other Release*Connection methods follow the same
        /// rule.
        /// </summary>
        private void ReleaseTargetPositionConnection()
        {
            if (_targetPositionConnection != null)
            {
                if (TargetPositionViewModel.ReleaseModel(_targetPositionConnection))
                {
                    _connectionManager.DisconnectParameter(_targetPositionConnection);
                    _targetPositionConnection = null;
                }
            }
        }
        private void ReleaseProfileTypeConnection()
        {
            if (_profileTypeConnection != null)
            {
                if (ProfileTypeViewModel.ReleaseModel(_profileTypeConnection))
                {
                    _connectionManager.DisconnectParameter(_profileTypeConnection);
                    _profileTypeConnection = null;
                }
            }
        }
        private void ReleaseProfileVelocityConnection()
        {
            if (_profileVelocityConnection != null)
            {
                if (ProfileVelocityViewModel.ReleaseModel(_profileVelocityConnection))
                {
                    _connectionManager.DisconnectParameter(_profileVelocityConnection);
                    _profileVelocityConnection = null;
                }
            }
        }

        private void ReleaseProfileAccelerationConnection()
        {
            if (_profileAccelerationConnection != null)
            {
                if (ProfileAccelerationViewModel.ReleaseModel(_profileAccelerationConnection))
                {
                    _connectionManager.DisconnectParameter(_profileAccelerationConnection);
                    _profileAccelerationConnection = null;
                }
            }
        }

        private void ReleaseProfileDecelerationConnection()
        {
            if (_profileDecelerationConnection != null)
            {
                if (ProfileDecelerationViewModel.ReleaseModel(_profileDecelerationConnection))
                {
                    _connectionManager.DisconnectParameter(_profileDecelerationConnection);
                    _profileDecelerationConnection= null;
                }
            }
        }

        private void ReleaseQuickStopDecelerationConnection()
        {
            if (_quickStopDecelerationConnection != null)
            {
                if (QuickStopDecelerationViewModel.ReleaseModel(_quickStopDecelerationConnection))
                {
                    _connectionManager.DisconnectParameter(_quickStopDecelerationConnection);
                    _quickStopDecelerationConnection = null;
                }
            }
        }
        #endregion

        #region Resource Keys
        /// <summary>
        /// These lookups are evaluated on every access and return null instead of throwing when a
        /// key is missing. The cast requires the stored resource to be a string.
        /// </summary>
        private string  ParameterTargetPosition       => _resourceDictionary.Contains(ResourceKeys.ParameterTargetPosition) ? (string)_resourceDictionary[ResourceKeys.ParameterTargetPosition] : null;
        private string  ParameterProfileType          => _resourceDictionary.Contains(ResourceKeys.ParameterProfileType) ? (string)_resourceDictionary[ResourceKeys.ParameterProfileType] : null;
        private string  ParameterProfileVelocity      => _resourceDictionary.Contains(ResourceKeys.ParameterProfileVelocity) ? (string)_resourceDictionary[ResourceKeys.ParameterProfileVelocity] : null;
        private string  ParameterProfileAcceleration  => _resourceDictionary.Contains(ResourceKeys.ParameterProfileAcceleration) ? (string)_resourceDictionary[ResourceKeys.ParameterProfileAcceleration] : null;
        private string  ParameterProfileDeceleration  => _resourceDictionary.Contains(ResourceKeys.ParameterProfileDeceleration) ? (string)_resourceDictionary[ResourceKeys.ParameterProfileDeceleration] : null;
        private string  ParameterQuickStopDeceleration => _resourceDictionary.Contains(ResourceKeys.ParameterQuickStopDeceleration) ? (string)_resourceDictionary[ResourceKeys.ParameterQuickStopDeceleration] : null;
        #endregion
    }
}
