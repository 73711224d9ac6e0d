/*
 * Drives the recorder panel's settings area by lazily creating sub view models for channel
 * selection, triggers, data sampling, display mode and cursor, and re-raising trigger and
 * total-time changes from the sampling and triggers pages as its own events. Showing it reads the
 * manager and control state from the data recorder manager proxy, subscribes to the proxy's
 * state-change events and enables or disables channel and trigger selection. Hiding it
 * unsubscribes and passes the current configuration back through the proxy.
 * InitDataRecorderConfiguration hands a configuration to the triggers and sampling pages and then
 * opens the view.
 */
using System;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Cursor;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.DisplayMode;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Sampling;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings
{
    public class SettingsViewModel : UiElementViewModel
    {
        /// <summary>
        /// May be null. Every method that reads manager or control state checks it first and then
        /// does nothing, and Hide uses a null-conditional call. CreateDataSamplingViewModel passes
        /// it on unchecked.
        /// </summary>
        private readonly DataRecorderManagerProxy _dataRecorderManagerProxy;
        /// <summary>
        /// Starts true while _closeSettingsView starts false. ShowSettingsView and the close
        /// handler always set the two flags to opposite values, so only one of the open and close
        /// commands applies at a time.
        /// </summary>
        private bool _openSettingsView = true;
        private ICommand _buttonOpenSettingsViewClickedCommand;
        private ICommand _buttonCloseSettingsViewClickedCommand;
        private ICommand _channelSelectionViewExpandedCommand;
        private ICommand _triggersViewExpandedCommand;
        private ICommand _dataSamplingViewExpandedCommand;
        private ICommand _displayModeExpandedCommand;
        private ICommand _cursorExpandedCommand;

        private bool _closeSettingsView;
        /// <summary>
        /// Of the expansion flags, only the data sampling and triggers flags decide what
        /// ShowExpandedPages and HideExpandedPages do. Nothing in this class sets any of them back
        /// to false.
        /// </summary>
        private bool _channelSelectionViewExpanded = true;
        private bool _triggersViewExpanded = true;
        private bool _dataSamplingViewExpanded = true;
        private bool _isConfigurationChangeAllowed;
        private bool _displayModeExpanded = false;
        private bool _cursorExpanded = true;
        private CommunicationStatus _communicationStatus;

        /// <summary>
        /// Stays null until InitDataRecorderConfiguration runs, and becomes null again after
        /// ResetDataRecorderConfiguration. Hide passes it to the proxy in either case.
        /// </summary>
        private DataRecorderConfigurationProxy _dataRecorderConfiguration;
        private DataSamplingViewModel _dataSamplingViewModel;
        private DisplayModeViewModel _displayModeViewModel;
        private ChannelSelectionViewModel _channelSelectionViewModel;
        private TriggersViewModel _triggersViewModel;
        private CursorViewModel _cursorViewModel;

        public FixDivPlotModel PlotModel { get; private set; }

        public DataRecorderConfigurationProxy DataRecorderConfiguration
        {
            get { return _dataRecorderConfiguration; }
        }

        /// <summary>
        /// Gives the child a priority one higher than this view model's own Priority.
        /// </summary>
        private ChannelSelectionViewModel CreateChannelSelectionViewModel()
        {
            var result = new ChannelSelectionViewModel(RecorderPanelViewModel, Priority + 1);
            result.InitParent(this, false);

            return result;
        }

        public ChannelSelectionViewModel ChannelSelectionViewModel
        {
            // Created on first access from RecorderPanelViewModel. If Parent is not yet a
            // RecorderPanelViewModel at that moment, null is passed and the instance is still
            // cached.
            get { return _channelSelectionViewModel ?? (_channelSelectionViewModel = CreateChannelSelectionViewModel()); }
        }

        public DataSamplingViewModel CreateDataSamplingViewModel()
        {
            // Reading TriggersViewModel here creates the triggers page first if it does not exist
            // yet. The sampling page therefore always receives the same triggers instance that
            // this class exposes.
            var result = new DataSamplingViewModel(_dataRecorderManagerProxy, TriggersViewModel);
            result.InitParent(this, false);

            return result;
        }

        public DataSamplingViewModel DataSamplingViewModel
        {
            get { return _dataSamplingViewModel ?? (_dataSamplingViewModel = CreateDataSamplingViewModel()); }
        }

        public DisplayModeViewModel DisplayModeViewModel
        {
            // An instance created by the getter raises no property change. Only assigning through
            // the setter notifies the view.
            get { return _displayModeViewModel ?? (_displayModeViewModel = new DisplayModeViewModel(PlotModel)); }
            set
            {
                _displayModeViewModel = value;
                OnPropertyChanged("DisplayModeViewModel");
            }
        }

        /// <summary>
        /// Null whenever Parent is unset or has another type. Child creation and
        /// CanSamplingBeStarted depend on this.
        /// </summary>
        public RecorderPanelViewModel RecorderPanelViewModel { get { return Parent as RecorderPanelViewModel; } }

        private TriggersViewModel CreateTriggersViewModel()
        {
            // The triggers page receives both the panel and this settings view model.
            var result = new TriggersViewModel(RecorderPanelViewModel, this);
            result.InitParent(this, false);

            return result;
        }

        public TriggersViewModel TriggersViewModel
        {
            get { return _triggersViewModel ?? (_triggersViewModel = CreateTriggersViewModel()); }
        }

        public CursorViewModel CursorViewModel
        {
            // Built on the same PlotModel as the display mode page. Reset reaches it here to
            // switch the cursor off.
            get { return _cursorViewModel ?? (_cursorViewModel = new CursorViewModel(PlotModel)); }
            set
            {
                _cursorViewModel = value;
                OnPropertyChanged("CursorViewModel");
            }
        }

        public bool OpenSettingsView
        {
            get { return _openSettingsView; }
            set
            {
                _openSettingsView = value;
                OnPropertyChanged("OpenSettingsView");
            }
        }

        public bool CloseSettingsView
        {
            get { return _closeSettingsView; }
            set
            {
                _closeSettingsView = value;
                OnPropertyChanged("CloseSettingsView");
            }
        }

        public bool ChannelSelectionViewExpanded
        {
            get { return _channelSelectionViewExpanded; }
            set
            {
                _channelSelectionViewExpanded = value;
                OnPropertyChanged("ChannelSelectionViewExpanded");
            }
        }

        public bool TriggersViewExpanded
        {
            get { return _triggersViewExpanded; }
            set
            {
                _triggersViewExpanded = value;
                OnPropertyChanged("TriggersViewExpanded");
            }
        }

        public bool DataSamplingViewExpanded
        {
            get { return _dataSamplingViewExpanded; }
            set
            {
                _dataSamplingViewExpanded = value;
                OnPropertyChanged("DataSamplingViewExpanded");
            }
        }

        public bool DisplayModeExpanded
        {
            get { return _displayModeExpanded; }
            set
            {
                _displayModeExpanded = value;
                OnPropertyChanged("DisplayModeExpanded");
            }
        }

        public bool CursorExpanded
        {
            get { return _cursorExpanded; }
            set
            {
                _cursorExpanded = value;
                OnPropertyChanged("CursorExpanded");
            }
        }

        public CommunicationStatus CommunicationStatus
        {
            get { return _communicationStatus; }
            set
            {
                _communicationStatus = value;
                OnPropertyChanged("CommunicationStatus");
            }
        }

        /// <summary>
        /// Written from two paths: the manager-state switch and EnableControlsSelection, and the
        /// last write wins. Example: with the manager Online the switch sets true, but a Running
        /// control state then calls EnableControlsSelection(false), which sets it to false.
        /// </summary>
        public bool IsConfigurationChangeAllowed
        {
            get { return _isConfigurationChangeAllowed; }
            set
            {
                _isConfigurationChangeAllowed = value;
                OnPropertyChanged("IsConfigurationChangeAllowed");
            }
        }

        public ICommand ButtonOpenSettingsViewClickedCommand
        {
            get
            {
                // Each command is built once and cached. Its can-execute delegate returns true, so
                // the command is never disabled by its own state.
                return _buttonOpenSettingsViewClickedCommand ?? (_buttonOpenSettingsViewClickedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnButtonOpenSettingsViewClicked, () => { return true; }));
            }
        }

        public ICommand ButtonCloseSettingsViewClickedCommand
        {
            get
            {
                return _buttonCloseSettingsViewClickedCommand ?? (_buttonCloseSettingsViewClickedCommand =
                        new MvvmFramework.Commands.DelegateCommand(OnButtonCloseSettingsViewClicked, () => { return true; }));
            }
        }

        public ICommand ChannelSelectionViewExpandedCommand
        {
            get
            {
                return _channelSelectionViewExpandedCommand ?? (_channelSelectionViewExpandedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnChannelSelectionViewExpanded, () => { return true; }));
            }
        }

        public ICommand TriggersViewExpandedCommand
        {
            get
            {
                return _triggersViewExpandedCommand ?? (_triggersViewExpandedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnTriggersViewExpanded, () => { return true; }));
            }
        }

        public ICommand DataSamplingViewExpandedCommand
        {
            get
            {
                return _dataSamplingViewExpandedCommand ?? (_dataSamplingViewExpandedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnDataSamplingViewExpanded, () => { return true; }));
            }
        }

        public ICommand DisplayModeExpandedCommand
        {
            get
            {
                return _displayModeExpandedCommand ?? (_displayModeExpandedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnDisplayModeExpanded, () => { return true; }));
            }
        }

        public ICommand CursorExpandedCommand
        {
            get
            {
                return _cursorExpandedCommand ?? (_cursorExpandedCommand =
                    new MvvmFramework.Commands.DelegateCommand(OnCursorExpanded, () => { return true; }));
            }
        }

        /// <summary>
        /// No sub view model is created here; each one appears on first access to its property.
        /// PlotModel must be set before DisplayModeViewModel or CursorViewModel is first read,
        /// because both capture it when they are created.
        /// </summary>
        public SettingsViewModel(FixDivPlotModel plotModel, DataRecorderManagerProxy dataRecorderManagerProxy)
            : base("SettingsViewModel")
        {
            PlotModel = plotModel;
            _dataRecorderManagerProxy = dataRecorderManagerProxy;
        }

        /// <summary>
        /// TriggerChanged and TotalTimeChanged are re-raised from the triggers and sampling pages
        /// with this object as sender, and only while ShowExpandedPages has subscribed to those
        /// pages.
        /// </summary>
        public event EventHandler TriggerChanged;
        public event EventHandler TotalTimeChanged;
        public event EventHandler<GenericEventArgs<RecorderVariableViewModel>> RecorderVariableChanged;

        /// <summary>
        /// The proxy calls these two handlers only between RegisterForDataRecorderEvents in Show
        /// and UnRegisterDataRecorderEvents in Hide.
        /// </summary>
        private void OnDataRecorderManagerControlStateChange(object sender,
                                                            DataRecorderControlStateChangedEventArgs e)
        {
            UpdateDataRecorderControlState(e.NewState);
        }

        private void OnDataRecorderManagerManagerStateChange(object sender,
                                                             DataRecorderManagerStateChangedEventArgs e)
        {
            UpdateDataRecorderManagerState(e.NewState);
        }

        private void OnButtonOpenSettingsViewClicked()
        {
            ShowSettingsView();
        }

        /// <summary>
        /// ShowExpandedPages runs here and again inside Show. The unsubscribe-then-subscribe
        /// pattern in ShowExpandedPages keeps that from attaching the forwarding handlers twice.
        /// </summary>
        private void ShowSettingsView()
        {
            OpenSettingsView = false;
            CloseSettingsView = true;

            ShowExpandedPages();
            Show();
        }

        /// <summary>
        /// Mirrors ShowSettingsView. Hide calls HideExpandedPages a second time, where removing an
        /// already-removed handler does nothing.
        /// </summary>
        private void OnButtonCloseSettingsViewClicked()
        {
            OpenSettingsView = true;
            CloseSettingsView = false;

            HideExpandedPages();
            Hide();
        }

        /// <summary>
        /// Each expand handler hides the sampling and triggers pages, sets its flag, then shows
        /// them again. That cycle detaches and reattaches the forwarding handlers and re-shows
        /// whichever of the two pages is flagged expanded.
        /// </summary>
        private void OnDisplayModeExpanded()
        {
            HideExpandedPages();

            DisplayModeExpanded = true;

            ShowExpandedPages();
        }

        private void OnCursorExpanded()
        {
            HideExpandedPages();

            CursorExpanded = true;

            ShowExpandedPages();
        }

        private void OnDataSamplingViewExpanded()
        {
            HideExpandedPages();

            DataSamplingViewExpanded = true;

            ShowExpandedPages();
        }

        private void OnTriggersViewExpanded()
        {
            HideExpandedPages();

            TriggersViewExpanded = true;

            ShowExpandedPages();
        }

        private void OnChannelSelectionViewExpanded()
        {
            HideExpandedPages();

            ChannelSelectionViewExpanded = true;

            ShowExpandedPages();
        }

        /// <summary>
        /// Copying the delegate to a local first means a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnTriggerChanged()
        {
            EventHandler handler = TriggerChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTotalTimeChanged()
        {
            EventHandler handler = TotalTimeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// These private overloads have the EventHandler signature so they can be attached to the
        /// subpages' events. Each one calls the parameterless raiser, which then fires this class's
        /// event.
        /// </summary>
        private void OnTriggerChanged(object sender, EventArgs eventArgs)
        {
            OnTriggerChanged();
        }

        private void OnTotalTimeChanged(object sender, EventArgs eventArgs)
        {
            OnTotalTimeChanged();
        }

        /// <summary>
        /// Protected internal, so other code in this assembly can raise RecorderVariableChanged
        /// through this object with its own event arguments.
        /// </summary>
        protected internal virtual void OnRecorderVariableChanged(GenericEventArgs<RecorderVariableViewModel> e)
        {
            EventHandler<GenericEventArgs<RecorderVariableViewModel>> handler = RecorderVariableChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region UiElement members

        /// <summary>
        /// Control state is applied after manager state so that EnableControlsSelection decides
        /// IsConfigurationChangeAllowed last. UpdateSubpages then resets selection using only the
        /// Running test. Example: with control state Undefined, selection is first disabled, then
        /// UpdateSubpages (not Running) enables channel and trigger selection again, while
        /// IsConfigurationChangeAllowed stays false.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            UpdateDataRecorderManagerState();
            UpdateDataRecorderControlState();
            RegisterForDataRecorderEvents();
            UpdateSubpages();
            ShowExpandedPages();

            return result;
        }

        /// <summary>
        /// Proxy events are detached before the configuration is pushed. The pushed value is null
        /// if no configuration was initialized or it was reset.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();

            UnRegisterDataRecorderEvents();

            _dataRecorderManagerProxy?.UpdateCustomRecorderConfiguration(DataRecorderConfiguration);

            HideExpandedPages();

            return result;
        }

        /// <summary>
        /// Only sub view models that already exist are reset. The backing fields are checked
        /// directly so that release does not create pages just to reset them.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            ResetTriggerAttributes();
            ResetActiveVariables();

            return base.Release(source, mode);
        }
       #endregion   //UiElement members

        /// <summary>
        /// The field is stored before the subpages are initialized, so DataRecorderConfiguration
        /// already returns it while they run. ShowSettingsView then opens the view, which goes
        /// through Show and its state queries.
        /// </summary>
        public void InitDataRecorderConfiguration(DataRecorderConfigurationProxy configuration)
        {
            _dataRecorderConfiguration = configuration;

            TriggersViewModel.InitDataRecorderConfiguration(configuration);
            DataSamplingViewModel.InitDataRecorderConfiguration(configuration);

            ShowSettingsView();
        }

        /// <summary>
        /// Only the field is cleared. The triggers and sampling pages keep whatever configuration
        /// they were given.
        /// </summary>
        public void ResetDataRecorderConfiguration()
        {
            _dataRecorderConfiguration = null;
        }

        public void UpdateInvalidSettings()
        {
            // The property getter creates the sampling page if needed, so this call always reaches
            // an instance.
            DataSamplingViewModel?.UpdateInvalidSettings();
        }

        private void UpdateDataRecorderManagerState()
        {
            if (_dataRecorderManagerProxy != null)
            {
                DataRecorderManagerProxy.DataRecorderManagerState managerState;
                _dataRecorderManagerProxy.GetManagerState(out managerState);

                UpdateDataRecorderManagerState(managerState);
            }
        }

        /// <summary>
        /// WaitForInit, and any value not listed, leaves IsConfigurationChangeAllowed unchanged.
        /// </summary>
        private void UpdateDataRecorderManagerState(DataRecorderManagerProxy.DataRecorderManagerState status)
        {
            switch (status)
            {
                case DataRecorderManagerProxy.DataRecorderManagerState.Undefined:
                case DataRecorderManagerProxy.DataRecorderManagerState.Offline:
                    IsConfigurationChangeAllowed = false;
                    break;

                case DataRecorderManagerProxy.DataRecorderManagerState.Ready:
                case DataRecorderManagerProxy.DataRecorderManagerState.Online:
                    IsConfigurationChangeAllowed = true;
                    break;

                case DataRecorderManagerProxy.DataRecorderManagerState.WaitForInit:
                    break;
            }
        }

        private void UpdateDataRecorderControlState()
        {
            if (_dataRecorderManagerProxy != null)
            {
                DataRecorderManagerProxy.DataRecorderControlState controlState;
                _dataRecorderManagerProxy.GetControlState(out controlState);

                UpdateDataRecorderControlState(controlState);
            }
        }

        /// <summary>
        /// Queries the proxy again on each call rather than using a cached state. Returns false
        /// when the proxy is null.
        /// </summary>
        private bool IsDataRecorderManagerOperational()
        {
            bool result = false;

            if (_dataRecorderManagerProxy != null)
            {
                DataRecorderManagerProxy.DataRecorderManagerState managerState;
                _dataRecorderManagerProxy.GetManagerState(out managerState);

                if (managerState == DataRecorderManagerProxy.DataRecorderManagerState.Ready ||
                     managerState == DataRecorderManagerProxy.DataRecorderManagerState.Online)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Example: enable is true but the manager reports Offline, so channel and trigger
        /// selection are enabled while IsConfigurationChangeAllowed becomes false.
        /// </summary>
        private void EnableControlsSelection(bool enable)
        {
            ChannelSelectionViewModel.EnableChannelsSelection(enable);

            TriggersViewModel.IsSelectionEnabled = enable;

            IsConfigurationChangeAllowed = enable && IsDataRecorderManagerOperational();
        }

        /// <summary>
        /// Any control state not listed changes nothing here.
        /// </summary>
        private void UpdateDataRecorderControlState(DataRecorderManagerProxy.DataRecorderControlState state)
        {
            switch (state)
            {
                case DataRecorderManagerProxy.DataRecorderControlState.Undefined:
                case DataRecorderManagerProxy.DataRecorderControlState.Running:
                    EnableControlsSelection(false);
                    break;

                case DataRecorderManagerProxy.DataRecorderControlState.Stopped:
                case DataRecorderManagerProxy.DataRecorderControlState.Triggered:
                    EnableControlsSelection(true);
                    break;
            }
        }

        private void RegisterForDataRecorderEvents()
        {
            if (_dataRecorderManagerProxy != null)
            {
                _dataRecorderManagerProxy.ManagerStateChange += OnDataRecorderManagerManagerStateChange;
                _dataRecorderManagerProxy.ControlStateChange += OnDataRecorderManagerControlStateChange;
            }
        }

        /// <summary>
        /// Unlike UpdateDataRecorderControlState, only Running disables selection here, and
        /// IsConfigurationChangeAllowed is not touched. With no proxy, selection stays as it was.
        /// </summary>
        private void UpdateSubpages()
        {
            if (_dataRecorderManagerProxy != null)
            {
                DataRecorderManagerProxy.DataRecorderControlState controlState;
                _dataRecorderManagerProxy.GetControlState(out controlState);

                if (controlState == DataRecorderManagerProxy.DataRecorderControlState.Running)
                {
                    ChannelSelectionViewModel.EnableChannelsSelection(false);
                    TriggersViewModel.IsSelectionEnabled = false;
                }
                else
                {
                    ChannelSelectionViewModel.EnableChannelsSelection(true);
                    TriggersViewModel.IsSelectionEnabled = true;
                }
            }
        }

        private void ResetActiveVariables()
        {
            if (_channelSelectionViewModel != null)
            {
                _channelSelectionViewModel.ResetActiveVariables();
            }
        }

        private void ResetTriggerAttributes()
        {
            if (_triggersViewModel != null)
            {
                _triggersViewModel.ResetAttributes();
            }
        }

        private void UnRegisterDataRecorderEvents()
        {
            if (_dataRecorderManagerProxy != null)
            {
                _dataRecorderManagerProxy.ManagerStateChange -= OnDataRecorderManagerManagerStateChange;
                _dataRecorderManagerProxy.ControlStateChange -= OnDataRecorderManagerControlStateChange;
            }
        }

        /// <summary>
        /// Without a series argument, null is passed on to the channel selection page.
        /// </summary>
        public void AddChannel(DataRecorderChannelProxy channelProxy)
        {
            ChannelSelectionViewModel.AddChannel(channelProxy, null);
        }

        public void AddChannel(DataRecorderChannelProxy channelProxy, FixDivLineSeries serie)
        {
            ChannelSelectionViewModel.AddChannel(channelProxy, serie);
        }

        /// <summary>
        /// The getter creates the channel page when absent, so the channel update always runs.
        /// </summary>
        public void UpdateChannel(uint channelIndex)
        {
            ChannelSelectionViewModel?.UpdateChannel(channelIndex);
        }

        public void Update()
        {
            UpdateSubpages();
        }

        public void ReleaseAllChannels()
        {
            ChannelSelectionViewModel.ReleaseAllChannels();
        }

        /// <summary>
        /// Touching both properties creates the channel and cursor view models if they do not exist
        /// yet.
        /// </summary>
        public void Reset()
        {
            ChannelSelectionViewModel.DeleteAllChannels();

            CursorViewModel.IsCursorActive = false;
        }

        public bool AreChannelsInitialized()
        {
            return ChannelSelectionViewModel.AreChannelsInitialized();
        }

        /// <summary>
        /// Returns true only when the panel reports DataRecorderStopped and IsAnyChannelsNotNone
        /// returns true. It returns false when this view model has no RecorderPanelViewModel
        /// parent.
        /// </summary>
        public bool CanSamplingBeStarted()
        {
            bool isStartAvailable = false;

            if (ChannelSelectionViewModel != null && RecorderPanelViewModel != null)
            {
                isStartAvailable = RecorderPanelViewModel.DataRecorderStopped &&
                                  ChannelSelectionViewModel.IsAnyChannelsNotNone();
            }

            return isStartAvailable;
        }

        /// <summary>
        /// Detaching before hiding stops hidden pages from forwarding TotalTimeChanged or
        /// TriggerChanged through this object.
        /// </summary>
        private void HideExpandedPages()
        {
            if (DataSamplingViewExpanded)
            {
                DataSamplingViewModel.TotalTimeChanged -= OnTotalTimeChanged;
                DataSamplingViewModel.Hide();
            }

            if (TriggersViewExpanded)
            {
                TriggersViewModel.TriggerChanged -= OnTriggerChanged;
                TriggersViewModel.Hide();
            }
        }

        private void ShowExpandedPages()
        {
            if (DataSamplingViewExpanded)
            {
                // Removing before adding leaves exactly one subscription however often
                // ShowExpandedPages runs, for example once from ShowSettingsView and again from
                // Show.
                DataSamplingViewModel.TotalTimeChanged -= OnTotalTimeChanged;
                DataSamplingViewModel.TotalTimeChanged += OnTotalTimeChanged;
                DataSamplingViewModel.Show();
            }

            if (TriggersViewExpanded)
            {
                TriggersViewModel.TriggerChanged -= OnTriggerChanged;
                TriggersViewModel.TriggerChanged += OnTriggerChanged;
                TriggersViewModel.Show();
            }
        }
    }
}
