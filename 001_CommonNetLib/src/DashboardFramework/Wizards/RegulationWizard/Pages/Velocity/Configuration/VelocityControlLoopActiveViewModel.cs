/*
 * Runs a wizard page that tunes a velocity control loop. It owns three child view models for
 * identification, controller design and test signal, each created on first access. In minimized
 * initialization it hands them the tuning manager, axis and connection manager, then connects two
 * drive parameters: averaged actual velocity, shown read-only, and demand velocity, which gates
 * quick stop. Show reads the tuning manager's current states, subscribes to its events and starts
 * parameter auto-update, and Hide undoes all three. Each tuning-state event and each child
 * validity change recomputes the autotune, test-signal and quick-stop enable flags and the
 * test-signal button text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Themes;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.CommunicationModel;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.Controls.MessageBoxCtrl;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public class VelocityControlLoopActiveViewModel : VelocityControlLoopViewModel
    {
        #region members

        /// <summary>
        /// Child view models copy SystemType and ControllerType only when they are created, so both
        /// properties must be set before the first access, which happens at the latest in
        /// Initialize or Show.
        /// </summary>
        private IdentificationViewModel _identificationViewModel;

        private ControllerDesignViewModel _controllerDesignViewModel;

        private TestSignalViewModel _testSignalViewModel;

        /// <summary>
        /// Read-only integer display for the averaged actual velocity. It is configured in the
        /// constructor and bound to its connection in Initialize.
        /// </summary>
        ParameterEditViewModel _velocityActualValueViewModel;

        /// <summary>
        ///  Reference to the connected:
        ///   -velocityActualValue
        ///   -velocityDemandValue
        /// </summary>
        ViewConnectedParameterProxy _velocityActualValueConnection;
        /// <summary>
        /// Both are filled through the out argument of ConnectParameter during minimized
        /// Initialize. While they are null, auto-update, disconnect and quick-stop updates skip
        /// them.
        /// </summary>
        ViewConnectedParameterProxy _velocityDemandValueConnection;

        /// <summary>
        /// All three sections start expanded. InitDefaultExpansion may override them once.
        /// </summary>
        private bool _identificationViewExpanded = true;
        private bool _controllerDesignViewExpanded = true;
        private bool _testSignalViewExpanded = true;

        private ICommand _buttonAutotuneClickedCommand;
        private ICommand _buttonApplyTestSignalClickedCommand;
        private ICommand _buttonQuickStopClickedCommand;
        private ICommand _identificationViewExpandedCommand;
        private ICommand _controllerDesignViewExpandedCommand;
        private ICommand _testSignalViewExpandedCommand;

        /// <summary>
        /// Set by the first InitDefaultExpansion call, so later calls cannot reset expansion the
        /// user has already changed.
        /// </summary>
        private bool _expandersInitialized;

        /// <summary>
        /// Stays false until UpdateQuickStopEnabledState reads a demand velocity parameter.
        /// </summary>
        private bool _isQuickStopEnabled;

        /// <summary>
        /// Loaded in the constructor and used only for the quick-stop failure text. The button
        /// captions come from the shared ResourceDictionaries instead.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        string _startTestSignalButtonText = string.Empty;

        /// <summary>
        /// Local mirrors of the tuning manager's states. Show refreshes the manager and
        /// verification states, but the identification state changes only through its event and
        /// keeps Undefined until one arrives.
        /// </summary>
        ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        bool _isAutotuneEnabled = true;
        bool _isApplyTestsignalEnabled = true;

        #endregion members

        #region constructor

        /// <summary>
        /// The initial caption is the apply label, which matches the Stopped verification state the
        /// field starts with.
        /// </summary>
        public VelocityControlLoopActiveViewModel()
        {
            InitResources();
            InitControls();
            StartTestSignalButtonText = (string)CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[(ResourceKeys.LabelApplyTestSignal)];
        }

        #endregion constructor

        /// <summary>
        /// Identify this loop to the tuning manager, converted to int in every call to it, and are
        /// copied into the children when they are created.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }
        public TuningControllerTypes ControllerType { get; set; }

        #region properties

        /// <summary>
        /// When this child's validity changes, only the autotune flag is recomputed.
        /// </summary>
        private IdentificationViewModel CreateIdentificationViewModel()
        {
            var viewModel = new IdentificationViewModel { SystemType = this.SystemType, ControllerType = this.ControllerType };
            viewModel.IsValidChanged += (sender, args) => UpdateAutotuneEnableState();
            viewModel.InitParent(this, false);
            return viewModel;
        }

        /// <summary>
        /// Created lazily with the null-coalescing assignment, so the first read, from a binding or
        /// from Initialize, builds the child.
        /// </summary>
        public IdentificationViewModel IdentificationViewModel { get { return _identificationViewModel ?? (_identificationViewModel = CreateIdentificationViewModel()); } }

        public ControllerDesignViewModel ControllerDesignViewModel { get { return _controllerDesignViewModel ?? (_controllerDesignViewModel = CreateControllerDesignViewModel()); } }

        public TestSignalViewModel TestSignalViewModel { get { return _testSignalViewModel ?? (_testSignalViewModel = CreateTestSignalViewModel()); } }

        /// <summary>
        /// The expansion setters raise PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool IdentificationViewExpanded
        {
            get { return _identificationViewExpanded; }
            set { _identificationViewExpanded = value; OnPropertyChanged("IdentificationViewExpanded"); }
        }

        public bool ControllerDesignViewExpanded
        {
            get { return _controllerDesignViewExpanded; }
            set { _controllerDesignViewExpanded = value; OnPropertyChanged("ControllerDesignViewExpanded"); }
        }

        public bool TestSignalViewExpanded
        {
            get { return _testSignalViewExpanded; }
            set { _testSignalViewExpanded = value; OnPropertyChanged("TestSignalViewExpanded"); }
        }

        /// <summary>
        /// The tuning state setters are private; values arrive only from Show and the tuning
        /// manager event handlers.
        /// </summary>
        public ControlLoopVerificationState TuningVerificationState
        {
            get { return _tuningVerificationState; }
            private set 
            { 
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState"); 
            }
        }

        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
            private set 
            {
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        public SystemIdentificationState TuningIdentificationState
        {
            get { return _tuningIdentificationState; }
            private set 
            {
                _tuningIdentificationState = value;
                OnPropertyChanged("TuningIdentificationState");
            }
        }

        public bool IsAutotuneEnabled
        {
            get
            {
                return _isAutotuneEnabled;
            }
            private set
            {
                _isAutotuneEnabled = value;
                OnPropertyChanged("IsAutotuneEnabled");
            }
        }

        public bool IsApplyTestsignalEnabled
        {
            get
            {
                return _isApplyTestsignalEnabled;
            }
            private set
            {
                _isApplyTestsignalEnabled = value;
                OnPropertyChanged("IsApplyTestsignalEnabled");
            }
        }

        /// <summary>
        /// Unlike the other flags, this one raises PropertyChanged only on an actual change,
        /// because it is recomputed on every demand velocity change.
        /// </summary>
        public bool IsQuickStopEnabled
        {
            get
            {
                return _isQuickStopEnabled;
            }
            private set
            {
                if (value != _isQuickStopEnabled)
                {
                    _isQuickStopEnabled = value;
                    OnPropertyChanged("IsQuickStopEnabled");
                }
            }
        }

        public ParameterEditViewModel VelocityActualValueViewModel
        {
            get
            {
                // DF_INT makes the edit box format the value as an integer.
                return _velocityActualValueViewModel ?? (_velocityActualValueViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        /// <summary>
        /// Returns null when the key is missing from the dictionary, and that null is then passed
        /// as the message box text.
        /// </summary>
        string LabelFailedQuickStop
        {
            get
            {
                string label = null;
                if (_resourceDictionary.Contains(ResourceKeys.LabelFailedQuickStopKey))
                {
                    label = (string)_resourceDictionary[ResourceKeys.LabelFailedQuickStopKey];
                }

                return label;
            }
        }

        public string StartTestSignalButtonText
        {
            get
            {
                return _startTestSignalButtonText;
            }
            set
            {
                _startTestSignalButtonText = value;
                OnPropertyChanged("StartTestSignalButtonText");
            }
        }

        #endregion properties

        #region commands

        public ICommand ButtonClickedApplyTestSignal
        {
            get
            {
                // The command can always execute. Whether the button is enabled is published
                // separately through IsApplyTestsignalEnabled, which the command itself does not
                // consult.
                return _buttonApplyTestSignalClickedCommand ?? (_buttonApplyTestSignalClickedCommand = new DelegateCommand(OnButtonApplyTestSignalClicked, () => true));
            }
        }

        public ICommand ButtonClickedQuickStop
        {
            get
            {
                return _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => true));
            }
        }

        public ICommand ButtonClickedAutotune
        {
            get
            {
                return _buttonAutotuneClickedCommand ?? (_buttonAutotuneClickedCommand = new DelegateCommand(OnButtonAutotuneClicked, () => true));
            }
        }

        /// <summary>
        /// The three expansion commands only ever set their section to expanded, never back to
        /// collapsed.
        /// </summary>
        public ICommand IdentificationViewExpandedCommand
        {
            get
            {
                return _identificationViewExpandedCommand ?? (_identificationViewExpandedCommand = new DelegateCommand(OnIdentificationViewExpanded, () => true));
            }
        }

        public ICommand ControllerDesignViewExpandedCommand
        {
            get
            {
                return _controllerDesignViewExpandedCommand ?? (_controllerDesignViewExpandedCommand = new DelegateCommand(OnControllerDesignViewExpanded, () => true));
            }
        }

        public ICommand TestSignalViewExpandedCommand
        {
            get
            {
                return _testSignalViewExpandedCommand ?? (_testSignalViewExpandedCommand = new DelegateCommand(OnTestSignalViewExpanded, () => true));
            }
        }

        #endregion commands

        #region event handling

        /// <summary>
        /// Each state handler stores the new state first and then recomputes all derived flags, so
        /// those flags see the new value. Quick stop is recomputed from the demand connection,
        /// which leaves the flag unchanged if that connection is null.
        /// </summary>
        void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestSignalText();
            UpdateQuickStopEnabledState(_velocityDemandValueConnection);
        }

        void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestSignalText();
            UpdateQuickStopEnabledState(_velocityDemandValueConnection);
        }

        /// <summary>
        /// Grants the change only when the event names this page's system and controller. Otherwise
        /// AllowChange is left as it is, for other subscribers to decide.
        /// </summary>
        void OnRegulationTuningManagerSystemDesignStateChanging(object sender, DesignStateChangingEventArgs args)
        {
            if (args.SystemId == (int)SystemType && args.ControllerId == (int)ControllerType)
            {
                args.AllowChange = true;
            }
        }

        void OnRegulationTuningManagerSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            TuningIdentificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestSignalText();
            UpdateQuickStopEnabledState(_velocityDemandValueConnection);
        }

        #endregion event handling

        #region inherited [Wizard / UiElement overrides]

        /// <summary>
        /// Controller design validity feeds only the apply-test-signal flag, not autotune.
        /// </summary>
        private ControllerDesignViewModel CreateControllerDesignViewModel()
        {
            var viewModel = new ControllerDesignViewModel { SystemType = this.SystemType, ControllerType = this.ControllerType };
            viewModel.IsValidChanged += (sender, args) => UpdateApplyTestSignalEnableState();
            viewModel.InitParent(this, false);
            return viewModel;
        }

        /// <summary>
        /// Test signal validity feeds both the autotune and the apply-test-signal flags.
        /// </summary>
        private TestSignalViewModel CreateTestSignalViewModel()
        {
            var viewModel = new TestSignalViewModel { SystemType = this.SystemType, ControllerType = this.ControllerType };
            viewModel.IsValidChanged += (sender, args) => UpdateAutotuneEnableState();
            viewModel.IsValidChanged += (sender, args) => UpdateApplyTestSignalEnableState();
            viewModel.InitParent(this, false);
            return viewModel;
        }

        /// <summary>
        /// Only the first call takes effect; later calls are ignored because _expandersInitialized
        /// stays true.
        /// </summary>
        public void InitDefaultExpansion(bool identification, bool design, bool testSignal)
        {
            if (!_expandersInitialized)
            {
                IdentificationViewExpanded = identification;
                ControllerDesignViewExpanded = design;
                TestSignalViewExpanded = testSignal;
                _expandersInitialized = true;
            }

        }

        /// <summary>
        /// <note>
        /// Since the parent (RegulationWizardViewModelBase) is calling the Level2ViewModels.Initialize() method 
        /// for "minimize" and "maximize" mode, we must differentiate between both in the respective UiElementViewModel.
        /// </note>
        /// </summary>
        /// <param name="source"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Only minimized mode wires the children and connects parameters; any other mode goes
            // straight to the base. Only the test signal child receives Axis and
            // ConnectionManager.
            if (mode == UiElementInitializeMode.Minimized)
            {
                this.IdentificationViewModel.RegulationTuningManager = RegulationTuningManager;
                this.IdentificationViewModel.Initialize(source, mode);

                this.ControllerDesignViewModel.RegulationTuningManager = RegulationTuningManager;
                this.ControllerDesignViewModel.Initialize(source, mode);

                this.TestSignalViewModel.Axis = this.Axis;
                this.TestSignalViewModel.RegulationTuningManager = RegulationTuningManager;
                this.TestSignalViewModel.ConnectionManager = ConnectionManager;
                this.TestSignalViewModel.Initialize(source, mode);

                ConnectViewModelParameters();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Will be called after initializing this view model.
        /// </summary>
        /// <returns></returns>
        public override bool Show()
        {
            // Without a tuning manager the states keep their previous values and no events are
            // subscribed, but the children and auto-update still start.
            if (RegulationTuningManager != null)
            {
                TuningManagerState = RegulationTuningManager.ManagerState;
                // The verification state is queried for this page's own system and controller
                // pair.
                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
                UpdateAutotuneEnableState();
                UpdateApplyTestSignalEnableState();
                UpdateApplyTestSignalText();

                // Each Show must be paired with a Hide, because a C# event accepts the same
                // handler more than once, and duplicates would run each handler repeatedly.
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.ControlLoopDesignStateChanging += OnRegulationTuningManagerSystemDesignStateChanging;
                RegulationTuningManager.SystemIdentificationStateChanged += OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            IdentificationViewModel.Show();

            ControllerDesignViewModel.Show();

            TestSignalViewModel.Show();

            // Starts polling only if the matching connection was made in Initialize. Otherwise
            // both calls do nothing.
            AutoUpdateVelocityActualValue(true);
            AutoUpdateVelocityDemandValue(true);

            return base.Show();
        }

        /// <summary>
        /// Will be called before calling releaseing this view model
        /// </summary>
        /// <returns></returns>
        public override bool Hide()
        {
            // Hide reverses Show: it stops polling, hides the children, then detaches from the
            // tuning manager events.
            AutoUpdateVelocityActualValue(false);
            AutoUpdateVelocityDemandValue(false);

            IdentificationViewModel.Hide();
            ControllerDesignViewModel.Hide();
            TestSignalViewModel.Hide();

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.ControlLoopDesignStateChanging -= OnRegulationTuningManagerSystemDesignStateChanging;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            return base.Hide();
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Minimized release stops actual-velocity polling and disconnects both parameter
            // connections through the connection manager.
            if (UiElementInitializeMode.Minimized == mode)
            {
                AutoUpdateVelocityActualValue(false);
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        #endregion inherited [Wizard / UiElement overrides]

        #region callbacks

        /// <summary>
        /// Without a tuning manager the click does nothing.
        /// </summary>
        void OnButtonAutotuneClicked()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StartAutoTune(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
            }
        }

        void OnButtonApplyTestSignalClicked()
        {
            // Acts as a toggle. Undefined or Stopping ignores the click, Started sends a stop
            // request, and any other state, such as Stopped, sends a start request.
            if ((RegulationTuningManager != null) && ((TuningVerificationState != ControlLoopVerificationState.Undefined) && 
                (TuningVerificationState != ControlLoopVerificationState.Stopping)))
            {
                if (TuningVerificationState != ControlLoopVerificationState.Started)
                {
                    RegulationTuningManager.StartApplyTestSignal(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
                }
                else
                {
                    RegulationTuningManager.StopApplyTestSignal(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
                }
            }
        }

        void OnButtonQuickStopClicked()
        {
            // Requests the Stopped device state on the axis. A false result shows an error box
            // with the resource label.
            if (false == Axis.SetDeviceState(Cia402DeviceState.Stopped))
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedQuickStop, "", "", "", "");
            }
        }

        void OnIdentificationViewExpanded()
        {
            this.IdentificationViewExpanded = true;
        }

        void OnControllerDesignViewExpanded()
        {
            this.ControllerDesignViewExpanded = true;
        }

        void OnTestSignalViewExpanded()
        {
            this.TestSignalViewExpanded = true;
        }

        #endregion callbacks

        #region view model connected parameters

        /// <summary>
        /// Fires on each change of the connected demand velocity and recomputes quick stop from the
        /// changed parameter.
        /// </summary>
        private void OnVelocityDemandValueChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args != null)
            {
                UpdateQuickStopEnabledState(args.Parameter);
            }
        }

        #endregion view model connected parameters

        #region initialisation of resources

        /// <summary>
        /// Builds a component pack URI to Themes/Generic.xaml inside the assembly that contains
        /// this code, using that assembly's name.
        /// </summary>
        private void InitResources()
        {
            // Language
            var dict = new ResourceDictionary
            {
                Source = new Uri("/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)
            };

            _resourceDictionary = dict;
        }

        #endregion initialisation of resources

        #region initialisation of controls

        private void InitControls()
        {
            InitVelocityActualValueControl();
        }

        /// <summary>
        /// Display only: no label, no spinner, and no editing.
        /// </summary>
        private void InitVelocityActualValueControl()
        {
            VelocityActualValueViewModel.ShowLabel = false;
            VelocityActualValueViewModel.IsSpinnerVisible = false;
            VelocityActualValueViewModel.IsReadOnly = true;
        }

        #endregion initialisation of controls

        #region initialisation of view model connections

        /// <summary>
        /// Updates the view models from the assigned connections
        /// </summary>
        private void ConnectViewModelParameters()
        {
            // The two connections are independent; a failure in one does not stop the other.
            InitVelocityActualValueConnection();
            InitVelocityDemandValueConnection();
        }
        /// <summary>
        /// Does nothing without a connection manager. The connection fields keep their references
        /// after disconnecting.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                if (_velocityActualValueConnection != null)
                {
                    ConnectionManager.DisconnectParameter(_velocityActualValueConnection);
                }

                if (_velocityDemandValueConnection != null)
                {
                    ConnectionManager.DisconnectParameter(_velocityDemandValueConnection);
                }
            }
        }

        /// <summary>
        /// The actual value comes from the averaged velocity object of the device drive definition.
        /// If the connection fails, the display view model stays unbound.
        /// </summary>
        private void InitVelocityActualValueConnection()
        {
            bool isConnected = false;

            if ((AxisInfo != null) && (ConnectionManager != null))
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                isConnected = ConnectionManager.ConnectParameter(dcsDeviceDrive.VelocityActualValueAveraged.Index,
                    dcsDeviceDrive.VelocityActualValueAveraged.SubIndex, out _velocityActualValueConnection);
            }

            if (isConnected)
            {
                VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
            }
        }

        /// <summary>
        /// The demand value comes from the CANopen drive definition. It is not displayed; a
        /// successful connection only subscribes to Changed so that quick stop can be recomputed.
        /// </summary>
        private void InitVelocityDemandValueConnection()
        {
            if ((AxisInfo != null) && (ConnectionManager != null))
            {
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
                bool isConnected = ConnectionManager.ConnectParameter(dcsCanOpenDrive.VelocityDemandValue.Index,
                    dcsCanOpenDrive.VelocityDemandValue.SubIndex, out _velocityDemandValueConnection);

                if (isConnected)
                {
                    _velocityDemandValueConnection.Changed += OnVelocityDemandValueChanged;
                }
            }
        }

        #endregion initialisation of view model connections

        #region auto update logic

        /// <summary>
        /// After polling starts, InitModelData refreshes the display from the connection. Passing
        /// false only stops polling.
        /// </summary>
        void AutoUpdateVelocityActualValue(bool show)
        {
            if (_velocityActualValueConnection != null)
            {
                if (show)
                {
                    _velocityActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    _velocityActualValueConnection.StopAutoUpdate();
                }
            }
        }

        /// <summary>
        /// Recomputes quick stop at once after polling starts, so the flag is correct before the
        /// first Changed event.
        /// </summary>
        void AutoUpdateVelocityDemandValue(bool show)
        {
            if (_velocityDemandValueConnection != null)
            {
                if (show)
                {
                    _velocityDemandValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    UpdateQuickStopEnabledState(_velocityDemandValueConnection);
                }
                else
                {
                    _velocityDemandValueConnection.StopAutoUpdate();
                }
            }
        }

        /// <summary>
        /// A null parameter leaves the flag unchanged. If the value reads as a long, a nonzero
        /// demand is also required. For example, demand 1500 with manager Stopped, identification
        /// Undefined and verification Stopped gives true, while demand 0 gives false. If the read
        /// fails, the demand value is ignored and only the three state conditions decide.
        /// </summary>
        void UpdateQuickStopEnabledState(IParameterModel velocityDemandValueParameter)
        {
            long value = 0;
            string text = string.Empty;

            if (velocityDemandValueParameter != null)
            {
                if (velocityDemandValueParameter.GetValue<long>(ref value, ref text))
                {
                    IsQuickStopEnabled = (value != 0) && (TuningManagerState != RegulationTuningManagerState.Undefined) &&
                        (TuningIdentificationState != SystemIdentificationState.Started) && 
                        (TuningVerificationState != ControlLoopVerificationState.Started);
                }
                else
                {
                    IsQuickStopEnabled = (TuningManagerState != RegulationTuningManagerState.Undefined) &&
                        (TuningIdentificationState != SystemIdentificationState.Started) &&
                        (TuningVerificationState != ControlLoopVerificationState.Started);
                }
            }
        }

        #endregion auto update logic

        #region parameter checks

        /// <summary>
        /// Autotune needs a defined manager, no identification or verification running, and both
        /// the identification and test signal children valid. Reading the children creates them if
        /// they do not exist yet.
        /// </summary>
        void UpdateAutotuneEnableState()
        {
            IsAutotuneEnabled = (TuningManagerState != RegulationTuningManagerState.Undefined) &&
                                (TuningIdentificationState != SystemIdentificationState.Started) &&
                                (TuningVerificationState != ControlLoopVerificationState.Started) && 
                                 this.IdentificationViewModel.IsValid && 
                                 this.TestSignalViewModel.IsValid; 
        }

        /// <summary>
        /// The OR keeps the button enabled while a test signal runs, so it can act as stop. For
        /// example, manager Undefined with verification Started and both children valid gives true,
        /// but any running identification gives false.
        /// </summary>
        void UpdateApplyTestSignalEnableState()
        {
            IsApplyTestsignalEnabled = ((TuningManagerState != RegulationTuningManagerState.Undefined) ||
                                        (TuningVerificationState == ControlLoopVerificationState.Started)) &&
                                       (TuningIdentificationState != SystemIdentificationState.Started) &&
                                        this.TestSignalViewModel.IsValid && this.ControllerDesignViewModel.IsValid;
        }

        /// <summary>
        /// The caption follows the toggle in OnButtonApplyTestSignalClicked: the stop label while
        /// verification is Started, the apply label otherwise.
        /// </summary>
        void UpdateApplyTestSignalText()
        {
            if (TuningVerificationState == ControlLoopVerificationState.Started)
            {
                StartTestSignalButtonText = (string)CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[(ResourceKeys.LabelStopTestSignal)];
            }
            else
            {
                StartTestSignalButtonText = (string)CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[(ResourceKeys.LabelApplyTestSignal)];
            }
        }

        #endregion parameter checks

    }
}
