/*
 * View model base for a mode panel's enable and quick-stop buttons, combining axis device-state
 * commands with the drive's digital input functionality parameters. In Maximized mode, Initialize
 * connects one functionality selection parameter per digital input and subscribes to its changes.
 * Show and Hide start and stop their Low-priority auto update, and Release in Maximized mode
 * disconnects them. Each change raises UpdateControlButtonsState on the dispatcher captured in the
 * constructor. Derived panels use the protected helpers to read the drive enable and quick stop
 * assignments, update button state and labels, and switch the device state. A failed state change
 * shows an error box naming the digital input assigned the matching functionality.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.MvvmFramework;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.BaseClasses
{
    public class ModePanelControlViewModel : UiElementViewModel
    {
        #region Constant Declarations

        /// <summary>
        /// Compared against each digital input's functionality selection value: an input whose
        /// value equals DriveEnable counts as the drive enable input, and one equal to QuickStop as
        /// the quick stop input. Both are also passed into the error path to find which input
        /// carries that functionality.
        /// </summary>
        private const long DriveEnable = 27; //0x001B
        private const long QuickStop = 28;   //0x001C

        #endregion

        #region Private Declarations

        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        
        private bool _isCheckedButtonQuickStop;
        private bool _isEnabledButtonEnable;
        private bool _isEnabledButtonQuickStop;

        /// <summary>
        /// Filled only by InitDigitalInputFunctionalityConnection and always reached through
        /// FunctionalityConnections, which creates the list on first use.
        /// </summary>
        private List<ViewConnectedParameterProxy> _functionalityConnections;

        //ResourceDictionary for resource keys
        private ResourceDictionary _resourceDictionary;

        //Value for label of 'Button_ControlModePanel_ButtonEnable'
        private string _contentButtonEnable;

        //Own dispatcher
        Dispatcher _uiDispatcher;

        #endregion

        #region Constructors

        /// <summary>
        /// Must run on the UI thread, since Dispatcher.CurrentDispatcher returns the dispatcher of
        /// the calling thread and change events are later marshalled to it. The resource dictionary
        /// is also loaded here, so the label properties can read it straight away.
        /// </summary>
        public ModePanelControlViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager, string uniqueId)
            : base(uniqueId)
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;

            //Remember dispatcher for 'ConnectViewModelParameters', because 'Initialize' is not called in UI thread
            _uiDispatcher = Dispatcher.CurrentDispatcher;

            InitResources();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the dispatcher captured at construction, which need not belong to the thread
        /// currently running.
        /// </summary>
        protected Dispatcher Dispatcher
        {
            get { return _uiDispatcher; }
        }

        /// <summary>
        /// Gets and sets whether 'Button_ControlModePanel_ButtonEnable' is enabled.
        /// </summary>
        public bool IsEnabledButtonEnable
        {
            get { return _isEnabledButtonEnable; }
            set
            {
                // Each of these setters raises PropertyChanged on every assignment, even when the
                // value has not changed.
                _isEnabledButtonEnable = value;
                OnPropertyChanged("IsEnabledButtonEnable");
            }
        }

        /// <summary>
        /// Gets and sets whether 'Button_ControlModePanel_ButtonQuickStop' is enabled.
        /// </summary>
        public bool IsEnabledButtonQuickStop
        {
            get { return _isEnabledButtonQuickStop; }
            set
            {
                _isEnabledButtonQuickStop = value;
                OnPropertyChanged("IsEnabledButtonQuickStop");
            }
        }

        /// <summary>
        /// Gets and sets whether 'Button_ControlModePanel_ButtonQuickStop' is checked.
        /// </summary>
        public bool IsCheckedButtonQuickStop
        {
            get { return _isCheckedButtonQuickStop; }
            set
            {
                _isCheckedButtonQuickStop = value;
                OnPropertyChanged("IsCheckedButtonQuickStop");
            }
        }

        /// <summary>
        /// Gets and sets the label for 'Button_ControlModePanel_ButtonEnable'
        /// </summary>
        public string ContentButtonEnable
        {
            get { return _contentButtonEnable; }
            set
            {
                _contentButtonEnable = value;
                OnPropertyChanged("ContentButtonEnable");
            }
        }

        /// <summary>
        /// These accessors give derived panels the same axis, status manager and connection manager
        /// that this class uses for connecting and for state changes.
        /// </summary>
        protected AxisProxy AxisProxy
        {
            get { return _axisProxy; }
        }

        protected IAxisInfo AxisInfo
        {
            get { return AxisProxy?.AxisInfo; }
        }

        protected AxisStatusManagerProxy StatusManager
        {
            get { return _statusManager; }
        }

        protected ParameterViewConnectionManagerProxy ConnectionManager
        {
            get { return _connectionManager; }
        }

        protected ResourceDictionary ResourceDictionary
        {
            get { return _resourceDictionary; }
        }

        //Contains all connections to digital input functionality parameters
        private List<ViewConnectedParameterProxy> FunctionalityConnections
        {
            // Created on first access, so callers never see null. Show, Hide, Release and
            // GetDigitalInputFunctionalities all share this one list.
            get { return _functionalityConnections ?? (_functionalityConnections = new List<ViewConnectedParameterProxy>()); }
        }

        #endregion

        #region Methods

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Connections are made only in Maximized mode; any other mode goes straight to
            // base.Initialize. If connecting fails, base.Initialize is skipped and false is
            // returned, and connections added before the failing input stay in the list until
            // Release.
            var success = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                success = ConnectViewModelParameters();
            }

            if (success)
            {
                base.Initialize(source, mode);
            }

            return success;
        }

        private bool ConnectViewModelParameters()
        {
            return InitDigitalInputFunctionalityConnection();
        }

        private bool InitDigitalInputFunctionalityConnection()
        {
            var success = true;

            // Without an axis proxy or its InputsOutputs nothing is connected, and the result is
            // still true.
            var ios = AxisProxy?.InputsOutputs;

            if (ios != null)
            {
                foreach (var di in ios.DigitalInputItems)
                {
                    ViewConnectedParameterProxy functionalityConnection;

                    // The loop stops at the first digital input that cannot be connected, so the
                    // inputs after it are never tried.
                    if (InitFunctionalityConnection(di, out functionalityConnection))
                    {
                        FunctionalityConnections.Add(functionalityConnection);
                    }
                    else
                    {
                        success = false;
                        break;
                    }
                }
            }

            return success;
        }
        
        private bool InitFunctionalityConnection(DigitalInputProxy digitalInput, out ViewConnectedParameterProxy functionalityConnection)
        {
            var success = false;
            functionalityConnection = null;
            ushort index;
            byte subIndex;

            // A connection is attempted only when a manager exists and the input has a
            // functionality selection parameter; otherwise the out value stays null and the result
            // is false.
            if ((ConnectionManager != null) && (GetFunctionalitySelectionAddress(digitalInput, out index, out subIndex)))
            {
                success = ConnectionManager.ConnectParameter(index, subIndex, out functionalityConnection);
            }

            if (success)
            {
                // Reads through this connection use the Cache access mode. The error path in
                // IsDigitalInputConfigured instead asks AxisProxy for an Online read of the same
                // parameter.
                functionalityConnection.ReadAccessMode = ReadAccessMode.Cache;
                functionalityConnection.Changed += OnFunctionalitySelectionChanged;
            }

            return success;
        }
        
        private bool GetFunctionalitySelectionAddress(DigitalInputProxy digitalInputProxy, out ushort index, out byte subIndex)
        {
            var success = false;
            index = 0;
            subIndex = 0;

            // A null input, or one without a functionality selection parameter, gives false with
            // index and sub index left at 0.
            if (digitalInputProxy?.FunctionalitySelectionParameter != null)
            {
                index = digitalInputProxy.FunctionalitySelectionParameter.Index;
                subIndex = digitalInputProxy.FunctionalitySelectionParameter.SubIndex;

                success = true;
            }

            return success;
        }

        private void InitResources()
        {
            // Builds a relative component URI inside the assembly that contains this class; for an
            // assembly named Lib it becomes /Lib;component/Themes/Generic.xaml.
            // GetExecutingAssembly names this code's assembly rather than a derived panel's, so
            // the theme comes from here even when the panel lives in another assembly.
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", 
                    Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
            };
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Only Maximized mode disconnects, matching Initialize. base.Release runs in every
            // mode, and its result is returned.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            ReleaseDigitalInputFunctionalityConnection();
        }

        /// <summary>
        /// The list is cleared afterwards, so a later Initialize in Maximized mode starts from an
        /// empty set of connections.
        /// </summary>
        private void ReleaseDigitalInputFunctionalityConnection()
        {
            foreach (var connection in FunctionalityConnections)
            {
                //Disconnect event
                connection.Changed -= OnFunctionalitySelectionChanged;

                //Disconnect parameter
                ConnectionManager?.DisconnectParameter(connection);
            }

            FunctionalityConnections.Clear();
        }

        public override bool Show()
        {
            var success = base.Show();

            // Auto update starts only after base.Show succeeds, and the result then comes from
            // AutoUpdateFunctionality. Show therefore returns false when no functionality
            // connections exist, for example after initializing in a mode other than Maximized.
            if (success)
            {
                success = AutoUpdateFunctionality(true);
            }

            return success;
        }

        public override bool Hide()
        {
            var success = base.Hide();

            // Auto update stops only after base.Hide succeeds. As with Show, an empty connection
            // list makes the result false.
            if (success)
            {
                success = AutoUpdateFunctionality(false);
            }

            return success;
        }
        
        private bool AutoUpdateFunctionality(bool start)
        {
            // The result is that of the last non-null connection, so earlier failures are
            // overwritten; an empty list yields false.
            var success = false;

            foreach (var viewConnectedParameter in FunctionalityConnections)
            {
                if (viewConnectedParameter != null)
                {
                    if (start)
                    {
                        success = viewConnectedParameter.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                    }
                    else
                    {
                        success = viewConnectedParameter.StopAutoUpdate();
                    }
                }
            }
            return success;
        }
        
        /// <summary>
        /// Empty hook for derived panels; nothing in this class calls it.
        /// </summary>
        protected virtual void UpdateControlButtons()
        {

        }

        //Checks the current values of the digital input functionality parameters for the drive enable and quick stop configurations
        protected void GetDigitalInputFunctionalities(ref bool driveEnable, ref bool quickStop)
        {
            // The flags are only ever set to true, never cleared, so callers pass them in as
            // false. The loop stops once both are true, and inputs whose value cannot be read are
            // skipped. Example: the values 5, 27 and 28 set driveEnable at the second entry and
            // quickStop at the third, then break.
            if (FunctionalityConnections != null)
            {
                foreach (var connectedParameter in FunctionalityConnections)
                {
                    long value = 0;

                    if (GetValue(connectedParameter, ref value))
                    {
                        if (value == DriveEnable)
                        {
                            driveEnable = true;
                            if (quickStop) break;
                        }
                        else if (value == QuickStop)
                        {
                            quickStop = true;
                            if (driveEnable) break;
                        }
                    }
                }
            }
        }

        protected void EnableDisableDevice()
        {
            // Only Disabled leads to enabling, and only Enabled or Stopped leads to disabling;
            // Unknown, Fault or any other state does nothing. Both requests pass DriveEnable so an
            // error box can name the drive enable input.
            var state = Cia402DeviceState.Unknown;

            if (AxisProxy != null)
            {
                AxisProxy.GetDeviceState(ref state);

                if (Cia402DeviceState.Disabled == state)
                {
                    EnableDevice(DriveEnable);
                }
                else if ((Cia402DeviceState.Enabled == state) || (Cia402DeviceState.Stopped == state))
                {
                    DisableDevice(DriveEnable);
                }
            }
        }

        protected void QuickStopDevice()
        {
            // Checked requests the Stopped state and unchecked requests Enabled; both pass
            // QuickStop so an error box can name the quick stop input.
            if (IsCheckedButtonQuickStop)
            {
                StopDevice(QuickStop);
            }
            else
            {
                ResetQuickStop(QuickStop);
            }
        }

        protected void UpdateControlButtonEnable(bool driveEnable, CommunicationStatus communicationStatus, Cia402DeviceState deviceState)
        {
            // Checks run in priority order. An input configured as drive enable disables the
            // button first, then a disconnected, paused or offline link or a Fault state does. The
            // label changes only when the button is enabled: Disabled shows the enable label,
            // Enabled or Stopped the disable label, and any other state keeps the current label.
            if (driveEnable)
            {
                IsEnabledButtonEnable = false;
            }
            else if (CommunicationStatus.Disconnected == communicationStatus
                || CommunicationStatus.Paused == communicationStatus
                || CommunicationStatus.Offline == communicationStatus
                || Cia402DeviceState.Fault == deviceState)
            {
                IsEnabledButtonEnable = false;
            }
            else
            {
                IsEnabledButtonEnable = true;

                if (Cia402DeviceState.Enabled == deviceState || Cia402DeviceState.Stopped == deviceState)
                {
                    ContentButtonEnable = LabelDisable;
                }
                else if (Cia402DeviceState.Disabled == deviceState)
                {
                    ContentButtonEnable = LabelEnable;
                }
            }
        }

        private void DisableDevice(long configuration)
        {
            // The four state helpers do nothing without an axis. When SetDeviceState refuses, they
            // show an error box whose reason names the digital input that holds the given
            // functionality.
            if ((AxisProxy != null) && (!AxisProxy.SetDeviceState(Cia402DeviceState.Disabled)))
            {
                ShowErrorMessageBox(configuration, LabelFailedDisablingDevice);
            }
        }

        private void EnableDevice(long configuration)
        {
            if ((AxisProxy != null) && (!AxisProxy.SetDeviceState(Cia402DeviceState.Enabled)))
            {
                ShowErrorMessageBox(configuration, LabelFailedEnablingDevice);
            }
        }

        private void StopDevice(long configuration)
        {
            if ((AxisProxy != null) && (!AxisProxy.SetDeviceState(Cia402DeviceState.Stopped)))
            {
                ShowErrorMessageBox(configuration, LabelFailedQuickStop);
            }
        }

        private void ResetQuickStop(long configuration)
        {
            if ((AxisProxy != null) && (!AxisProxy.SetDeviceState(Cia402DeviceState.Enabled)))
            {
                ShowErrorMessageBox(configuration, LabelFailedResettingQuickStop);
            }
        }

        private bool IsDigitalInputConfigured(long configuration, ref string label, ref string functionality)
        {
            var success = false;
            // Picks the first digital input whose functionality selection value equals the
            // configuration. It requests an Online read of that parameter, then copies the input's
            // label and functionality text for the error reason. Both refs stay unchanged when
            // nothing matches.
            var ios = AxisProxy?.InputsOutputs;

            if (ios != null)
            {
                foreach (var di in ios.DigitalInputItems)
                {
                    if (IsDigitalInputConfigured(di, configuration))
                    {
                        AxisProxy.ReadParameter(di.FunctionalitySelectionParameter, ReadAccessMode.Online);

                        label = di.Label;
                        functionality = di.Functionality;

                        success = true;
                        break;
                    }
                }
            }

            return success;
        }
        
        private bool IsDigitalInputConfigured(DigitalInputProxy digitalInput, long configuration)
        {
            var success = false;

            ViewConnectedParameterProxy connectedParameter;

            // Connects the input's functionality selection parameter through the manager to read
            // its current value. Returns false when the manager, the input or its parameter is
            // missing, or when the connection fails.
            if ((ConnectionManager != null) && (digitalInput != null) && (digitalInput.FunctionalitySelectionParameter != null) &&
                (ConnectionManager.ConnectParameter(digitalInput.FunctionalitySelectionParameter.Index, digitalInput.FunctionalitySelectionParameter.SubIndex, out connectedParameter)))
            {
                success = IsDigitalInputConfigured(configuration, connectedParameter);
            }

            return success;
        }
        
        private bool IsDigitalInputConfigured(long configuration, ViewConnectedParameterProxy connectedParameter)
        {
            var success = false;
            long value = 0;

            // True only when the read succeeds and the value equals the configuration; a failed
            // read counts as not configured.
            if (GetValue(connectedParameter, ref value) && (value == configuration))
            {
                success = true;
            }

            return success;
        }

        private bool GetValue(ViewConnectedParameterProxy connectedParameter, ref long value)
        {
            var success = false;
            var message = string.Empty;

            // A null connection gives false with value untouched. Otherwise the proxy's GetValue
            // result is returned and its message discarded.
            if (connectedParameter != null)
            {
                success = connectedParameter.GetValue(ref value, ref message);
            }

            return(success);
        }

        private void ShowErrorMessageBox(long configuration, string message)
        {
            var functionality = string.Empty;
            var label = string.Empty;
            var reason = string.Empty;
            
            // When no input carries the functionality, the reason stays empty and the box shows
            // the message alone. The input's label and functionality are passed as the first and
            // second format arguments.
            if (IsDigitalInputConfigured(configuration, ref label, ref functionality))
            {
                reason = string.Format(ReasonDigitalInputConfiguredAs, label, functionality);
            }
            
            DaltelixMessageBox.Show(MessageType.Error, message, reason);
        }

        #endregion

        #region Delegates and Events

        public event EventHandler UpdateControlButtonsState;

        private void InvokeUpdateButtonsState()
        {
            //Check if called thread and UI thread are the same and call event if it is
            var currentDispatcher = Dispatcher;

            // Dispatcher.Invoke is synchronous, so a background caller blocks until the handlers
            // finish. On the UI thread the method runs again and takes the direct branch.
            if (currentDispatcher.CheckAccess())
            {
                UpdateControlButtonsState?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                //Let current dispatcher of UI thread execute event
                currentDispatcher.Invoke(DispatcherPriority.Normal, new Action(InvokeUpdateButtonsState));
            }
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Every change of any connected functionality selection parameter triggers a button-state
        /// update, regardless of which input changed.
        /// </summary>
        private void OnFunctionalitySelectionChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            InvokeUpdateButtonsState();
        }

        #endregion

        #region Labels

        /// <summary>
        /// Gets the label for "Button_ControlModePanel_ButtonEnable" while drive has "State_Disable" state.
        /// </summary>
        private string LabelEnable
        {
            get
            {
                // Each of these labels returns null when its key is missing from the Generic.xaml
                // dictionary, so a button label or error message can be null.
                if (ResourceDictionary.Contains(ResourceKeys.LabelEnableKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelEnableKey];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the label for "Button_ControlModePanel_ButtonEnable" while drive has "State_OperationEnable" or "State_QuickStopActive" states.
        /// </summary>
        private string LabelDisable
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelDisableKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelDisableKey];
                }

                return null;
            }
        }

        private string LabelFailedEnablingDevice
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedEnablingDeviceKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelFailedEnablingDeviceKey];
                }

                return null;
            }
        }

        private string LabelFailedDisablingDevice
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedDisablingDeviceKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelFailedDisablingDeviceKey];
                }

                return null;
            }
        }

        private string LabelFailedQuickStop
        {
            get
            {
                string label = null;

                // These two quick-stop labels also tolerate a null dictionary, whereas the other
                // labels assume InitResources succeeded.
                if ((object)ResourceDictionary != null && ResourceDictionary.Contains(ResourceKeys.LabelFailedQuickStopKey))
                {
                    label = (string)ResourceDictionary[ResourceKeys.LabelFailedQuickStopKey];
                }

                return label;
            }
        }

        private string LabelFailedResettingQuickStop
        {
            get
            {
                string label = null;

                if ((object)ResourceDictionary != null && ResourceDictionary.Contains(ResourceKeys.LabelFailedResettingQuickStopKey))
                {
                    label = (string)ResourceDictionary[ResourceKeys.LabelFailedResettingQuickStopKey];
                }

                return label;
            }
        }

        private string ReasonDigitalInputConfiguredAs
        {
            get
            {
                // Falls back to an empty string rather than null, because string.Format in
                // ShowErrorMessageBox throws ArgumentNullException on a null format.
                string label = string.Empty;

                if (ResourceDictionary.Contains(ResourceKeys.ReasonDigitalInputConfiguredAs))
                {
                    label = (string)ResourceDictionary[ResourceKeys.ReasonDigitalInputConfiguredAs];
                }

                return label;
            }
        }

        #endregion
    }
}
