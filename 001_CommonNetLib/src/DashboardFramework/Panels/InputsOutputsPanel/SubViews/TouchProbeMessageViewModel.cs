using System;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.Themes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.SubViews
{
    /// <summary>
    /// The view model class for displaying touch probe messages in the input & output panel
    /// </summary>
    public class TouchProbeMessageViewModel : DigitalInputViewModel
    {
        #region Nested Types

        /// <summary>
        /// Defines possible input sources for touch probe
        /// </summary>
        private enum ESource
        {
            /// Digital input
            DigitalInput = 0,

            /// Main sensor index
            MainSensorIndex,

            /// Defined by parameter
            DefinedByParameter
        }

        #endregion Nested Types

        #region Fields

        private readonly AxisProxy _axisProxy;
        private ViewConnectedParameterProxy _touchProbeFunction;
        private ViewConnectedStructVariableProxy _touchProbeState;
        private ViewConnectedStructVariableProxy _touchProbeSource;
        private bool _isWarning;
        private string _messageLabel;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor of TouchProbeMessageViewModel
        /// </summary>
        public TouchProbeMessageViewModel(AxisProxy axisProxy)
            : base("TouchProbeMessageViewModel", true)
        {
            _axisProxy = axisProxy;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets AxisProxy
        /// </summary>
        public AxisProxy AxisProxy
        {
            get
            {
                return _axisProxy;
            }
        }

        /// <summary>
        /// Gets AxisInfo
        /// </summary>
        public IAxisInfo AxisInfo
        {
            get
            {
                return AxisProxy?.AxisInfo;
            }
        }

        /// <summary>
        /// Gets or sets the message to display
        /// </summary>
        public string MessageLabel
        {
            get
            {
                return _messageLabel;
            }
            set
            {
                _messageLabel = value;
                OnPropertyChanged("MessageLabel");
            }
        }

        /// <summary>
        /// Gets or sets whether to use warning colors to display the message
        /// </summary>
        public bool IsWarning
        {
            get
            {
                return _isWarning;
            }
            set
            {
                _isWarning = value;
                OnPropertyChanged("IsWarning");
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes or reinitializes the model.
        /// </summary>
        /// <param name="source">Source of initialize</param>
        /// <param name="mode">Initialize mode</param>
        /// <returns>False if initialization was not sucessfull</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Connecting only on the first maximized initialization keeps re-initialization from
            // adding duplicate connections and Changed handlers.
            if (mode == UiElementInitializeMode.Maximized && !IsInitializedMaximized)
            {
                InitTouchProbeFunction();
                UpdateMessage();
            }
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Releases the model.
        /// </summary>
        /// <param name="source">Source of release</param>
        /// <param name="mode">Release mode</param>
        /// <returns>False if release was not sucessfull</returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Hiding first stops auto update before the proxies are disconnected and set to null.
            if (mode == UiElementInitializeMode.Maximized && IsInitializedMaximized)
            {
                Hide();
                ReleaseTouchProbeFunction();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Initializes the view connection of touch probe function.
        /// </summary>
        private void InitTouchProbeFunction()
        {
            DcsCanOpenDrive drive = AxisInfo?.DcsCanOpenDrive;

            if (AxisProxy != null && drive != null)
            {
                // The state and source struct variables hang off the function parameter, so they
                // are connected only if that connection succeeds. Cache mode reads the stored
                // value instead of querying the drive on each read.
                if (AxisProxy.ConnectParameter(drive.TouchProbeFunction.Index, drive.TouchProbeFunction.SubIndex, out _touchProbeFunction))
                {
                    _touchProbeFunction.ReadAccessMode = ReadAccessMode.Cache;
                    InitTouchProbeState(_touchProbeFunction);
                    InitTouchProbeSource(_touchProbeFunction);
                }
            }
        }

        /// <summary>
        /// Initializes the view connection of touch probe state.
        /// </summary>
        /// <param name="touchProbeFunction">touch probe function</param>
        private void InitTouchProbeState(ViewConnectedParameterProxy touchProbeFunction)
        {
            // The null check on the connected proxy covers a connect call that returns true
            // without producing a proxy.
            if (AxisProxy != null && touchProbeFunction != null && AxisProxy.ConnectStructVariable(_touchProbeFunction, "STouchProbeFunctionType_State", out _touchProbeState))
            {
                if (_touchProbeState != null)
                {
                    _touchProbeState.ReadAccessMode = ReadAccessMode.Cache;
                    // Every state change recomputes the message. This handler is attached once per
                    // maximized initialization.
                    _touchProbeState.Changed += OnStateChanged;
                }
            }
        }

        /// <summary>
        /// Initializes the view connection of touch probe source.
        /// </summary>
        /// <param name="touchProbeFunction">touch probe function</param>
        private void InitTouchProbeSource(ViewConnectedParameterProxy touchProbeFunction)
        {
            if (AxisProxy != null && touchProbeFunction != null && AxisProxy.ConnectStructVariable(_touchProbeFunction, "STouchProbeFunctionType_Source", out _touchProbeSource))
            {
                if (_touchProbeSource != null)
                {
                    _touchProbeSource.ReadAccessMode = ReadAccessMode.Cache;
                    _touchProbeSource.Changed += OnSourceChanged;
                }
            }
        }

        /// <summary>
        /// Releases the view connection of touch probe function.
        /// </summary>
        private void ReleaseTouchProbeFunction()
        {
            DcsCanOpenDrive drive = AxisInfo?.DcsCanOpenDrive;

            if (AxisProxy != null && drive != null)
            {
                // Each field is cleared only when its disconnect succeeds, so a failed disconnect
                // keeps the reference. The Changed handlers are not removed here.
                if (AxisProxy.DisconnectStructVariable(_touchProbeState))
                {
                    _touchProbeState = null;
                }
                if (AxisProxy.DisconnectStructVariable(_touchProbeSource))
                {
                    _touchProbeSource = null;
                }
                if (AxisProxy.DisconnectParameter(_touchProbeFunction))
                {
                    _touchProbeFunction = null;
                }
            }
        }

        /// <summary>
        /// Makes this viewModel visible.
        /// </summary>
        /// <returns>sucessfully shown?</returns>
        public override bool Show()
        {
            if (!IsVisible)
            {
                // Auto update starts before the message refresh, so the cached values keep
                // updating while the panel is visible.
                StartTouchProbeFunctionUpdate();
                UpdateMessage();
            }

            return base.Show();
        }
        /// <summary>
        /// Makes this viewModel invisible.
        /// </summary>
        /// <returns>sucessfully hidden?</returns>
        public override bool Hide()
        {
            if (IsVisible)
            {
                StopTouchProbeFunctionUpdate();
            }

            return base.Hide();
        }

        /// <summary>
        /// Starts the auto update of the view connection of touch probe function parameter.
        /// </summary>
        private void StartTouchProbeFunctionUpdate()
        {
            // Low priority polling; this does nothing when the function parameter never connected.
            _touchProbeFunction?.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }

        /// <summary>
        /// Stops the auto update of the view connection of touch probe function parameter.
        /// </summary>
        private void StopTouchProbeFunctionUpdate()
        {
            _touchProbeFunction?.StopAutoUpdate();
        }

        /// <summary>
        /// Updates displayed message.
        /// </summary>
        private void UpdateMessage()
        {
            bool result, isWarning;

            result = UpdateModel(out isWarning);

            // If the model cannot be read or the source is not the main sensor index, the warning
            // color is cleared, even when the state is nonzero.
            if (!result)
            {
                isWarning = false;
            }

            MessageLabel = FindMessage(result);
            IsWarning = isWarning;
        }

        /// <summary>
        /// Updates the model.
        /// </summary>
        /// <param name="isWarning">if message has to be using warning color</param>
        /// <returns>if the message to change the touch probe source has to be shown</returns>
        private bool UpdateModel(out bool isWarning)
        {
            var result = false;

            isWarning = false;

            // If either value cannot be read, this returns false and the text falls back to the
            // configure hint.
            if ((_touchProbeState != null) && (_touchProbeSource != null))
            {
                long stateValue = 0;
                long sourceValue = 0;
                string errorText = string.Empty;

                if (_touchProbeState.GetValue(ref stateValue, ref errorText))
                {
                    // Any nonzero state counts as a warning.
                    isWarning = stateValue != 0 ? true : false;

                    if (_touchProbeSource.GetValue(ref sourceValue, ref errorText))
                    {
                        // The cast does not check the range; an unknown value simply does not
                        // match MainSensorIndex.
                        ESource source = (ESource)sourceValue;

                        if (source == ESource.MainSensorIndex)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds message to display using resources.
        /// </summary>
        /// <param name="changeTouchProbeSourceMessage">if the message to change the touch probe source has to be used</param>
        /// <returns>The message text</returns>
        private string FindMessage(bool changeTouchProbeSourceMessage)
        {
            System.Windows.ResourceKey changeTouchProbeTxt;

            // True selects the "change touch probe" hint; false selects the "configure touch
            // probe" hint.
            changeTouchProbeTxt = changeTouchProbeSourceMessage ? ResourceKeys.MsgTouchProbeOpenStartupToChangeTouchProbe : ResourceKeys.MsgTouchProbeOpenStartupToConfigureTouchProbe;

            // The resource text takes {0} as a line break. A missing resource makes the cast give
            // null.
            return string.Format((string)Common.ResourceDictionaries.ResourceDictionary[changeTouchProbeTxt], "\r\n");
        }

        /// <summary>
        /// Gets called when the touch probe source parameter has changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        private void OnSourceChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateMessage();
        }

        /// <summary>
        /// Gets called when the touch probe state parameter has changed
        /// </summary>
        /// <param name="sender">Sender of changed event</param>
        /// <param name="args">Changed event arguments</param>
        private void OnStateChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateMessage();
        }
        #endregion Methods
    }
}
