/*
 * Backs the touch probe view of a drive dashboard. It finds the touch probe function, control
 * structure, sensor configuration and encoder entries in a parameter dictionary by index and
 * subindex. It binds the state, mode and source fields to combo view models and exposes the two
 * edge flags as properties that read through to the device. Initialize resolves every parameter
 * handle and sets IsTouchProbeSupported, Show refreshes the combo data and edge flags, and Release
 * drops the handles. After initialization, on each Show and on every change of state or source,
 * UpdateMessage reads the source selection and checks either the digital inputs or the sensor and
 * encoder configuration to choose the message and advice text.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Controls.TouchProbe
{
    /// <summary>
    /// Defines the view model for the TouchProbe view.
    /// </summary>
    public class TouchProbeViewModel : ViewModelBase
    {
        #region Enumerations for parameter values

        /// <summary>
        /// Values of the touch probe source field as read through SourceViewModel.Model.
        /// UpdateMessage casts the raw long to this type, and any other number falls through to its
        /// default branch.
        /// </summary>
        private enum ESource
        {
            DigitalInput = 0,
            MainSensorIndex = 1,
            DefinedByParameter = 2
        }

        /// <summary>
        /// Values of the main sensor bits in the control structure, compared as numbers in
        /// IsMainSensorConfiguredForSensor.
        /// </summary>
        private enum EMainSensor
        {
            Sensor1 = 1,
            Sensor2 = 2
        }

        /// <summary>
        /// Sensor 1 type value for a digital incremental encoder. It is the only sensor 1 type that
        /// is followed up with an index check.
        /// </summary>
        private enum ESensor1Functionality
        {
            DigitalIncrementalEncoder = 1
        }

        /// <summary>
        /// Sensor 2 type values that lead to an index check, one for each encoder kind. The type is
        /// a single number, so at most one of them can match at a time.
        /// </summary>
        private enum ESensor2Functionality
        {
            DigitalIncrementalEncoder = 1,
            AnalogIncrementalEncoder = 2
        }

        /// <summary>
        /// Functionality selection value that marks a digital input as a touch probe input.
        /// IsDigitalInputWithTouchProbeConfigured compares each input against 26.
        /// </summary>
        private enum EDigitalInputFunctionality
        {
            TouchProbe = 26
        }

        #endregion

        #region Fields

        /// <summary>
        /// Source of every parameter entry this class reads. When it is null, SearchParameter finds
        /// nothing and all parameter handles stay null.
        /// </summary>
        private readonly ParameterDictionaryProxy _parameterDictionary;
        private readonly InputsOutputsProxy _inputsOutputs;
        /// <summary>
        /// Supplies the index and subindex of the touch probe function entry. When it is null,
        /// InitTouchProbeFunction does nothing and support stays true.
        /// </summary>
        private readonly DcsCanOpenDrive _dcsCanOpenDrive;
        /// <summary>
        /// Supplies the indices of the control structure, sensor configuration and encoder entries.
        /// When it is null, those handles stay null and every sensor check returns false.
        /// </summary>
        private readonly DcsDeviceDrive _dcsDeviceDrive;
        /// <summary>
        /// Backing fields for the three lazily created combo view models. Release nulls them
        /// directly, so the next property access builds fresh instances that have no bound
        /// parameter.
        /// </summary>
        private ParameterComboViewModel _stateViewModel;
        private ParameterComboViewModel _modeViewModel;
        private ParameterComboViewModel _sourceViewModel;
        /// <summary>
        /// Handles to the sampling-at-edge fields of the touch probe function entry, set by
        /// InitPositiveEdge and InitNegativeEdge. The edge properties read and write through them.
        /// </summary>
        private ParameterStructVariableProxy _positiveEdgeState;
        private ParameterStructVariableProxy _negativeEdgeState;
        /// <summary>
        /// Handles read only by the warning checks. Any of them may stay null, and then the check
        /// that uses it returns false.
        /// </summary>
        private ParameterStructVariableProxy _mainSensor;
        private ParameterStructVariableProxy _sensor1;
        private ParameterStructVariableProxy _sensor2;
        private ParameterStructVariableProxy _digitalIncrementalEncoder1Index;
        private ParameterStructVariableProxy _digitalIncrementalEncoder2Index;
        private ParameterStructVariableProxy _analogIncrementalEncoderIndex;
        private bool _isTouchProbeSupported;
        private bool _isUsedInStartupWizard;
        /// <summary>
        /// Last value read from or written to the device for each edge. Every getter and setter
        /// reads the parameter again before using it.
        /// </summary>
        private bool _isPositiveEdgeEnabled;
        private bool _isNegativeEdgeEnabled;
        /// <summary>
        /// Message state bound by the view. It is changed only through its properties, so each
        /// change raises PropertyChanged.
        /// </summary>
        private bool _isMessageVisible;
        private bool _isWarning;
        private string _messageText = string.Empty;
        private string _adviceText = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchProbeViewModel"/> class.
        /// </summary>
        /// <param name="parameterDictionary">the parameter dictionary</param>
        /// <param name="inputsOutputs">the inputs/outputs from the edd file.</param>
        /// <param name="dcsCanOpenDrive">the dcs definition for CanOpenDrive</param>
        /// <param name="dcsDeviceDrive">the dcs definition for DeviceDrive</param>
        public TouchProbeViewModel(ParameterDictionaryProxy parameterDictionary,
            InputsOutputsProxy inputsOutputs,
            DcsCanOpenDrive dcsCanOpenDrive,
            DcsDeviceDrive dcsDeviceDrive)
        {
            // The private setter is called only here, so the property stays true for the whole
            // life of the instance.
            IsUsedInStartupWizard = true;
            _parameterDictionary = parameterDictionary; 
            _inputsOutputs = inputsOutputs;
            _dcsCanOpenDrive = dcsCanOpenDrive;
            _dcsDeviceDrive = dcsDeviceDrive;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether touchprobe is supported.
        /// </summary>
        public bool IsTouchProbeSupported
        {
            get
            {
                return _isTouchProbeSupported;
            }

            private set
            {
                // Raises PropertyChanged only on an actual change. Initialize sets the flag to
                // true first and the Init steps may then set it false, so the view sees at most
                // one true-to-false drop per pass.
                if (value != _isTouchProbeSupported)
                {
                    _isTouchProbeSupported = value;
                    OnPropertyChanged("IsTouchProbeSupported");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is used in the startup wizard.
        /// </summary>
        public bool IsUsedInStartupWizard
        {
            get
            {
                return _isUsedInStartupWizard;
            }

            private set
            {
                if (value != _isUsedInStartupWizard)
                {
                    _isUsedInStartupWizard = value;
                    OnPropertyChanged("IsUsedInStartupWizard");
                }
            }
        }

        /// <summary>
        /// Gets the parameter dictionary.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary
        {
            get
            {
                return _parameterDictionary;
            }
        }

        /// <summary>
        /// Gets the inputs/outputs.
        /// </summary>
        public InputsOutputsProxy InputsOutputs
        {
            get
            {
                return _inputsOutputs;
            }
        }

        /// <summary>
        /// Gets the canopen dcs.
        /// </summary>
        public DcsCanOpenDrive DcsCanOpenDrive
        {
            get
            {
                return _dcsCanOpenDrive;
            }
        }

        /// <summary>
        /// Gets the device drive dcs.
        /// </summary>
        public DcsDeviceDrive DcsDeviceDrive
        {
            get
            {
                return _dcsDeviceDrive;
            }
        }

        /// <summary>
        /// Sets and gets whether the touchprobe should sample at positive edge of recognized trigger.
        /// </summary>
        public bool? IsPositiveEdgeEnabled
        {
            get
            {
                // Reads the parameter on every get, so the view shows the device value rather than
                // the last value set. A missing handle or a failed read shows as false.
                _isPositiveEdgeEnabled = GetPositiveEdgeState();
                return _isPositiveEdgeEnabled;
            }

            set
            {
                // Compares against a fresh read. Comparing a bool with a null bool? is always
                // unequal, so null passes this test and is then dropped by the HasValue check
                // without writing anything.
                _isPositiveEdgeEnabled = GetPositiveEdgeState();

                if (_isPositiveEdgeEnabled != value)
                {
                    if (_positiveEdgeState != null && (value.HasValue))
                    {
                        // The field follows the new value only when SetValue reports success. On
                        // failure it keeps the value just read from the device.
                        if (_positiveEdgeState.SetValue(value.Value ? 1L : 0L))
                        {
                            _isPositiveEdgeEnabled = value.Value;
                        }
                    }
                }

                // Raised even when nothing was written. A binding then re-reads the getter, so a
                // rejected or null value snaps the control back to the device state.
                OnPropertyChanged("IsPositiveEdgeEnabled");
            }
        }

        /// <summary>
        /// Sets and gets whether the touchprobe should sample at negative edge of recognized trigger.
        /// </summary>
        public bool? IsNegativeEdgeEnabled
        {
            get
            {
                // Works the same way as IsPositiveEdgeEnabled for the negative edge parameter,
                // including returning false when the handle is missing or the read fails.
                _isNegativeEdgeEnabled = GetNegativeEdgeState();
                return _isNegativeEdgeEnabled;
            }

            set
            {
                _isNegativeEdgeEnabled = GetNegativeEdgeState();

                if (_isNegativeEdgeEnabled != value)
                {
                    if (_negativeEdgeState != null && (value.HasValue))
                    {
                        // Writes 1 for true and 0 for false. GetNegativeEdgeState treats only an
                        // exact 1 as enabled, so the two stay consistent.
                        if (_negativeEdgeState.SetValue(value.Value ? 1L : 0L))
                        {
                            _isNegativeEdgeEnabled = value.Value;
                        }
                    }
                }

                OnPropertyChanged("IsNegativeEdgeEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the view model of the state parameter (Touch Probe Function->State).
        /// </summary>
        public ParameterComboViewModel StateViewModel
        {
            get
            {
                // Created on first access through the private setter, which raises
                // PropertyChanged. After that the getter never returns null until Release clears
                // the field.
                if (_stateViewModel == null)
                {
                    StateViewModel = new ParameterComboViewModel
                    {
                        ShowLabel = false
                    };
                }

                return _stateViewModel;
            }

            private set
            {
                // Uses reference comparison, so assigning the same instance again raises no
                // notification.
                if (!ReferenceEquals(value, _stateViewModel))
                {
                    _stateViewModel = value;
                    OnPropertyChanged("StateViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the view model of the mode parameter (Touch Probe Function->Mode).
        /// </summary>
        public ParameterComboViewModel ModeViewModel
        {
            get
            {
                if (_modeViewModel == null)
                {
                    // Same lazy creation as StateViewModel, with the combo's own label turned off.
                    ModeViewModel = new ParameterComboViewModel
                    {
                        ShowLabel = false
                    };
                }

                return _modeViewModel;
            }

            private set
            {
                if (!ReferenceEquals(value, _modeViewModel))
                {
                    _modeViewModel = value;
                    OnPropertyChanged("ModeViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the view model of the source parameter (Touch Probe Function->Source).
        /// </summary>
        public ParameterComboViewModel SourceViewModel
        {
            get
            {
                if (_sourceViewModel == null)
                {
                    // Same lazy creation as StateViewModel. This combo's Model is read by
                    // UpdateMessage to choose between the digital input and sensor checks.
                    SourceViewModel = new ParameterComboViewModel
                    {
                        ShowLabel = false
                    };
                }

                return _sourceViewModel;
            }

            private set
            {
                if (!ReferenceEquals(value, _sourceViewModel))
                {
                    _sourceViewModel = value;
                    OnPropertyChanged("SourceViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the message area is visible or not.
        /// </summary>
        public bool IsMessageVisible
        {
            get
            {
                return _isMessageVisible;
            }

            set
            {
                // Unlike the support flags, these setters notify on every assignment, even when
                // the value is unchanged. Each ResetMessage call therefore raises four
                // PropertyChanged events.
                _isMessageVisible = value;
                OnPropertyChanged("IsMessageVisible");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the message is displayed as info or as warning.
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

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        public string MessageText
        {
            get
            {
                return _messageText;
            }

            set
            {
                _messageText = value;
                OnPropertyChanged("MessageText");
            }
        }

        /// <summary>
        /// Gets or sets the advice text for the message.
        /// </summary>
        public string AdviceText
        {
            get
            {
                return _adviceText;
            }

            set
            {
                _adviceText = value;
                OnPropertyChanged("AdviceText");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Set to true first so each Init step below only needs to clear it when a required
            // touch probe field is missing. A null DcsCanOpenDrive leaves it true.
            IsTouchProbeSupported = true;
            // Must run before InitTriggers, which reads through the edge handles this step
            // assigns.
            InitTouchProbeFunction();
            InitTriggers();
            // These steps fill only the handles used by the warning checks. They never change
            // IsTouchProbeSupported.
            InitMainSensor();
            InitSensorConfiguration();
            InitDigitalIncrementalEncoder1();
            InitDigitalIncrementalEncoder2();
            InitAnalogIncrementalEncoder();
            // Runs last because it needs the combo models and every sensor and encoder handle to
            // be in place.
            UpdateMessage();
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public void Release()
        {
            // After this call, the combo models are recreated empty on the next access, and the
            // sensor and encoder checks return false until Initialize runs again.
            ReleaseTouchProbeFunction();
            ReleaseTriggers();
            ReleaseMainSensor();
            ReleaseSensorConfiguration();
            ReleaseDigitalIncrementalEncoder1();
            ReleaseDigitalIncrementalEncoder2();
            ReleaseAnalogIncrementalEncoder();
        }

        private void ReleaseAnalogIncrementalEncoder()
        {
            _analogIncrementalEncoderIndex = null;
        }

        private void ReleaseDigitalIncrementalEncoder2()
        {
            _digitalIncrementalEncoder2Index = null;
        }

        private void ReleaseDigitalIncrementalEncoder1()
        {
            _digitalIncrementalEncoder1Index = null;
        }

        private void ReleaseSensorConfiguration()
        {
            _sensor1 = null;
            _sensor2 = null;
        }

        private void ReleaseMainSensor()
        {
            _mainSensor = null;
        }

        private void ReleaseTriggers()
        {
            // Clears only the cached flags. The edge handles stay set, so the edge properties
            // still read the device afterwards.
            _isPositiveEdgeEnabled = false;
            _isNegativeEdgeEnabled = false;
        }

        private void ReleaseTouchProbeFunction()
        {
            _stateViewModel = null;
            _modeViewModel = null;
            _sourceViewModel = null;
        } 

        private void InitTriggers()
        {
            // Assigns each property the value just read, so the setter finds no difference and
            // writes nothing. The only effect is PropertyChanged, which refreshes the view.
            IsPositiveEdgeEnabled = GetPositiveEdgeState();
            IsNegativeEdgeEnabled = GetNegativeEdgeState();
        }

        private void InitTouchProbeFunction()
        {
            if (DcsCanOpenDrive != null)
            {
                ParameterEntryProxy touchProbeFunction;

                // Without this entry none of the five fields can be bound, so support is cleared
                // at once.
                if (SearchParameter(DcsCanOpenDrive.TouchProbeFunction.Index, DcsCanOpenDrive.TouchProbeFunction.SubIndex, out touchProbeFunction))
                {
                    // Each helper clears IsTouchProbeSupported if its field is missing, so a
                    // single missing field marks the touch probe as unsupported.
                    InitState(touchProbeFunction);
                    InitMode(touchProbeFunction);
                    InitSource(touchProbeFunction);
                    InitPositiveEdge(touchProbeFunction);
                    InitNegativeEdge(touchProbeFunction);
                }
                else
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitState(ParameterEntryProxy touchProbeFunction)
        {
            if (touchProbeFunction != null)
            {
                ParameterStructVariableProxy state = touchProbeFunction.GetStructVariable("STouchProbeFunctionType_State");

                if (state != null)
                {
                    StateViewModel.InitModel(state);
                    // A change of state triggers UpdateMessage, because the state decides whether
                    // a shown message counts as a warning.
                    state.Changed += OnStateChanged;
                }
                else
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitMode(ParameterEntryProxy touchProbeFunction)
        {
            if (touchProbeFunction != null)
            {
                ParameterStructVariableProxy mode = touchProbeFunction.GetStructVariable("STouchProbeFunctionType_Mode");

                if (mode != null)
                {
                    // Mode is bound for display only and gets no Changed handler here. The message
                    // logic does not read the mode.
                    ModeViewModel.InitModel(mode);
                }
                else
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitSource(ParameterEntryProxy touchProbeFunction)
        {
            if (touchProbeFunction != null)
            {
                ParameterStructVariableProxy source = touchProbeFunction.GetStructVariable("STouchProbeFunctionType_Source");

                if (source != null)
                {
                    SourceViewModel.InitModel(source);
                    // A new source selection can switch between the digital input check and the
                    // sensor check, so the message is recomputed.
                    source.Changed += OnSourceChanged;
                }
                else
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitPositiveEdge(ParameterEntryProxy touchProbeFunction)
        {
            if (touchProbeFunction != null)
            {
                // Stored in a field rather than bound to a combo. IsPositiveEdgeEnabled reads and
                // writes it directly.
                _positiveEdgeState = touchProbeFunction.GetStructVariable("STouchProbeFunctionType_SamplingAtPositiveEdge");

                if (_positiveEdgeState == null)
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitNegativeEdge(ParameterEntryProxy touchProbeFunction)
        {
            if (touchProbeFunction != null)
            {
                _negativeEdgeState = touchProbeFunction.GetStructVariable("STouchProbeFunctionType_SamplingAtNegativeEdge");

                if (_negativeEdgeState == null)
                {
                    IsTouchProbeSupported = false;
                }
            }
        }

        private void InitMainSensor()
        {
            ParameterEntryProxy controlStructure;

            // Unlike the touch probe entry, a missing control structure or main sensor field does
            // not clear IsTouchProbeSupported. IsMainSensorConfiguredForSensor then simply returns
            // false.
            if ((DcsDeviceDrive != null) 
                && SearchParameter(DcsDeviceDrive.ControlStructure.Index, DcsDeviceDrive.ControlStructure.SubIndex, out controlStructure)
                && controlStructure != null)
            {
                _mainSensor = controlStructure.GetStructVariable("SControlStructureBits_MainSensor");
            } 
        }

        private void InitSensorConfiguration()
        {
            ParameterEntryProxy sensorConfiguration;

            if ((DcsDeviceDrive != null) 
                && SearchParameter(DcsDeviceDrive.SensorsConfiguration.Index, DcsDeviceDrive.SensorsConfiguration.SubIndex, out sensorConfiguration)
                && sensorConfiguration != null)
            {
                // Both fields come from the same entry, and either can be null on its own.
                _sensor1 = sensorConfiguration.GetStructVariable("SSensorConfigBits_Sensor1Type");
                _sensor2 = sensorConfiguration.GetStructVariable("SSensorConfigBits_Sensor2Type");
            } 
        }

        private void InitDigitalIncrementalEncoder1()
        {
            ParameterEntryProxy digitalIncrementalEncoder;

            if ((DcsDeviceDrive != null) 
                && SearchParameter(DcsDeviceDrive.DigitalIncrementalEncoder1Type.Index, DcsDeviceDrive.DigitalIncrementalEncoder1Type.SubIndex, out digitalIncrementalEncoder)
                && digitalIncrementalEncoder != null)
            {
                // Both digital encoder entries use the same field name. They differ only in which
                // entry the index and subindex select.
                _digitalIncrementalEncoder1Index = digitalIncrementalEncoder.GetStructVariable("SIncEncoderType_Index");
            } 
        }

        private void InitDigitalIncrementalEncoder2()
        {
            ParameterEntryProxy digitalIncrementalEncoder;

            if ((DcsDeviceDrive != null) 
                && SearchParameter(DcsDeviceDrive.DigitalIncrementalEncoder2Type.Index, DcsDeviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out digitalIncrementalEncoder)
                && digitalIncrementalEncoder != null)
            {
                _digitalIncrementalEncoder2Index = digitalIncrementalEncoder.GetStructVariable("SIncEncoderType_Index");
            } 
        }

        private void InitAnalogIncrementalEncoder()
        {
            ParameterEntryProxy analogIncrementalEncoder;

            if ((DcsDeviceDrive != null) 
                && SearchParameter(DcsDeviceDrive.AnalogIncrementalEncoderType.Index, DcsDeviceDrive.AnalogIncrementalEncoderType.SubIndex, out analogIncrementalEncoder)
                && analogIncrementalEncoder != null)
            {
                // The analog encoder entry uses its own field name. Its handle is read by both the
                // any-sensor check and the main-sensor check.
                _analogIncrementalEncoderIndex = analogIncrementalEncoder.GetStructVariable("SAnalogIncEncoderType_Index");
            } 
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            // Refreshes combo data and edge flags from current device values before recomputing
            // the message. Unlike Initialize, it looks up no parameters, so handles stay as
            // Initialize left them.
            InitModelData();
            InitTriggers();
            UpdateMessage();
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
        }

        private void InitModelData()
        {
            InitStateModelData();
            InitModeModelData();
            InitSourceModelData();
        }

        private void InitStateModelData()
        {
            if (StateViewModel != null)
            {
                StateViewModel.InitModelData();
            } 
        }

        private void InitModeModelData()
        {
            if (ModeViewModel != null)
            {
                ModeViewModel.InitModelData();
            }
        }

        private void InitSourceModelData()
        {
            if (SourceViewModel != null)
            {
                SourceViewModel.InitModelData();
            } 
        }

        private bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
        {
            // Returns true only when a dictionary exists and returns a non-null entry. The out
            // parameter is assigned on every path, and is null when there is no dictionary.
            bool entryFound = false;

            if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);

                if (parameterEntry != null)
                {
                    entryFound = true;
                }
            }
            else
            {
                parameterEntry = null;
            }

            return entryFound;
        }

        private bool GetPositiveEdgeState()
        {
            // Defaults to false, so a missing handle, a failed read or any stored value other than
            // 1 all read as disabled.
            var positiveEdge = false;

            if (_positiveEdgeState != null)
            {
                long edge = 0;
                string errorMessage = string.Empty;

                if (_positiveEdgeState.GetValue(ref edge, ref errorMessage))
                {
                    // Only an exact 1 counts as enabled. For example, a stored 2 reads as
                    // disabled.
                    positiveEdge = (edge == 1);
                }
            }

            return positiveEdge;
        }

        private bool GetNegativeEdgeState()
        {
            var negativeEdge = false;

            if (_negativeEdgeState != null)
            {
                long edge = 0;
                string errorMessage = string.Empty;

                if (_negativeEdgeState.GetValue(ref edge, ref errorMessage))
                {
                    negativeEdge = (edge == 1);
                }
            }

            return negativeEdge;
        }

        private void UpdateMessage()
        {
            // If any combo or combo model is missing, there is nothing to evaluate and the message
            // is cleared.
            if ((StateViewModel != null) 
                && (StateViewModel.Model != null) 
                && (SourceViewModel != null) 
                && (SourceViewModel.Model != null))
            {
                long state = 0;
                long source = 0;
                string errorMesage = string.Empty;

                if (StateViewModel.Model.GetValue(ref state, ref errorMesage))
                {
                    // A nonzero state makes the message a warning. Branches that call ResetMessage
                    // clear it again, so this only matters when a message is shown. Example: state
                    // 1 with source 0 and no touch probe input shows the digital input message as
                    // a warning, while state 0 shows the same text as info.
                    IsWarning = state != 0;

                    if (SourceViewModel.Model.GetValue(ref source, ref errorMesage))
                    {
                        // Sources 0 and 2 both rely on a digital input, and source 1 relies on the
                        // main sensor index. A value such as 5 matches no case and clears the
                        // message.
                        switch ((ESource) source)
                        {
                            case ESource.DigitalInput:
                            case ESource.DefinedByParameter:
                                UpdateDigitalInputWarnings();
                                break;
                            case ESource.MainSensorIndex:
                                UpdateMainSensorWarnings();
                                break;
                            default:
                                ResetMessage();
                                break;
                        }
                    }
                    else
                    {
                        ResetMessage();
                    }
                }
                else
                {
                    ResetMessage();
                }
            }
            else
            {
                ResetMessage();
            }
        }

        private void UpdateDigitalInputWarnings()
        {
            // A configured touch probe input clears the message, including the warning flag just
            // set from the state.
            if (IsDigitalInputWithTouchProbeConfigured())
            {
                ResetMessage();
            }
            else
            {
                IsMessageVisible = true;
                // Texts come from the shared resource dictionary and are cast to string.
                MessageText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoDigitalInputForTouchProbe];
                AdviceText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.AdviceNoDigitalInputForTouchProbe];
            }
        }

        private void UpdateMainSensorWarnings()
        {
            // Checks two levels: first whether any sensor has an index at all, then whether the
            // main sensor is one of them. The more basic problem is therefore reported first.
            if (IsSensorWithIndexConfigured())
            {
                if(IsMainSensorWithIndexConfigured())
                {
                    ResetMessage();
                }
                else
                {
                    IsMessageVisible = true;
                    MessageText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgMainSensorNoIndexSupport];
                    AdviceText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.AdviceMainSensorNoIndexSupport];
                }
            }
            else
            {
                IsMessageVisible = true;
                MessageText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoSensorWithIndex];
                // This case has no advice text, and the previous advice is cleared so it does not
                // linger next to the new message.
                AdviceText = string.Empty;
            }
        }

        private bool IsSensorWithIndexConfigured()
        {
            // Tries sensor 1, then the sensor 2 digital encoder, then the sensor 2 analog encoder,
            // and stops at the first one with a nonzero index. Example: sensor 1 type 1 with
            // encoder 1 index 0 gives false, then sensor 2 type 2 with analog index 3 gives true.
            bool isSensorWithIndexConfigured = false;

            if (IsSensor1ConfiguredFor(ESensor1Functionality.DigitalIncrementalEncoder))
            {
                isSensorWithIndexConfigured = IsDigitalIncrementalEncoder1ConfiguredForIndex();
            }

            if (!isSensorWithIndexConfigured
                 && IsSensor2ConfiguredFor(ESensor2Functionality.DigitalIncrementalEncoder))
            {
                isSensorWithIndexConfigured = IsDigitalIncrementalEncoder2ConfiguredForIndex();
            }

            if (!isSensorWithIndexConfigured
                && IsSensor2ConfiguredFor(ESensor2Functionality.AnalogIncrementalEncoder))
            {
                isSensorWithIndexConfigured = IsAnalogIncrementalEncoderConfiguredForIndex();
            }

            return isSensorWithIndexConfigured;
        }

        private bool IsMainSensorWithIndexConfigured()
        {
            // Follows only the sensor selected as main sensor. Example: main sensor 2 with sensor
            // 2 type 1 reads encoder 2's index. Main sensor 1 with any sensor 1 type other than 1
            // stays false, and a main sensor value other than 1 or 2 also gives false.
            bool isMainSensorWithIndexConfigured = false;

            if (IsMainSensorConfiguredForSensor(EMainSensor.Sensor1))
            {
                if (IsSensor1ConfiguredFor(ESensor1Functionality.DigitalIncrementalEncoder))
                {
                    isMainSensorWithIndexConfigured = IsDigitalIncrementalEncoder1ConfiguredForIndex();
                }
            }
            else if (IsMainSensorConfiguredForSensor(EMainSensor.Sensor2))
            {
                if (IsSensor2ConfiguredFor(ESensor2Functionality.DigitalIncrementalEncoder))
                {
                    isMainSensorWithIndexConfigured = IsDigitalIncrementalEncoder2ConfiguredForIndex();
                }
                else if (IsSensor2ConfiguredFor(ESensor2Functionality.AnalogIncrementalEncoder))
                {
                    isMainSensorWithIndexConfigured = IsAnalogIncrementalEncoderConfiguredForIndex();
                }
            }

            return isMainSensorWithIndexConfigured;
        }

        private bool IsMainSensorConfiguredForSensor(EMainSensor mainSensor)
        {
            bool isMainSensor = false;

            // This check and the two sensor type checks below return false when the handle is null
            // or the read fails, so missing configuration never counts as a match.
            if (_mainSensor != null)
            {
                long theMainSensor = 0;
                string errorMessage = string.Empty;

                if (_mainSensor.GetValue(ref theMainSensor, ref errorMessage))
                {
                    if (theMainSensor == (long)mainSensor)
                    {
                        isMainSensor = true;
                    }
                }
            }

            return isMainSensor;
        }

        private bool IsSensor1ConfiguredFor(ESensor1Functionality sensor1Functionality)
        {
            var isSensor1 = false;

            if (_sensor1 != null)
            {
                long theSensor1Functionality = 0;
                string errorMessage = string.Empty;

                if (_sensor1.GetValue(ref theSensor1Functionality, ref errorMessage))
                {
                    if (theSensor1Functionality == (long)sensor1Functionality)
                    {
                        isSensor1 = true;
                    }
                }
            }

            return isSensor1;
        }

        private bool IsSensor2ConfiguredFor(ESensor2Functionality sensor2Functionality)
        {
            var isSensor2 = false;

            if (_sensor2 != null)
            {
                long theSensor2Functionality = 0;
                string errorMessage = string.Empty;

                if (_sensor2.GetValue(ref theSensor2Functionality, ref errorMessage))
                {
                    if (theSensor2Functionality == (long)sensor2Functionality)
                    {
                        isSensor2 = true;
                    }
                }
            }

            return isSensor2;
        }

        private bool IsDigitalIncrementalEncoder1ConfiguredForIndex()
        {
            bool isIndex = false;

            if (_digitalIncrementalEncoder1Index != null)
            {
                long indexNumber = 0;
                string errorMessage = string.Empty;

                if (_digitalIncrementalEncoder1Index.GetValue(ref indexNumber, ref errorMessage))
                {
                    // Any nonzero index value counts as configured. Only 0 is treated as no index,
                    // and the same holds for the other two encoder checks.
                    if (indexNumber != 0)
                    {
                        isIndex = true;
                    }
                }
            }

            return isIndex;
        }

        private bool IsDigitalIncrementalEncoder2ConfiguredForIndex()
        {
            bool isIndex = false;

            if (_digitalIncrementalEncoder2Index != null)
            {
                long indexNumber = 0;
                string errorMessage = string.Empty;

                if (_digitalIncrementalEncoder2Index.GetValue(ref indexNumber, ref errorMessage))
                {
                    if (indexNumber != 0)
                    {
                        isIndex = true;
                    }
                }
            }

            return isIndex;
        }

        private bool IsAnalogIncrementalEncoderConfiguredForIndex()
        {
            bool isIndex = false;

            if (_analogIncrementalEncoderIndex != null)
            {
                long indexNumber = 0;
                string errorMessage = string.Empty;

                if (_analogIncrementalEncoderIndex.GetValue(ref indexNumber, ref errorMessage))
                {
                    if (indexNumber != 0)
                    {
                        isIndex = true;
                    }
                }
            }

            return isIndex;
        }

        private bool IsDigitalInputWithTouchProbeConfigured()
        {
            bool isdigitalInputWithTouachProbe = false;

            // check if there are any digital inputs configured for touch probe.
            if (InputsOutputs != null)
            {
                // Stops at the first input whose functionality selection reads 26. Inputs with no
                // selection parameter or with a failed read are skipped, and an empty list or a
                // null InputsOutputs gives false.
                foreach (DigitalInputProxy digitalInput in InputsOutputs.DigitalInputItems)
                {
                    IParameterModel iopFunctionalitySelectionParameter = digitalInput.FunctionalitySelectionParameter;

                    if (iopFunctionalitySelectionParameter != null)
                    {
                        long functionalityValue = 0;
                        string errorMessage = string.Empty;

                        if (iopFunctionalitySelectionParameter.GetValue(ref functionalityValue, ref errorMessage))
                        {
                            // The enum value is cast to int and widened for the comparison with
                            // the long read from the parameter.
                            if (functionalityValue == (int)EDigitalInputFunctionality.TouchProbe)
                            {
                                isdigitalInputWithTouachProbe = true;
                                break;
                            }
                        }
                    }
                }
            }

            return isdigitalInputWithTouachProbe;
        }

        private void ResetMessage()
        {
            // Also clears IsWarning, so a cleared message never keeps the warning style.
            IsMessageVisible = false;
            IsWarning = false;
            MessageText = string.Empty;
            AdviceText = string.Empty;  
        }

        /// <summary>
        /// Both handlers ignore their arguments and recompute the whole message from the current
        /// parameter values.
        /// </summary>
        private void OnSourceChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateMessage();
        }

        private void OnStateChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateMessage();
        }

        #endregion
    }
}
