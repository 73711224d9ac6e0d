/*
 * Drives the digital input panel for cyclic synchronous torque mode: it adds two percent-scaled
 * slider models, target torque and torque offset, on top of the base class's rated-torque field.
 * The base constructor runs first, wiring events and loading resources; then this constructor sets
 * up both sliders and computes the initial enabled state. When initialized maximized,
 * ConnectViewModelParameters binds each slider to a drive parameter through the connection
 * manager. Show and Hide then start and stop cyclic updates, and a maximized Release tears the
 * connections down again. Slider model updates are forwarded as TorqueValueChanged so listeners
 * can react to either value.
 */
using System;

using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.Themes;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Controls
{
    public class CyclicSyncTorqueDigitalInputParameterViewModel : CyclicSyncTorqueInputParameterViewModel
    {
        #region Private member
        /// <summary>
        /// Created lazily by the TargetTorqueViewModel getter; go through that property so it is
        /// never null.
        /// </summary>
        private ParameterSliderViewModel _targetTorqueViewModel;
        private ParameterSliderViewModel _torqueOffsetViewModel;
        /// <summary>
        /// Null while not connected; the label properties, the auto-update steps and the release
        /// steps all test it before use.
        /// </summary>
        private ViewConnectedParameterProxy _targetTorqueConnection;
        private ViewConnectedParameterProxy _torqueOffsetConnection;
        #endregion

        #region Construction and Initialization

        public CyclicSyncTorqueDigitalInputParameterViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager)
            : base(axisProxy, statusManager, connectionManager, "CyclicSyncTorqueDigitalInputParameterViewModel")
        {
            InitControls();

            // Passing Unknown for both arguments makes UpdateControls read the live communication
            // status and operation mode, so the enabled state is right before any change event
            // arrives.
            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }


        /// <summary>
        /// Separate from the base class's private InitControls, which has already configured the
        /// rated-torque field by the time this runs.
        /// </summary>
        private void InitControls()
        {
            InitTargetTorqueControl();
            InitTorqueOffsetControl();
        }

        /// <summary>
        /// Both sliders get the same setup: one-decimal doubles shown in percent, starting at 0.0,
        /// with the full double range as limits.
        /// </summary>
        private void InitTargetTorqueControl()
        {
            TargetTorqueViewModel.ShowLabel = false;
            TargetTorqueViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TargetTorqueViewModel.DecimalPlaces = 1;
            TargetTorqueViewModel.Unit = "%";
            TargetTorqueViewModel.DoubleValueMin = double.MinValue;
            TargetTorqueViewModel.DoubleValueMax = double.MaxValue;
            TargetTorqueViewModel.DoubleValue = 0.0;
            TargetTorqueViewModel.IsWriteValueActive = false;
        }

        private void InitTorqueOffsetControl()
        {
            TorqueOffsetViewModel.ShowLabel = false;
            TorqueOffsetViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TorqueOffsetViewModel.DecimalPlaces = 1;
            TorqueOffsetViewModel.Unit = "%";
            TorqueOffsetViewModel.DoubleValueMin = double.MinValue;
            TorqueOffsetViewModel.DoubleValueMax = double.MaxValue;
            TorqueOffsetViewModel.DoubleValue = 0.0;
            TorqueOffsetViewModel.IsWriteValueActive = false;
        }

        /// <summary>
        /// Prefers the label supplied by the connected parameter; before connecting or after
        /// release it falls back to the themed resource text, which is null if the key is missing.
        /// </summary>
        public string TargetTorqueLabel
        {
            get
            {
                return _targetTorqueConnection != null
                    ? _targetTorqueConnection.Label
                    : ParameterTargetTorque;
            }
        }
        /// <summary>
        /// Same fallback rule as TargetTorqueLabel, using the torque offset resource text.
        /// </summary>
        public string TorqueOffsetLabel
        {
            get
            {
                return _torqueOffsetConnection != null
                    ? _torqueOffsetConnection.Label
                    : ParameterTorqueOffset;
            }
        }

        /// <summary>
        /// Overrides the base property, which returns null; the model is created on first access,
        /// so InitTargetTorqueControl in the constructor already gets a real instance.
        /// </summary>
        public override ParameterSliderViewModel TargetTorqueViewModel
        {
            get { return _targetTorqueViewModel ?? (_targetTorqueViewModel = new ParameterSliderViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE)); }
        }

        public override ParameterSliderViewModel TorqueOffsetViewModel
        {
            get { return _torqueOffsetViewModel ?? (_torqueOffsetViewModel = new ParameterSliderViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE)); }
        }

        #endregion

        #region Connection
        /// <summary>
        /// The non-short-circuit &amp; runs all three connection attempts even if an earlier one
        /// fails, and reports true only if all succeed; for example, a failed rated-torque
        /// connection still leaves target torque and offset connected but returns false.
        /// </summary>
        public override bool ConnectViewModelParameters()
        {
            return base.ConnectViewModelParameters() & InitTargetTorque() & InitTorqueOffset();
        }

        /// <summary>
        /// On failure the release step runs; it does nothing when the connection field is null.
        /// </summary>
        private bool InitTargetTorque()
        {
            var isInit = InitTargetTorqueConnection();
            if (!isInit)
            {
                ReleaseTargetTorqueConnection();
            }
            return isInit;
        }

        private bool InitTorqueOffset()
        {
            var isInit = InitTorqueOffsetConnection();
            if (!isInit)
            {
                ReleaseTorqueOffsetConnection();
            }
            return isInit;
        }

        /// <summary>
        /// Connects the drive's target torque object by index and subindex, seeds the slider with
        /// its current decimal value, then hands the connection to the slider model and subscribes
        /// to its updates.
        /// </summary>
        private bool InitTargetTorqueConnection()
        {
            DcsCanOpenDrive dcsCanOpenDriv = AxisInfo.DcsCanOpenDrive;

            var isConnected = false;
            // Without a connection manager the result stays false and the field is not assigned
            // here.
            if (ConnectionManager != null)
            {
                isConnected = ConnectionManager.ConnectParameter(dcsCanOpenDriv.TargetTorque.Index, dcsCanOpenDriv.TargetTorque.SubIndex, out _targetTorqueConnection);
            }
            if (isConnected)
            {
                string strValue = string.Empty;
                string strUnit = string.Empty;
                // If the decimal read fails, the slider starts at zero instead.
                if (!_targetTorqueConnection.GetValue(ref strValue, ref strUnit, CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.ValueFormat.Dec))
                {
                    strValue = "0.0";
                }
                _targetTorqueConnection.ReadAccessMode = ReadAccessMode.Cache;
                TargetTorqueViewModel.DoubleValue = Convert.ToDouble(strValue);
                TargetTorqueViewModel.InitModel(_targetTorqueConnection);
                // Each model update raises TorqueValueChanged through OnTargetTorqueModelUpdated.
                TargetTorqueViewModel.ModelDataUpdated += OnTargetTorqueModelUpdated;
                // Raised so bindings re-read TargetTorqueLabel, which now comes from the
                // connection.
                OnPropertyChanged("TargetTorqueLabel");
            }
            return isConnected;
        }

        /// <summary>
        /// Same steps as the target torque connection, except that no initial value is read into
        /// the slider here.
        /// </summary>
        private bool InitTorqueOffsetConnection()
        {
            DcsCanOpenDrive dcsCanOpenDriv = AxisInfo.DcsCanOpenDrive;

            var isConnected = false;
            if (ConnectionManager != null)
            {
                isConnected = ConnectionManager.ConnectParameter(dcsCanOpenDriv.TorqueOffset.Index, dcsCanOpenDriv.TorqueOffset.SubIndex, out _torqueOffsetConnection);
            }
            if (isConnected)
            {
                _torqueOffsetConnection.ReadAccessMode = ReadAccessMode.Cache;
                TorqueOffsetViewModel.InitModel(_torqueOffsetConnection);
                TorqueOffsetViewModel.ModelDataUpdated += OnTorqueOffsetModelUpdated;
                OnPropertyChanged("TorqueOffsetLabel");
            }
            return isConnected;
        }

        /// <summary>
        /// Updates start only after the base Show succeeds; if it fails, nothing is started and
        /// false is returned.
        /// </summary>
        public override bool Show()
        {
            var isSucceed = base.Show();
            if (isSucceed)
            {
                isSucceed = AutoUpdate(true);
            }
            return isSucceed;
        }

        /// <summary>
        /// Mirrors Show: base Hide first, then updates are stopped.
        /// </summary>
        public override bool Hide()
        {
            var isSucceed = base.Hide();
            if (isSucceed)
            {
                isSucceed = AutoUpdate(false);
            }
            return isSucceed;
        }

        /// <summary>
        /// Steps run in the order target torque, torque offset, then base rated torque, and stop at
        /// the first failure; for example, with no target torque connection it returns false and
        /// neither the offset nor the rated torque update is started or stopped.
        /// </summary>
        public override bool AutoUpdate(bool start)
        {
            var isActivated = AutoUpdateTargetTorque(start);
            if (isActivated)
            {
                isActivated = AutoUpdateTorqueOffset(start);
            }
            if (isActivated)
            {
                isActivated = base.AutoUpdate(start);
            }
            return isActivated;
        }

        /// <summary>
        /// Returns false when not connected; starting calls InitModelData on the slider before
        /// cyclic reading begins at low priority.
        /// </summary>
        private bool AutoUpdateTargetTorque(bool start)
        {
            var isActivated = false;
            if (_targetTorqueConnection != null)
            {
                if (start)
                {
                    TargetTorqueViewModel.InitModelData();
                    isActivated = _targetTorqueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    isActivated = _targetTorqueConnection.StopAutoUpdate();
                }
            }
            return isActivated;
        }

        private bool AutoUpdateTorqueOffset(bool start)
        {
            var isActivated = false;
            if (_torqueOffsetConnection != null)
            {
                if (start)
                {
                    TorqueOffsetViewModel.InitModelData();
                    isActivated = _torqueOffsetConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    isActivated = _torqueOffsetConnection.StopAutoUpdate();
                }
            }
            return isActivated;
        }

        /// <summary>
        /// Both model update handlers funnel into the single TorqueValueChanged event, so
        /// subscribers cannot tell which value changed.
        /// </summary>
        private void OnTargetTorqueModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
            OnTorqueValueChanged();
        }

        private void OnTorqueOffsetModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
            OnTorqueValueChanged();
        }

        /// <summary>
        /// Only a maximized release disconnects parameters, matching Initialize, which only
        /// connects them in maximized mode; the base release runs afterwards either way.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                DisconnectViewModelParameters();
            }
            return base.Release(source, mode);
        }

        /// <summary>
        /// Derived connections are released before the base one; with no connection manager nothing
        /// is released at all, including the rated torque connection.
        /// </summary>
        public override void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseTargetTorqueConnection();
                ReleaseTorqueOffsetConnection();
                base.DisconnectViewModelParameters();
            }
        }

        /// <summary>
        /// If the slider model refuses to release, the connection is neither disconnected nor
        /// cleared, so a later release call can try again.
        /// </summary>
        private void ReleaseTargetTorqueConnection()
        {
            if (_targetTorqueConnection != null)
            {
                var isReleased = TargetTorqueViewModel.ReleaseModel(_targetTorqueConnection);
                if (isReleased)
                {
                    ConnectionManager.DisconnectParameter(_targetTorqueConnection);
                    _targetTorqueConnection = null;
                }
            }
        }

        private void ReleaseTorqueOffsetConnection()
        {
            if (_torqueOffsetConnection != null)
            {
                var isReleased = TorqueOffsetViewModel.ReleaseModel(_torqueOffsetConnection);
                if (isReleased)
                {
                    ConnectionManager.DisconnectParameter(_torqueOffsetConnection);
                    _torqueOffsetConnection = null;
                }
            }
        }
        #endregion

        #region Dictionary
        /// <summary>
        /// Returns null when the theme dictionary lacks the key.
        /// </summary>
        private string ParameterTorqueOffset
        {
            get
            {
                string str = null;
                if (ResourceDictionary.Contains(ResourceKeys.ParameterTorqueOffset))
                {
                    str = (string)ResourceDictionary[ResourceKeys.ParameterTorqueOffset];
                }
                return str;
            }
        }
        #endregion
    }
}
