/*
 * Drives the back-EMF control loop tuning page, which has three child view models (identification,
 * controller design, test signal) that are created lazily on first access and share this page's
 * system type, controller type and tuning manager proxy. While the page is shown it subscribes to
 * the proxy's manager, verification and identification state events. Each event stores the new
 * state and then recomputes whether autotune and apply-test-signal are enabled, and which label
 * the test-signal button shows. Validity changes raised by the children trigger the same
 * recomputation. Button clicks go to the proxy with both types converted to integers, and Hide
 * detaches the event handlers that Show attached.
 */
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    public class BackEmfControlLoopViewModel : UiElementViewModel
    {
        #region Private members

        private bool _showParametersExpanded;
        /// <summary>
        /// The three expander flags start expanded; InitDefaultExpansion may override them once,
        /// and Show and Hide only reach children whose expander is open.
        /// </summary>
        private bool _identificationViewExpanded = true;
        private bool _controllerDesignViewExpanded = true;
        private bool _testSignalViewExpanded = true;
        /// <summary>
        /// Set by the first InitDefaultExpansion call, so later calls cannot reset expanders the
        /// user has already changed.
        /// </summary>
        private bool _expandersInitialized;
        private string _startTestSignalButtonText = string.Empty;
        /// <summary>
        /// These three states start at Stopped, Stopped and Undefined until Show reads the proxy or
        /// an event arrives; identification state is only ever set by its event.
        /// </summary>
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private IdentificationViewModel _identificationViewModel;
        private ControllerDesignViewModel _controllerDesignViewModel;
        private TestSignalViewModel _testSignalViewModel;
        /// <summary>
        /// Both enable flags start true and keep that value until Show or a state or validity event
        /// first recomputes them.
        /// </summary>
        private bool _isAutotuneEnabled = true;
        private bool _isApplyTestsignalEnabled = true;

        private ICommand _buttonAutotuneClickedCommand;
        private ICommand _buttonApplyTestSignalClickedCommand;

        #endregion

        #region Constructors

        public BackEmfControlLoopViewModel()
            : base("BackEmfControlLoopViewModel")
        {
            // The button starts with the apply label; UpdateApplyTestsignalText swaps it for the
            // stop label while verification is Started.
            StartTestSignalButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelApplyTestSignal];
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Copied into each child when that child is created, so changes made after a child's first
        /// access do not reach it.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        public TuningControllerTypes ControllerType { get; set; }

        public TuningControllerDesignTypes ControllerDesignType { get; set; }

        /// <summary>
        /// May be null; page-level uses are guarded, while child initialization simply hands the
        /// same reference, null or not, to each child.
        /// </summary>
        public ManagedProxy.RegulationTuningManager.RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        /// <summary>
        /// The first read of any of these three properties creates the child and wires its events;
        /// the enable-state updates read them, so recomputing can itself create children.
        /// </summary>
        public IdentificationViewModel IdentificationViewModel =>
            _identificationViewModel ?? (_identificationViewModel = CreateIdentificationViewModel());

        public ControllerDesignViewModel ControllerDesignViewModel =>
            _controllerDesignViewModel ?? (_controllerDesignViewModel = CreateControllerDesignViewModel());

        public TestSignalViewModel TestSignalViewModel => _testSignalViewModel ?? (_testSignalViewModel = CreateTestSignalViewModel());

        public bool IdentificationViewExpanded
        {
            get { return _identificationViewExpanded; }
            set
            {
                _identificationViewExpanded = value;
                OnPropertyChanged("IdentificationViewExpanded");
            }
        }

        public bool ControllerDesignViewExpanded
        {
            get { return _controllerDesignViewExpanded; }
            set
            {
                _controllerDesignViewExpanded = value;
                OnPropertyChanged("ControllerDesignViewExpanded");
            }
        }

        public bool TestSignalViewExpanded
        {
            get { return _testSignalViewExpanded; }
            set
            {
                _testSignalViewExpanded = value;
                OnPropertyChanged("TestSignalViewExpanded");
            }
        }

        public ControlLoopVerificationState TuningVerificationState
        {
            get { return _tuningVerificationState; }
            // Private setters: these states change only from Show or from the proxy's events, and
            // each change raises PropertyChanged.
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
            get { return _isAutotuneEnabled; }
            private set
            {
                _isAutotuneEnabled = value;
                OnPropertyChanged("IsAutotuneEnabled");
            }
        }

        public bool IsApplyTestsignalEnabled
        {
            get { return _isApplyTestsignalEnabled; }
            private set
            {
                _isApplyTestsignalEnabled = value;
                OnPropertyChanged("IsApplyTestsignalEnabled");
            }
        }
        
        /// <summary>
        /// Public setter, but UpdateApplyTestsignalText overwrites the value on Show and on every
        /// state event.
        /// </summary>
        public string StartTestSignalButtonText
        {
            get { return _startTestSignalButtonText; }
            set
            {
                _startTestSignalButtonText = value;
                OnPropertyChanged("StartTestSignalButtonText");
            }
        }
        
        /// <summary>
        /// Passed to ControllerDesignViewModel only when that child is created, not on later
        /// changes.
        /// </summary>
        public bool ShowParametersExpanded
        {
            get { return _showParametersExpanded; }
            set
            {
                _showParametersExpanded = value;
                OnPropertyChanged("ShowParametersExpanded");
            }
        }

        #endregion

        #region Control commands

        /// <summary>
        /// CanExecute always returns true, so availability is exposed through
        /// IsApplyTestsignalEnabled and IsAutotuneEnabled instead; each command is created once and
        /// cached.
        /// </summary>
        public ICommand ButtonClickedApplyTestSignal =>
            _buttonApplyTestSignalClickedCommand ?? (_buttonApplyTestSignalClickedCommand =
                new DelegateCommand(OnButtonApplyTestSignalClicked, () => { return true; }));

        public ICommand ButtonClickedAutotune =>
            _buttonAutotuneClickedCommand ?? (_buttonAutotuneClickedCommand =
                new DelegateCommand(OnButtonAutotuneClicked, () => { return true; }));

        #endregion

        #region Events

        /// <summary>
        /// All three handlers store the new state before the updates, because the update methods
        /// read the stored properties rather than the event arguments.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(
            object sender, VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        private void OnRegulationTuningManagerSystemIdentificationStateChanged(
            object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            TuningIdentificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        /// <summary>
        /// Does nothing without a proxy; the enable flags are not checked here.
        /// </summary>
        private void OnButtonAutotuneClicked()
        {
            RegulationTuningManager?.StartAutoTune(TuningSystemTypeConverter.ToInt(SystemType),
                                                   TuningControllerTypeConverter.ToInt(ControllerType));
        }

        private void OnButtonApplyTestSignalClicked()
        {
            // Clicks are ignored with no manager or while verification is Stopping; the
            // button toggles: any other non-Started state starts the test signal, Started stops
            // it.
            if (RegulationTuningManager != null && TuningVerificationState != ControlLoopVerificationState.Stopping)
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

        #endregion

        #region Private methods

        /// <summary>
        /// The validity handler is attached before InitParent, so a validity change raised during
        /// parent setup still updates the autotune flag.
        /// </summary>
        private IdentificationViewModel CreateIdentificationViewModel()
        {
            var model = new IdentificationViewModel
                        {
                            SystemType = SystemType,
                            ControllerType = ControllerType
                        };
            model.IsValidChanged += (sender, args) => { UpdateAutotuneEnableState(); };
            model.InitParent(this);

            return model;
        }

        /// <summary>
        /// Controller design validity gates only the apply-test-signal flag, matching
        /// UpdateApplyTestSignalEnableState.
        /// </summary>
        private ControllerDesignViewModel CreateControllerDesignViewModel()
        {
            var model = new ControllerDesignViewModel
                        {
                            SystemType = SystemType,
                            ControllerType = ControllerType,
                            ControllerDesignType = ControllerDesignType,
                            ShowParametersExpanded = ShowParametersExpanded
                        };

            model.IsValidChanged += (sender, args) => { UpdateApplyTestSignalEnableState(); };
            model.InitParent(this);

            return model;
        }

        /// <summary>
        /// Test-signal validity is part of both enable rules, so both recomputations are attached.
        /// </summary>
        private TestSignalViewModel CreateTestSignalViewModel()
        {
            var model = new TestSignalViewModel
                        {
                            SystemType = SystemType,
                            ControllerType = ControllerType
                        };

            model.IsValidChanged += (sender, args) => { UpdateAutotuneEnableState(); };
            model.IsValidChanged += (sender, args) => { UpdateApplyTestSignalEnableState(); };
            model.InitParent(this);


            return model;
        }

        /// <summary>
        /// Only the first call takes effect; it goes through the property setters, so bound
        /// expanders are notified.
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

        #endregion

        #region Overrides of UiElementViewModel

        /// <summary>
        /// Children are initialized, in the order identification, design, test signal, only in
        /// Minimized mode; other modes go straight to the base class.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitIdentificationViewModel(source, mode);
                InitControllerDesignViewModel(source, mode);
                InitTestSignalViewModel(source, mode);
            }
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// The proxy is assigned before Initialize so the child's initialization can see it.
        /// </summary>
        private void InitTestSignalViewModel(object source, UiElementInitializeMode mode)
        {
            if(TestSignalViewModel != null)
            {
                TestSignalViewModel.RegulationTuningManager = RegulationTuningManager;
                TestSignalViewModel.Initialize(source, mode);
            }
        }
        
        private void InitIdentificationViewModel(object source, UiElementInitializeMode mode)
        {
            IdentificationViewModel.RegulationTuningManager = RegulationTuningManager;
            IdentificationViewModel.Initialize(source, mode);
        }

        private void InitControllerDesignViewModel(object source, UiElementInitializeMode mode)
        {
            ControllerDesignViewModel.RegulationTuningManager = RegulationTuningManager;
            ControllerDesignViewModel.Initialize(source, mode);
        }

        /// <summary>
        /// The current manager and verification state are read and the flags recomputed before the
        /// event handlers are attached, so the page starts consistent without waiting for an event.
        /// </summary>
        public override bool Show()
        {
            if (RegulationTuningManager != null)
            {
                TuningManagerState = RegulationTuningManager.ManagerState;
                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState( TuningSystemTypeConverter.ToInt(SystemType),
                                                                                                   TuningControllerTypeConverter.ToInt(ControllerType));
                UpdateAutotuneEnableState();
                UpdateApplyTestSignalEnableState();
                UpdateApplyTestsignalText();

                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            // Only expanded children are shown; a collapsed child is not created here, although
            // the enable-state updates above may already have created it.
            if (IdentificationViewExpanded)
            {
                IdentificationViewModel?.Show();
            }

            if (ControllerDesignViewExpanded)
            {
                ControllerDesignViewModel?.Show();
            }

            if (TestSignalViewExpanded)
            {
                TestSignalViewModel?.Show();
            }

            return base.Show();
        }

        /// <summary>
        /// Children are hidden before the proxy handlers are detached, so state events can still
        /// update the page while the children hide.
        /// </summary>
        public override bool Hide()
        {
            if (IdentificationViewExpanded)
            {
                IdentificationViewModel?.Hide();
            }

            if (ControllerDesignViewExpanded)
            {
                ControllerDesignViewModel?.Hide();
            }

            if (TestSignalViewExpanded)
            {
                TestSignalViewModel?.Hide();
            }

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            return base.Hide();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Autotune needs a running manager, no identification or verification in progress, and
        /// valid identification and test-signal children; e.g. any manager state other than
        /// Stopped, identification Undefined, verification Stopped, and both children valid gives
        /// true.
        /// </summary>
        private void UpdateAutotuneEnableState()
        {
            IsAutotuneEnabled = TuningManagerState != RegulationTuningManagerState.Stopped
                                && TuningIdentificationState != SystemIdentificationState.Started
                                && TuningVerificationState != ControlLoopVerificationState.Started
                                && IdentificationViewModel.IsValid
                                && TestSignalViewModel.IsValid;
        }

        /// <summary>
        /// The test-signal button also stays enabled while verification is Started even if the
        /// manager reports Stopped, so a running signal can still be stopped; e.g. manager Stopped,
        /// verification Started, identification not Started, both children valid gives true.
        /// </summary>
        private void UpdateApplyTestSignalEnableState()
        {
            IsApplyTestsignalEnabled = (TuningManagerState != RegulationTuningManagerState.Stopped || TuningVerificationState == ControlLoopVerificationState.Started)
                                       && TuningIdentificationState != SystemIdentificationState.Started
                                       && TestSignalViewModel.IsValid
                                       && ControllerDesignViewModel.IsValid;
        }

        /// <summary>
        /// Started shows the stop label and every other verification state shows the apply label,
        /// matching the toggle in OnButtonApplyTestSignalClicked.
        /// </summary>
        private void UpdateApplyTestsignalText()
        {
            if (TuningVerificationState == ControlLoopVerificationState.Started)
            {
                StartTestSignalButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStopTestSignal];
            }
            else
            {
                StartTestSignalButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelApplyTestSignal];
            }
        }

        #endregion
    }
}
