/*
 * Drives the recorder panel footer's Start, Stop and Force Trigger buttons through three commands
 * and four bool flags that views can bind to. The flags change from three sources: data recorder
 * manager events, which are subscribed in Show and removed in Hide; the outcome of each button's
 * call on the parent RecorderPanelViewModel; and the sampling settings, which are asked whether
 * Start is allowed. FooterSupported follows the manager state, with Online meaning true, and
 * setting it recomputes the three button flags from the parent panel. Show and Hide have to be
 * called in pairs so that the event handlers stay attached only once.
 */
using System.Windows.Input;

using CommonNetLib.DashboardFramework.Panels.RecorderPanel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
using CommonNetLib.MvvmFramework;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Footer
{
    /// <remarks>
    /// View-Model of <see cref="RecorderPanelFooterView"/>.
    /// </remarks>
    /// 

    public class RecorderPanelFooterViewModel : DashboardFramework.BaseClasses.UiElement.UiElementViewModel
    {
        #region Fields

        /// <summary>
        /// May be null; every use is guarded, and in that case the footer never reacts to manager
        /// state.
        /// </summary>
        private readonly DataRecorderManagerProxy _dataRecorderManager;
        private ICommand _buttonStartClickedCommand;
        private ICommand _buttonStopClickedCommand;
        private ICommand _buttonForceTriggerClickedCommand;
        private bool _footerSupported;
        private bool _startSupported;
        private bool _stopSupported;
        private bool _forceTriggerSupported;

        #endregion

        #region Constructor

        /// <remarks>
        /// Default Constructor.
        /// </remarks>
        public RecorderPanelFooterViewModel(DataRecorderManagerProxy dataRecorderManager, SettingsViewModel settingsViewModel)
            : base("RecorderPanelFooter")
        {
            _dataRecorderManager = dataRecorderManager;
            SettingsViewModel = settingsViewModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Used by CanSamplingBeStarted, whereas UpdateButtonStates asks the parent panel's own
        /// SettingsViewModel instead.
        /// </summary>
        public SettingsViewModel SettingsViewModel { get; set; }

        /// <summary>
        /// The parent of this view model (Mvvm pattern).
        /// </summary>
        public RecorderPanelViewModel RecorderPanelViewModel
        {
            get
            {
                // Null until a parent is set, or when the parent is some other view model;
                // UpdateButtonStates then does nothing.
                return Parent as RecorderPanelViewModel;
            }
        }

        /// <remarks>
        /// Footer Support State
        /// </remarks>
        public bool FooterSupported
        {
            get
            {
                return _footerSupported;
            }
            set
            {
                // The value is stored before UpdateButtonStates runs, and the button flags are
                // recomputed whether the footer becomes supported or not. Listeners therefore hear
                // about the button flags before FooterSupported itself.
                _footerSupported = value;
                UpdateButtonStates();
                OnPropertyChanged("FooterSupported");
            }
        }

        /// <remarks>
        /// Start button support state
        /// </remarks>
        public bool StartSupported
        {
            get
            {
                return _startSupported;
            }
            set
            {
                _startSupported = value;
                OnPropertyChanged("StartSupported");
            }
        }

        /// <remarks>
        /// Stop button support state
        /// </remarks>
        public bool StopSupported
        {
            get
            {
                return _stopSupported;
            }
            set
            {
                _stopSupported = value;
                OnPropertyChanged("StopSupported");
            }
        }

        /// <remarks>
        /// Force Trigger button support state
        /// </remarks>
        public bool ForceTriggerSupported
        {
            get
            {
                return _forceTriggerSupported;
            }
            set
            {
                _forceTriggerSupported = value;
                OnPropertyChanged("ForceTriggerSupported");
            }
        }

        /// <summary>
        /// Command object for button request.
        /// Command is started when Start button is clicked.
        /// </summary>
        /// <remarks>
        /// Start button command.
        /// </remarks>
        public ICommand ButtonStartClickedCommand
        {
            get
            {
                // Created on first access and reused afterwards. Its can-execute is always true,
                // so the command itself never disables the button.
                return _buttonStartClickedCommand ?? (_buttonStartClickedCommand = new DelegateCommand(OnButtonStartClicked, () => true));
            }
        }

        /// <summary>
        /// Command object for button request.
        /// Command is started when Stop button is clicked.
        /// </summary>
        /// <remarks>
        /// Stop button command.
        /// </remarks>
        public ICommand ButtonStopClickedCommand
        {
            get
            {
                return _buttonStopClickedCommand ?? (_buttonStopClickedCommand = new DelegateCommand(OnButtonStopClicked, () => true));
            }
        }

        /// <summary>
        /// Command object for button request.
        /// Command is started when Force Trigger button is clicked.
        /// </summary>
        /// <remarks>
        /// Force Trigger button command.
        /// </remarks>
        public ICommand ButtonForceTriggerClickedCommand
        {
            get
            {
                return _buttonForceTriggerClickedCommand ?? (_buttonForceTriggerClickedCommand = new DelegateCommand(OnButtonForceTriggerClicked, () => true));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Maps the manager state the same way as UpdateCommunicationStatus, so the two switches
        /// need to stay alike. A state that is not listed leaves FooterSupported as it was.
        /// </summary>
        private void OnDataRecorderManagerManagerStateChange(object sender, DataRecorderManagerStateChangedEventArgs e)
        {
            switch (e.NewState)
            {
                case DataRecorderManagerProxy.DataRecorderManagerState.Undefined:
                case DataRecorderManagerProxy.DataRecorderManagerState.Ready:
                case DataRecorderManagerProxy.DataRecorderManagerState.Offline:
                    FooterSupported = false;
                    break;

                case DataRecorderManagerProxy.DataRecorderManagerState.Online:
                    FooterSupported = true;
                    break;
            }
        }

        /// <summary>
        /// The control state sets the three button flags directly, regardless of FooterSupported.
        /// </summary>
        private void OnDataRecorderManagerControlStateChange(object sender, DataRecorderControlStateChangedEventArgs e)
        {
            switch (e.NewState)
            {
                // Undefined is treated like Stopped, so Start is offered again if the
                // settings allow it, and Stop and Force Trigger are turned off.
                case DataRecorderManagerProxy.DataRecorderControlState.Stopped:
                case DataRecorderManagerProxy.DataRecorderControlState.Undefined:
                    StartSupported = CanSamplingBeStarted();
                    ForceTriggerSupported = false;
                    StopSupported = false;
                    break;

                // Running is the only state here that turns Stop and Force Trigger on; states that
                // are not listed change nothing.
                case DataRecorderManagerProxy.DataRecorderControlState.Running:
                    StartSupported = false;
                    ForceTriggerSupported = true;
                    StopSupported = true;
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The current manager state is read first so the footer is correct before any event
        /// arrives. Each call adds the handlers again, and only Hide removes them.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            if (_dataRecorderManager != null)
            {
                UpdateCommunicationStatus();
                _dataRecorderManager.ManagerStateChange += OnDataRecorderManagerManagerStateChange;
                _dataRecorderManager.ControlStateChange += OnDataRecorderManagerControlStateChange;
            }
            return result;
        }

        private void UpdateCommunicationStatus()
        {
            if (_dataRecorderManager != null)
            {
                DataRecorderManagerProxy.DataRecorderManagerState state;
                _dataRecorderManager.GetManagerState(out state);

                switch (state)
                {
                    case DataRecorderManagerProxy.DataRecorderManagerState.Undefined:
                    case DataRecorderManagerProxy.DataRecorderManagerState.Ready:
                    case DataRecorderManagerProxy.DataRecorderManagerState.Offline:
                        FooterSupported = false;
                        break;

                    case DataRecorderManagerProxy.DataRecorderManagerState.Online:
                        FooterSupported = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Stop and Force Trigger both mirror the parent's DataRecorderRunning, while Start comes
        /// from the parent's settings. With no parent, or no settings on it, all three flags keep
        /// their values.
        /// </summary>
        public void UpdateButtonStates()
        {
            if (RecorderPanelViewModel != null && RecorderPanelViewModel.SettingsViewModel != null)
            {
                StartSupported = RecorderPanelViewModel.SettingsViewModel.CanSamplingBeStarted();
                StopSupported = RecorderPanelViewModel.DataRecorderRunning;
                ForceTriggerSupported = RecorderPanelViewModel.DataRecorderRunning;
            }
        }

        /// <summary>
        /// Removes exactly the handlers that Show added, so a hidden footer no longer reacts to
        /// manager events.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();

            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.ManagerStateChange -= OnDataRecorderManagerManagerStateChange;
                _dataRecorderManager.ControlStateChange -= OnDataRecorderManagerControlStateChange;
            }
            return result;
        }

        private void OnButtonStartClicked()
        {
            // The flags move to the running layout only when the parent reports that Start
            // succeeded; on failure the buttons stay as they were.
            if (RecorderPanelViewModel.Start())
            {
                StartSupported = false;
                StopSupported = true;
                ForceTriggerSupported = true;
            }
        }

        private void OnButtonStopClicked()
        {
            if (RecorderPanelViewModel.Stop())
            {
                // After a successful stop, Start is offered again only if the settings allow
                // sampling.
                StartSupported = CanSamplingBeStarted();
                StopSupported = false;
                ForceTriggerSupported = false;
            }
        }

        private void OnButtonForceTriggerClicked()
        {
            // Only Force Trigger is turned off. It stays off until a Running control state or
            // UpdateButtonStates turns it on again.
            if (RecorderPanelViewModel.ForceTrigger())
            {
                ForceTriggerSupported = false;
            }
        }

        public bool CanSamplingBeStarted()
        {
            // Without a SettingsViewModel, sampling counts as not startable, so Start stays off.
            bool canStart = false;

            if (SettingsViewModel != null)
            {
                canStart = SettingsViewModel.CanSamplingBeStarted();
            }

            return canStart;
        }
        #endregion
    }
}
