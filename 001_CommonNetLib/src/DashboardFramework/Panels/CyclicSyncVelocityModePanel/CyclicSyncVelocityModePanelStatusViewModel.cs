using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.Themes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    /// <summary>
    /// View model of cyclic sync velocity mode status panel.
    /// </summary>
    public sealed class CyclicSyncVelocityModePanelStatusViewModel : UiElementViewModel
    {

        #region Members

        /// <summary>
        /// Statusword bit 12 mask.
        /// </summary>
        private const Int64 STW_BIT_12 = 4096L;

        /// <summary>
        /// Statusword bit 15 mask.
        /// </summary>
        private const Int64 STW_BIT_15 = 32768L;

        /// <summary>
        /// Modes of operation display value of cyclic sync velocity mode.
        /// </summary>
        private const Int32 CYCLIC_SYNC_VELOCITY_MODE_DISPLAY_VALUE = 9;

        /// <summary>
        /// Modes of operation value of homing mode.
        /// </summary>
        private const Int64 HOMING_MODE = 6L;

        /// <summary>
        /// Axis proxy.
        /// </summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>
        /// Parameter connection manager proxy.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Controls resource dictionary.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Enables or disable the parameters.
        /// </summary>
        Boolean _controlsEnabled;

        /// <summary>
        /// Visibility of position referenced to home position labels.
        /// </summary>
        private Boolean _isPositionReferencedToHomePositionVisible;

        /// <summary>
        /// Connection to object modes of operation.
        /// </summary>
        private ViewConnectedParameterProxy _modesOfOperationConnection;

        /// <summary>
        /// Connection to object modes of operation dispaly.
        /// </summary>
        private ViewConnectedParameterProxy _modesOfOperationDisplayConnection;

        /// <summary>
        /// Connection to object statusword.
        /// </summary>
        private ViewConnectedParameterProxy _statuswordConnection;

        /// <summary>
        /// Statusword binding value.
        /// </summary>
        private String _statusword = string.Empty;

        /// <summary>
        /// Bit12 binding value.
        /// </summary>
        private String _bit12 = string.Empty;

        /// <summary>
        /// Bit15 binding value.
        /// </summary>
        private String _bit15 = string.Empty;

        #endregion


        #region Delegates and Events

        #endregion


        #region Construction and Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="axisProxy">Axis proxy.</param>
        /// <param name="connectionManager">Parameter connection manager.</param>
        public CyclicSyncVelocityModePanelStatusViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncVelocityModePanelStatus")
        {
            // Both dependencies are stored before InitEvents runs, because InitEvents dereferences
            // _axisProxy without a null check and a null proxy throws here.
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // Events are wired before resources are loaded; the label properties read
            // _resourceDictionary, so no label binding may be evaluated before InitResources has
            // run.
            InitEvents();
            InitResources();

            // The status section is shown only in maximized mode, matching Initialize and Release,
            // which connect and disconnect parameters only in that mode.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets axis information.
        /// </summary>
        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        #endregion


        #region Event Initialization

        /// <summary>
        /// Initializes all view model events.
        /// </summary>
        private void InitEvents()
        {
            // This subscription is never removed in Release, so the handler can still run after
            // the connections are nulled; UpdateStatusword tolerates that by checking
            // _statuswordConnection for null.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        #endregion


        #region Resource Handling

        /// <summary>
        /// Initializes view model resources.
        /// </summary>
        private void InitResources()
        {
            // The pack URI is built from the executing assembly name so the dictionary loads
            // Themes/Generic.xaml from whichever assembly contains this class.
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)
            };
        }

        #endregion


        #region UI Bindings

        /// <summary>
        /// Binding value of statusword.
        /// </summary>
        public String StatuswordValueViewModel
        {
            get { return _statusword; }
            set
            {
                _statusword = value;
                OnPropertyChanged(nameof(StatuswordValueViewModel));
            }
        }

        /// <summary>
        /// Binding value of bit 12 (Driving) of statusword.
        /// </summary>
        public String Bit12ValueViewModel
        {
            get { return _bit12; }
            set
            {
                _bit12 = value;
                OnPropertyChanged(nameof(Bit12ValueViewModel));
                // The label and image getters derive from the bit value, so their change
                // notifications must be raised here or the bound label and LED stay stale.
                OnPropertyChanged(nameof(Bit12LabelViewModel));
                OnPropertyChanged(nameof(Bit12ImageViewModel));
            }
        }

        /// <summary>
        /// Binding value of bit 12 (Driving) of statusword.
        /// </summary>
        public String Bit12LabelViewModel => LabelStatuswordDriveFollowsCommandValue;

        /// <summary>
        /// Binding value of bit 12 (Driving) of statusword.
        /// </summary>
        public String Bit12ImageViewModel
        {
            get
            {
                // Any value other than the exact string "1", including the initial empty string,
                // shows the inactive LED.
                if (Bit12ValueViewModel == "1")
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        /// <summary>
        /// Binding value of bit 15 (Position referenced to home position) of statusword.
        /// </summary>
        public String Bit15ValueViewModel
        {
            get { return _bit15; }
            set
            {
                _bit15 = value;
                OnPropertyChanged(nameof(Bit15ValueViewModel));
                // Same rule as bit 12: the derived label and image notify together with the value.
                OnPropertyChanged(nameof(Bit15LabelViewModel));
                OnPropertyChanged(nameof(Bit15ImageViewModel));
            }
        }

        /// <summary>
        /// Binding value of bit 15 (Position referenced to home position) of statusword.
        /// </summary>
        public String Bit15LabelViewModel => LabelStatuswordPositionReferencedToHomePosition;

        /// <summary>
        /// Binding value of bit 15 (Position referenced to home position) of statusword.
        /// </summary>
        public String Bit15ImageViewModel
        {
            get
            {
                // An empty or "0" value shows the inactive LED; only "1" lights it.
                if (Bit15ValueViewModel == "1")
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        /// <summary>
        /// Enables or disables the bit labels and led images.
        /// </summary>
        public Boolean ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged(nameof(ControlsEnabled));
                // ImageEnabled is derived from ControlsEnabled, so it must be notified whenever
                // ControlsEnabled changes. For example, true gives 1.0 and false gives 0.5
                // opacity.
                OnPropertyChanged(nameof(ImageEnabled));
            }
        }

        /// <summary>
        /// Opacity value based on controls enabled.
        /// </summary>
        public Double ImageEnabled => ControlsEnabled ? 1.0 : 0.5;

        /// <summary>
        /// Is referenced to home position labels visibility.
        /// </summary>
        public Boolean IsPositionReferencedToHomePositionVisible
        {
            get { return _isPositionReferencedToHomePositionVisible; }
            set
            {
                _isPositionReferencedToHomePositionVisible = value;
                OnPropertyChanged(nameof(IsPositionReferencedToHomePositionVisible));
            }
        }

        #endregion


        #region Base class overrides


        /// <summary>
        /// Initializes view model.
        /// </summary>
        /// <param name="source">Initialization order source.</param>
        /// <param name="mode">Initialization mode.</param>
        /// <returns>True, if initialization succeeded.</returns>
        public override Boolean Initialize(Object source, UiElementInitializeMode mode)
        {
            Boolean initSuccessful = true;

            // Parameter connections exist only for the maximized view; other modes go straight to
            // the base initialization.
            if (mode == UiElementInitializeMode.Maximized)
            {
                // Modes of operation display is connected first, because UpdateStatusword, called
                // at the end of InitStatuswordConnection, re-reads it to decide ControlsEnabled
                // before masking bits.
                initSuccessful = InitModesOfOperationDisplayConnection();

                if (initSuccessful)
                    initSuccessful = InitModesOfOperationConnection();

                // The statusword is connected last so its first update already has a display
                // connection to read from; each step runs only if the previous one succeeded.
                if (initSuccessful)
                    initSuccessful = InitStatuswordConnection();
            }

            if (initSuccessful)
                initSuccessful = base.Initialize(source, mode);

            return initSuccessful;
        }

        /// <summary>
        /// Initializes connection to statusword parameter.
        /// </summary>
        /// <returns>True, if initialization succeeded.</returns>
        private Boolean InitStatuswordConnection()
        {
            // AxisInfo yields null when _axisProxy is null, and this line then throws; callers
            // rely on a valid axis proxy.
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            Boolean initSuccessful = false;

            if (_connectionManager != null)
                initSuccessful = _connectionManager.ConnectParameter(dcsCanOpenDrive.StatusWord.Index, dcsCanOpenDrive.StatusWord.SubIndex, out _statuswordConnection);

            if (initSuccessful)
            {
                // Cache mode is set before subscribing and before the first read, so the initial
                // UpdateStatusword reads the cached value.
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                _statuswordConnection.Changed += OnStatuswordChanged;

                // The initial read fixes the hex text and bit LEDs before the first Changed event
                // arrives; a failed read fails the whole initialization.
                initSuccessful = UpdateStatusword();
            }

            return initSuccessful;
        }

        /// <summary>
        /// Initializes connection to modes of operation display parameter.
        /// </summary>
        /// <returns>True, if initialization succeeded.</returns>
        private Boolean InitModesOfOperationDisplayConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            Boolean initSuccessful = false;

            if (_connectionManager != null)
                initSuccessful = _connectionManager.ConnectParameter(dcsCanOpenDrive.ModesOfOperationDisplay.Index, dcsCanOpenDrive.ModesOfOperationDisplay.SubIndex, out _modesOfOperationDisplayConnection);

            if (initSuccessful)
            {
                _modesOfOperationDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _modesOfOperationDisplayConnection.Changed += OnModesOfOperationDisplayChanged;

                // The initial read sets ControlsEnabled; a failed read fails initialization.
                initSuccessful = UpdateModesOfOperationDisplay();
            }

            return initSuccessful;
        }

        /// <summary>
        /// Initializes connection to modes of operation parameter.
        /// </summary>
        /// <returns>True, if initialization succeeded.</returns>
        private Boolean InitModesOfOperationConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            Boolean initSuccessful = false;

            if (_connectionManager != null)
                initSuccessful = _connectionManager.ConnectParameter(dcsCanOpenDrive.ModesOfOperation.Index, dcsCanOpenDrive.ModesOfOperation.SubIndex, out _modesOfOperationConnection);

            // This connection is used only for its enum range, to decide whether the homing label
            // is shown, so it gets no Changed handler and no auto update.
            if (initSuccessful)
                UpdateIsPositionReferencedToHomePositionVisible();

            return initSuccessful;
        }

        /// <summary>
        /// Updates statusword.
        /// </summary>
        /// <returns>True, if update succeeded.</returns>
        private Boolean UpdateStatusword()
        {
            Boolean updateSuccessful = false;
            Int64 displayValue = 0L;
            String hexValue = String.Empty;

            if (_statuswordConnection != null)
            {
                updateSuccessful = _statuswordConnection.GetValue(ref displayValue, ref hexValue);

                // On a failed read the previous hex text and bit values are left unchanged.
                if (updateSuccessful)
                    UpdateStatusword(displayValue);
            }

            return updateSuccessful;
        }

        /// <summary>
        /// Updates viewmodel values.
        /// </summary>
        /// <param name="value">Current value of statusword parameter.</param>
        private void UpdateStatusword(Int64 value)
        {
            // The mode display is refreshed first because the bit masking below depends on
            // ControlsEnabled.
            UpdateModesOfOperationDisplay();

            // The hex text has at least four digits. For example, 4096 formats as "0x1000" and
            // 0x9237 as "0x9237".
            StatuswordValueViewModel = String.Format("0x{0:X4}", value);

            // Bits are shown only while the drive reports cyclic sync velocity mode; in any other
            // mode both LEDs are forced off while the hex text still shows the raw word.
            if (ControlsEnabled)
            {
                // For example, 0x9237 has bit 12 (0x1000) and bit 15 (0x8000) set, so both values
                // are "1".
                Bit12ValueViewModel = (value & STW_BIT_12) != 0 ? "1" : "0";
                Bit15ValueViewModel = (value & STW_BIT_15) != 0 ? "1" : "0";
            }
            else
            {
                Bit12ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }

        /// <summary>
        /// Updates modes of operation display.
        /// </summary>
        /// <returns>True, if update succeeded.</returns>
        private Boolean UpdateModesOfOperationDisplay()
        {
            Boolean updateSuccessful = false;
            Int64 displayValue = 0L;
            String hexValue = String.Empty;

            if (_modesOfOperationDisplayConnection != null)
            {
                updateSuccessful = _modesOfOperationDisplayConnection.GetValue(ref displayValue, ref hexValue);

                if (updateSuccessful)
                    ControlsEnabled = (int)displayValue == CYCLIC_SYNC_VELOCITY_MODE_DISPLAY_VALUE;
                else
                    ControlsEnabled = false;
            }

            return updateSuccessful;
        }

        /// <summary>
        /// Updates Position referenced to home position visibility.
        /// </summary>
        private void UpdateIsPositionReferencedToHomePositionVisible()
        {
            List<Int64> allowedModesOfOperationValues = new List<Int64>();

            // The label is hidden by default and stays hidden if the connection is missing or the
            // allowed range does not contain the homing value 6.
            IsPositionReferencedToHomePositionVisible = false;

            if (_modesOfOperationConnection != null)
            {
                _modesOfOperationConnection.GetEnumRange(ref allowedModesOfOperationValues);

                foreach (Int64 modeOfOperationValue in allowedModesOfOperationValues)
                {
                    if (modeOfOperationValue == HOMING_MODE)
                    {
                        IsPositionReferencedToHomePositionVisible = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the ViewModel.
        /// </summary>
        /// <returns>
        /// True, if successful.
        /// </returns>
        public override Boolean Show()
        {
            // Auto update starts only after the base Show succeeds, and the mode display starts
            // only if the statusword start succeeded.
            Boolean commandSuccessful = base.Show();

            // The statusword is polled at high priority because it drives the LEDs; the mode
            // display, which changes rarely, uses low priority below.
            if (commandSuccessful)
                commandSuccessful = AutoUpdateStatusword(true);

            if (commandSuccessful)
                commandSuccessful = AutoUpdateModesOfOperationDisplay(true);

            return commandSuccessful;
        }

        /// <summary>
        /// Hides the ViewModel.
        /// </summary>
        /// <returns>
        /// True, if successful.
        /// </returns>
        public override Boolean Hide()
        {
            // Hide mirrors Show: it stops the same two auto updates, in the same order, and stops
            // at the first failure.
            Boolean commandSuccessful = base.Hide();

            if (commandSuccessful)
                commandSuccessful = AutoUpdateStatusword(false);

            if (commandSuccessful)
                commandSuccessful = AutoUpdateModesOfOperationDisplay(false);

            return commandSuccessful;
        }

        /// <summary>
        /// Starts or Stops statusword auto update.
        /// </summary>
        /// <param name="start">Starts auto update, when true, else stops auto update.</param>
        /// <returns>
        /// True, if successful.
        /// </returns>
        private Boolean AutoUpdateStatusword(Boolean start)
        {
            Boolean commandSuccessful = false;

            // With no connection this returns false, so Show and Hide report failure when called
            // outside a maximized initialization.
            if (_statuswordConnection != null)
                commandSuccessful = start ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) : _statuswordConnection.StopAutoUpdate();

            return commandSuccessful;
        }

        /// <summary>
        /// Updates auto update display mode of operation.
        /// </summary>
        /// <param name="start">True, to start auto update. False, to stop auto update.</param>
        /// <returns>True, if update succeeded.</returns>
        private Boolean AutoUpdateModesOfOperationDisplay(Boolean start)
        {
            Boolean updateSuccessful = false;

            if (_modesOfOperationDisplayConnection != null)
                updateSuccessful = start ? _modesOfOperationDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _modesOfOperationDisplayConnection.StopAutoUpdate();

            return updateSuccessful;
        }


        #endregion


        #region Event Handling

        /// <summary>
        /// Handles communication state changed event.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // A communication state change re-reads the statusword so the display reflects the new
            // state; the mode display is re-read inside as well.
            UpdateStatusword();
        }

        /// <summary>
        /// Handles statusword changed event.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            Int64 displayValue = 0L;
            String hexValue = String.Empty;

            // The value comes from the event's parameter rather than a fresh read of the
            // connection; a null parameter or a failed read is ignored.
            if (args.Parameter != null && args.Parameter.GetValue(ref displayValue, ref hexValue))
                UpdateStatusword(displayValue);
        }

        /// <summary>
        /// Handles modes of operation display changed event.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnModesOfOperationDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // A mode change re-reads the statusword, so the LEDs are masked or unmasked right away
            // instead of waiting for the next statusword change.
            UpdateStatusword();
        }

        /// <summary>
        /// Releases a view model.
        /// </summary>
        /// <param name="source">Initialization order source.</param>
        /// <param name="mode">Initialization mode.</param>
        /// <returns>True, if release succeeded.</returns>
        public override Boolean Release(Object source, UiElementInitializeMode mode)
        {
            // Disconnecting happens only for the maximized mode, matching where Initialize
            // connected.
            if (mode == UiElementInitializeMode.Maximized)
                DisconnectViewModelParameters();

            return base.Release(source, mode);
        }

        #endregion


        #region Parameter Handling

        /// <summary>
        /// Disconnects all view connected parameters.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            // Each connection is nulled after disconnecting, so a repeated Release is a no-op and
            // later updates find no connection.
            if (_connectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseModesOfOperationDisplayConnection();
                ReleaseModesOfOperationConnection();
            }
        }

        /// <summary>
        /// Releases statusword connection.
        /// </summary>
        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                _connectionManager.DisconnectParameter(_statuswordConnection);
                _statuswordConnection = null;
            }
        }

        /// <summary>
        /// Releases modes of operation display connection.
        /// </summary>
        private void ReleaseModesOfOperationDisplayConnection()
        {
            if (_modesOfOperationDisplayConnection != null)
            {
                _connectionManager.DisconnectParameter(_modesOfOperationDisplayConnection);
                _modesOfOperationDisplayConnection = null;
            }
        }

        /// <summary>
        /// Releases modes of operation connection.
        /// </summary>
        private void ReleaseModesOfOperationConnection()
        {
            if (_modesOfOperationConnection != null)
            {
                _connectionManager.DisconnectParameter(_modesOfOperationConnection);
                _modesOfOperationConnection = null;
            }
        }

        #endregion


        #region Text Resource Handling

        /// <summary>
        /// Control text. (Drive follows command value.)
        /// </summary>
        private String LabelStatuswordDriveFollowsCommandValue
        {
            // This yields null when the key is missing from the theme dictionary; the label then
            // binds to null.
            get { return _resourceDictionary.Contains(ResourceKeys.LabelStatuswordDriveFollowsCommandValue) ? (String)_resourceDictionary[ResourceKeys.LabelStatuswordDriveFollowsCommandValue] : null; }
        }

        /// <summary>
        /// Control text. (Position referenced to home position)
        /// </summary>
        private String LabelStatuswordPositionReferencedToHomePosition
        {
            get { return _resourceDictionary.Contains(ResourceKeys.LabelStatuswordPositionReferencedToHomePosition) ? (String)_resourceDictionary[ResourceKeys.LabelStatuswordPositionReferencedToHomePosition] : null; }
        }

        #endregion

    }
}
