/*
 * Presents the current control-loop step of a regulation wizard. It combines three child view
 * models (identification, controller design, test signal) and turns states from a tuning manager
 * proxy into enable flags and a label for two buttons. SystemType, ControllerType and
 * RegulationTuningManager must be set before the children are first read, because each child
 * copies the type values when it is lazily created. Initialize in Minimized mode hands the manager
 * to each child and initializes it. Show reads the current manager states and subscribes to
 * manager events, and Hide removes those subscriptions. Every state change or child validity
 * change recomputes the button flags from the three stored states and the children's IsValid
 * values.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration
{
    /// <summary>
    /// Parent view model whose button state is derived entirely from the stored tuning states plus
    /// the validity of its children.
    /// </summary>
    public class CurrentControlLoopViewModel : UiElementViewModel
    {
        /// <summary>
        /// Fixed at construction; when false, CreateTestSignalViewModel returns null, so the
        /// test-signal child never exists and is skipped everywhere it is checked for null.
        /// </summary>
        private readonly bool _showVerification;
        /// <summary>
        /// Copied into ControllerDesignViewModel only when that child is created; later changes
        /// here do not reach the child.
        /// </summary>
        private bool _showParametersExpanded;
        private IdentificationViewModel _identificationViewModel;
        private ControllerDesignViewModel _controllerDesignViewModel;
        private TestSignalViewModel _testSignalViewModel;
        private ICommand _buttonAutotuneClickedCommand;
        private ICommand _buttonApplyTestSignalClickedCommand;
        /// <summary>
        /// Makes InitDefaultExpansion effective only once per instance.
        /// </summary>
        private bool _expandersInitialized;
        private bool _isReadOnly;
        /// <summary>
        /// All three sections start expanded, so Show and Hide act on every child until
        /// InitDefaultExpansion changes this.
        /// </summary>
        private bool _identificationViewExpanded = true;
        private bool _controllerDesignViewExpanded = true;
        private bool _testSignalViewExpanded = true;
        private string _startTestSignalButtonText = string.Empty;
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private bool _isAutotuneEnabled = true;
        private bool _isApplyTestsignalEnabled = true;

        /// <summary>
        /// Raised whenever IsReadOnly is assigned, but only while OnViewModelPropertyChanged is
        /// attached, which happens in Initialize with Minimized mode.
        /// </summary>
        public event EventHandler ReadOnlyStateChanged;

        public CurrentControlLoopViewModel(bool showVerification)
            : base("CurrentControlLoopViewModel")
        {
            _showVerification = showVerification;
            // Initial label; UpdateApplyTestsignalText replaces it with the stop label while
            // verification is Started.
            StartTestSignalButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelApplyTestSignal];
        }

        /// <summary>
        /// Copied into each child at creation and converted to an int for every manager call, so it
        /// should be set before any child property is read.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        public TuningControllerTypes ControllerType { get; set; }

        /// <summary>
        /// May be null; every use here checks for null except the hand-off to children in
        /// Initialize.
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Raises PropertyChanged on every assignment, even with an unchanged value, which in
            // turn raises ReadOnlyStateChanged.
            set
            {
                _isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        public IdentificationViewModel IdentificationViewModel
        {
            // Created on first read, taking SystemType and ControllerType as they are at that
            // moment.
            get { return _identificationViewModel ?? (_identificationViewModel = CreateIdentificationViewModel()); }
        }

        public ControllerDesignViewModel ControllerDesignViewModel
        {
            get { return _controllerDesignViewModel ?? (_controllerDesignViewModel = CreateControllerDesignViewModel()); }
        }

        public TestSignalViewModel TestSignalViewModel
        {
            // When verification is off, the factory returns null, so the ?? retries creation on
            // each read and keeps returning null; callers must check for null.
            get { return _testSignalViewModel ?? (_testSignalViewModel = CreateTestSignalViewModel()); }
        }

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

        public string StartTestSignalButtonText
        {
            get { return _startTestSignalButtonText; }
            set
            {
                _startTestSignalButtonText = value;
                OnPropertyChanged("StartTestSignalButtonText");
            }
        }

        public bool VerificationSupported
        {
            // Reads the backing field rather than the property, so it is true only once
            // TestSignalViewModel has been created by an earlier read, such as in Initialize or an
            // Update method.
            get { return _testSignalViewModel != null; }
        }

        public bool ShowParametersExpanded
        {
            get { return _showParametersExpanded; }
            set
            {
                _showParametersExpanded = value;
                OnPropertyChanged("ShowParametersExpanded");
            }
        }

        public ICommand ButtonClickedApplyTestSignal
        {
            // The can-execute predicate always returns true, so the command never disables itself;
            // the enable state is carried separately by IsApplyTestsignalEnabled.
            get { return _buttonApplyTestSignalClickedCommand ?? (_buttonApplyTestSignalClickedCommand = new DelegateCommand(OnButtonApplyTestSignalClicked, () => true)); }
        }

        public ICommand ButtonClickedAutotune
        {
            get { return _buttonAutotuneClickedCommand ?? (_buttonAutotuneClickedCommand = new DelegateCommand(OnButtonAutotuneClicked, () => true)); }
        }

        /// <summary>
        /// Turns this instance's own IsReadOnly change into the ReadOnlyStateChanged event.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsReadOnly")
            {
                OnReadOnlyStateChanged();
            }
        }

        protected virtual void OnReadOnlyStateChanged()
        {
            var handler = ReadOnlyStateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the controller design child's ReadOnlyStateChanged by copying its flag. Chain:
        /// child flag changes, IsReadOnly is set here, PropertyChanged fires, and then this
        /// instance raises its own ReadOnlyStateChanged.
        /// </summary>
        private void OnReadOnlyStateChanged(object sender, EventArgs e)
        {
            IsReadOnly = ControllerDesignViewModel.IsReadOnly;
        }

        /// <summary>
        /// Each of the three manager handlers stores its new state and then recomputes both enable
        /// flags and the button label in the same order that Show uses.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        /// <summary>
        /// Identification state only ever arrives through this event, because Show does not query
        /// it. It therefore keeps its last received value, starting at Undefined.
        /// </summary>
        private void OnRegulationTuningManagerSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            TuningIdentificationState = eventArgs.State;
            UpdateAutotuneEnableState();
            UpdateApplyTestSignalEnableState();
            UpdateApplyTestsignalText();
        }

        /// <summary>
        /// Passes the enums to the proxy as ints; with no manager set, the click does nothing.
        /// </summary>
        private void OnButtonAutotuneClicked()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StartAutoTune(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
            }
        }

        /// <summary>
        /// Acts as a start/stop toggle. Clicks are ignored while the state is Undefined or
        /// Stopping. Started leads to StopApplyTestSignal, and any other state, for example
        /// Stopped, leads to StartApplyTestSignal.
        /// </summary>
        private void OnButtonApplyTestSignalClicked()
        {
            if ((RegulationTuningManager != null) &&
                (TuningVerificationState != ControlLoopVerificationState.Undefined) &&
                (TuningVerificationState != ControlLoopVerificationState.Stopping))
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

        /// <summary>
        /// Identification validity feeds only the autotune flag, so only that flag is recomputed
        /// when it changes.
        /// </summary>
        private IdentificationViewModel CreateIdentificationViewModel()
        {
            var viewModel = new IdentificationViewModel
                {
                    SystemType = SystemType,
                    ControllerType = ControllerType
                };
            viewModel.IsValidChanged += (sender, args) =>
            { UpdateAutotuneEnableState();
            };

            viewModel.InitParent(this);
            return viewModel;
        }

        /// <summary>
        /// Controller design validity feeds only the apply-test-signal flag. Its read-only changes
        /// are mirrored into this instance's IsReadOnly.
        /// </summary>
        private ControllerDesignViewModel CreateControllerDesignViewModel()
        {
            var viewModel = new ControllerDesignViewModel
                {
                    SystemType = SystemType,
                    ControllerType = ControllerType,
                    ShowParametersExpanded = ShowParametersExpanded
                };
            viewModel.ReadOnlyStateChanged += OnReadOnlyStateChanged;
            viewModel.IsValidChanged += (sender, args) =>
                { UpdateApplyTestSignalEnableState(); };
            viewModel.InitParent(this);
            return viewModel;
        }

        /// <summary>
        /// Returns null when verification is off. Otherwise the child's validity affects both
        /// buttons, so two handlers recompute each flag on every IsValidChanged.
        /// </summary>
        private TestSignalViewModel CreateTestSignalViewModel()
        {
            TestSignalViewModel viewModel = null;
            if (_showVerification)
            {
                viewModel = new TestSignalViewModel
                    {
                        SystemType = SystemType,
                        ControllerType = ControllerType
                    };
                // Kept as two subscriptions, one per flag; both run on each validity change.
                viewModel.IsValidChanged += (sender, args) => 
                    { UpdateAutotuneEnableState(); };
                viewModel.IsValidChanged += (sender, args) =>
                    { UpdateApplyTestSignalEnableState(); };
                viewModel.InitParent(this);
            }

            return viewModel;
        }

        /// <summary>
        /// Only the first call applies its values; later calls are ignored even when they pass
        /// different values.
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
        /// All wiring happens only in Minimized mode. Children receive the current
        /// RegulationTuningManager and are initialized in the order identification, design, test
        /// signal. This creates them if needed, so the manager and types must already be set.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                RegisterEvents();
                InitIdentificationViewModel(source, mode);
                InitControllerDesignViewModel(source, mode);
                InitTestSignalViewModel(source, mode);
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Detaches only this instance's PropertyChanged handler; this method does not release the
        /// children.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                UnregisterEvents();
            }

            return base.Release(source, mode);
        }

        private void RegisterEvents()
        {
            // Removing first means repeated Initialize calls do not attach the handler twice.
            UnregisterEvents();
            PropertyChanged += OnViewModelPropertyChanged;
        }

        private void UnregisterEvents()
        {
            PropertyChanged -= OnViewModelPropertyChanged;
        }

        private void InitTestSignalViewModel(object source, UiElementInitializeMode mode)
        {
            if (TestSignalViewModel != null)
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
        /// Takes a snapshot of the manager and verification states and recomputes the UI state
        /// before subscribing, so the buttons are correct immediately. Only currently expanded
        /// children are shown.
        /// </summary>
        public override bool Show()
        {
            if (RegulationTuningManager != null)
            {
                TuningManagerState = RegulationTuningManager.ManagerState;
                // Verification state is queried for this specific system and controller type pair;
                // manager state is global to the proxy.
                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));
                UpdateAutotuneEnableState();
                UpdateApplyTestSignalEnableState();
                UpdateApplyTestsignalText();
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            if (IdentificationViewExpanded)
            {
                IdentificationViewModel.Show();
            }

            if (ControllerDesignViewExpanded)
            {
                ControllerDesignViewModel.Show();
            }

            if (TestSignalViewExpanded)
            {
                // The test-signal section can be expanded even though no child exists, so the null
                // check is still needed.
                if (TestSignalViewModel != null)
                {
                    TestSignalViewModel.Show();
                }
            }

            return base.Show();
        }

        /// <summary>
        /// Hides children according to the expansion flags at the time of the call, then detaches
        /// from the manager's events.
        /// </summary>
        public override bool Hide()
        {
            if (IdentificationViewExpanded)
            {
                IdentificationViewModel.Hide();
            }

            if (ControllerDesignViewExpanded)
            {
                ControllerDesignViewModel.Hide();
            }

            if (TestSignalViewExpanded)
            {
                if (TestSignalViewModel != null)
                {
                    TestSignalViewModel.Hide();
                }
            }

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnRegulationTuningManagerSystemIdentificationStateChanged;
            }

            return base.Hide();
        }

        /// <summary>
        /// Autotune is allowed only when the manager state is known, neither identification nor
        /// verification is Started, identification is valid, and the test-signal child is absent or
        /// valid. Example: manager Stopped, identification Undefined, verification Stopped, valid
        /// identification and no test child gives true; verification Started gives false.
        /// </summary>
        private void UpdateAutotuneEnableState()
        {
            IsAutotuneEnabled = 
                (TuningManagerState != RegulationTuningManagerState.Undefined) &&
                (TuningIdentificationState != SystemIdentificationState.Started) &&
                (TuningVerificationState != ControlLoopVerificationState.Started) &&
                IdentificationViewModel.IsValid &&
                (TestSignalViewModel == null || TestSignalViewModel.IsValid);
        }

        /// <summary>
        /// A Started verification allows the button even when the manager state is Undefined, so a
        /// running test signal can still be stopped. An identification run in progress always
        /// blocks it. Controller design validity is required here, while identification validity is
        /// not.
        /// </summary>
        private void UpdateApplyTestSignalEnableState()
        {
            IsApplyTestsignalEnabled =
                ((TuningManagerState != RegulationTuningManagerState.Undefined) || (TuningVerificationState == ControlLoopVerificationState.Started)) &&
                (TuningIdentificationState != SystemIdentificationState.Started) &&
                (TestSignalViewModel == null || TestSignalViewModel.IsValid) &&
                ControllerDesignViewModel.IsValid;
        }

        /// <summary>
        /// The label follows only the verification state: Started shows the stop text, and any
        /// other value shows the apply text, matching the toggle in OnButtonApplyTestSignalClicked.
        /// </summary>
        private void UpdateApplyTestsignalText()
        {
            if (TuningVerificationState == ControlLoopVerificationState.Started)
            {
                StartTestSignalButtonText =
                    (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStopTestSignal];
            }
            else
            {
                StartTestSignalButtonText =
                    (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelApplyTestSignal];
            }
        }
    }
}
