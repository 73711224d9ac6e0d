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
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.SubViews
{
    /// <summary>
    /// The view model class for touch probe functionality in the input & output panel
    /// </summary>
    public class TouchProbeFunctionalityViewModel : DigitalInputViewModel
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
        private bool _isMessageVisible;
        private bool _isWarning;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor of TouchProbeFunctionalityViewModel
        /// </summary>
        public TouchProbeFunctionalityViewModel(AxisProxy axisProxy, string inputLabel, string functionalityLabel)
            : base("TouchProbeFunctionalityViewModel", true)
        {
            _axisProxy = axisProxy;
            Label = FormatLabel(inputLabel, functionalityLabel);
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
        /// Gets or sets whether the message is shown
        /// </summary>
        public bool IsMessageVisible
        {
            get
            {
                return _isMessageVisible;
            }
            set
            {
                _isMessageVisible = value;
                OnPropertyChanged("IsMessageVisible");
            }
        }

        /// <summary>
        /// Gets or sets whether to use warning colors to display the message.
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
            // The guard keeps repeated maximized initializations from connecting twice and adding
            // duplicate Changed handlers.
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
            // Auto update stops before the proxies are disconnected.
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
                // State and source are struct members of the function parameter, so they are
                // connected only after the parameter connection succeeds.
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
            if (AxisProxy != null && touchProbeFunction != null && AxisProxy.ConnectStructVariable(_touchProbeFunction, "STouchProbeFunctionType_State", out _touchProbeState))
            {
                if (_touchProbeState != null)
                {
                    _touchProbeState.ReadAccessMode = ReadAccessMode.Cache;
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
                // Each field is nulled only on a successful disconnect. The Changed handlers stay
                // attached.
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
        /// Formats the text of the label of this view model
        /// </summary>
        /// <param name="inputLabel">Label of input</param>
        /// <param name="functionalityLabel">Label of functionality</param>
        /// <returns>The formatted text</returns>
        private string FormatLabel(string inputLabel, string functionalityLabel)
        {
            // Example: "DI3" and "Probe 1" give "DI3 - Probe 1"; if either is empty, no separator
            // is added.
            var result = inputLabel;
            if (!string.IsNullOrEmpty(inputLabel) && !string.IsNullOrEmpty(functionalityLabel))
            {
                // add separator if inputLabel is present and functionalityLabel is present
                result += " - ";
            }
            result += functionalityLabel;
            return result;
        }

        /// <summary>
        /// Makes this viewModel visible.
        /// </summary>
        /// <returns>sucessfully shown?</returns>
        public override bool Show()
        {
            if (!IsVisible)
            {
                // Polling starts before the refresh so the displayed state keeps following the
                // drive while visible.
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
            if (_touchProbeFunction != null)
            {
                _touchProbeFunction.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        /// <summary>
        /// Stops the auto update of the view connection of touch probe function parameter.
        /// </summary>
        private void StopTouchProbeFunctionUpdate()
        {
            if (_touchProbeFunction != null)
            {
                _touchProbeFunction.StopAutoUpdate();
            }
        }

        /// <summary>
        /// Updates the message to display.
        /// </summary>
        private void UpdateMessage()
        {
            // Every failed path hides the message. IsWarning keeps its last value unless the state
            // read succeeds.
            if (_touchProbeState != null && _touchProbeSource != null)
            {
                long stateValue = 0;
                long sourceValue = 0;
                string errorText = string.Empty;
                if (_touchProbeState.GetValue(ref stateValue, ref errorText))
                {
                    // Any nonzero state counts as a warning, even when the message ends up hidden.
                    IsWarning = stateValue != 0 ? true : false;
                    if (_touchProbeSource.GetValue(ref sourceValue, ref errorText))
                    {
                        var source = (ESource)sourceValue;

                        switch (source)
                        {
                            case ESource.DigitalInput:
                            case ESource.DefinedByParameter:
                                IsMessageVisible = false;
                                break;
                            // Only the main sensor index source shows the message; out-of-range
                            // values fall to default and hide it.
                            case ESource.MainSensorIndex:
                                IsMessageVisible = true;
                                break;
                            default:
                                IsMessageVisible = false;
                                break;
                        }
                    }
                    else
                    {
                        IsMessageVisible = false;
                    }
                }
                else
                {
                    IsMessageVisible = false;
                }
            }
            else
            {
                IsMessageVisible = false;
            }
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
        /// Gets called when the touch probe function state parameter has changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        private void OnStateChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateMessage();
        }
        #endregion Methods
    }
}
