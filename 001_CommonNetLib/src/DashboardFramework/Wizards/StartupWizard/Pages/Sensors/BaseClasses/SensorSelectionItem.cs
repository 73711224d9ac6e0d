#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using CommonNetLib.MvvmFramework.Commands;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses
{
    /// <summary>
    /// ViewModel for a sensor selection item.
    /// </summary>
    /// <seealso cref="CommonNetLib.DashboardFramework.BaseClasses.UiElement.UiElementViewModel" />
    public class SensorSelectionItem : UiElementViewModel
    {
        #region Fields

        /// <summary>
        /// The connector proxy.
        /// </summary>
        private readonly ConnectorProxy _connectorProxy; // [RefFrm_036_Final.doc] 2.3.1 SCD1-307 (Multi connector support)  

        /// <summary>
        /// Indicates a system with gear or not.
        /// </summary>
        private bool _isSystemWithGear; // [MappingDefinition_Final.doc] 2.2.8 Gear (UINT16)

        /// <summary>
        /// an ICommand instance to execute changes of functionality.
        /// </summary>
        private ICommand _functionalitySelectionChanged;

        /// <summary>
        /// an ICommand instance to execute changes of mounting position.
        /// </summary>
        private ICommand _mountingPositionChanged;

        /// <summary>
        /// The corresponding functionality view models.
        /// </summary>
        private List<SensorViewModelBase> _functionalities;

        /// <summary>
        /// The active view model.
        /// </summary>
        private SensorViewModelBase _activeViewModel;

        /// <summary>
        /// The digital hall sensors view model.
        /// </summary>
        private DigitalHallSensorsViewModel _digitalHallSensorsViewModel;

        /// <summary>
        /// The digital incremental encoder view model.
        /// </summary>
        private DigitalIncrementalEncoderViewModel _digitalIncrementalEncoderViewModel;

        /// <summary>
        /// The analog incremental encoder view model.
        /// </summary>
        private AnalogIncrementalEncoderViewModel _analogIncrementalEncoderViewModel;

        /// <summary>
        /// The SSI absolute encoder view model.
        /// </summary>
        private SsiAbsoluteEncoderViewModel _ssiAbsoluteEncoderViewModel;

        /// <summary>
        /// The none sensor type view model.
        /// </summary>
        private NoneSensorTypeViewModel _noneSensorTypeViewModel;

        /// <summary>
        /// The currently selected mounting position.
        /// </summary>
        private MountingPositionViewModel _mountingPositionViewModel;

        /// <summary>
        /// The mounting positions.
        /// </summary>
        private List<MountingPositionViewModel> _mountingPositionViewModelList;

        /// <summary>
        /// The is enabled member.
        /// </summary>
        private bool _isEnabled = true;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when mounting position changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<MountingPositionViewModel>> MountingPositionChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorSelectionItem" /> class.
        /// </summary>
        /// <param name="connectorProxy">The connector proxy.</param>
        /// <param name="sensorsMappingDefinition">The sensors mapping definition.</param>
        public SensorSelectionItem(ConnectorProxy connectorProxy, MappingDefinition sensorsMappingDefinition)
            : base("SensorSelectionItem")
        {
            // The connector is fixed for the lifetime of the item; most getters below return null
            // or do nothing when it is null instead of throwing.
            _connectorProxy = connectorProxy;
            SensorsMappingDefinition = sensorsMappingDefinition;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the sensors mapping definition.
        /// </summary>
        protected MappingDefinition SensorsMappingDefinition { get; }

        /// <summary>
        /// Gets or sets the parameter dictionary.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary { get; set; }

        /// <summary>
        /// Gets or sets the startup wizard device infos.
        /// </summary>
        public StartupWizardDeviceInfos StartupWizardDeviceInfos { get; set; }

        /// <summary>
        /// Gets or sets the axis.
        /// </summary>
        public AxisProxy Axis { get; set; }

        /// <summary>
        /// Gets the axis info.
        /// </summary>
        public IAxisInfo AxisInfo
        {
            get
            {
                // Null until Axis is assigned, so DcsCanOpenDrive and DcsDeviceDrive stay null as
                // well.
                return Axis?.AxisInfo;
            }
        }

        /// <summary>
        /// Gets or sets the functionality.
        /// </summary>
        public SensorViewModelBase Functionality
        {
            get
            {
                // The selected functionality is stored on the connector as a label, and the
                // matching view model is found by label among the child elements. If no child has
                // that label, the getter returns null.
                if (Connector != null)
                {
                    return SearchSensorViewModel(Connector.Functionality); // [RefFrm_037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors
                }
                return null;
            }
            set
            {
                if (Connector != null)
                {
                    // A null value writes nothing to the connector, but the mounting position
                    // model is still rebuilt and change notifications are still raised.
                    SensorViewModelBase viewModelBase = value;
                    if (viewModelBase != null)
                    {
                        Connector.Functionality = viewModelBase.Label; // [RefFrm_037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors
                    }

                    // Rebuild the mounting position model before notifying, because the mounting
                    // position variable and the None case depend on the functionality just
                    // written.
                    UpdateMountingPositionModel();

                    OnPropertyChanged("Functionality");
                    OnPropertyChanged("FunctionalityValue");
                }
            }
        }

        /// <summary>
        /// Gets the functionality value.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                // Stays 0 when there is no connector or the parameter read fails, and 0 maps to
                // None in ConvertFunctionalityValueToPredefinedFunctionality.
                long value = 0;

                if (Connector != null)
                {
                    string label = string.Empty;
                    long functionalityValue = 0;

                    if (Connector.FunctionalitySelectionParameter.GetValue(ref functionalityValue, ref label))
                    {
                        value = functionalityValue;
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the pre defined functionality.
        /// </summary>
        public SensorPredefinedFunctionality PredefinedFunctionality
        {
            get
            {
                return ConvertFunctionalityValueToPredefinedFunctionality(FunctionalityValue);
            }
        }

        /// <summary>
        /// Gets the available functionalities.
        /// </summary>
        public List<SensorViewModelBase> Functionalities // [RefFrm_037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors
        {
            get { return _functionalities; }
        }

        /// <summary>
        /// Gets the connector proxy.
        /// </summary>
        public ConnectorProxy Connector
        {
            get { return _connectorProxy; }
        }

        /// <summary>
        /// Gets the label id of the connector.
        /// </summary>
        public string IdLabel
        {
            get
            {
                if (Connector != null)
                {
                    return Connector.IdLabel;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the functionality id of the connector.
        /// </summary>
        public string IdFunctionality
        {
            get
            {
                if (Connector != null)
                {
                    return Connector.IdFunctionality;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the is enabled member.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets the DCS CanOpen drive.
        /// </summary>
        public DcsCanOpenDrive DcsCanOpenDrive
        {
            get
            {
                return AxisInfo?.DcsCanOpenDrive;
            }
        }

        /// <summary>
        /// Gets the DCS device drive.
        /// </summary>
        public DcsDeviceDrive DcsDeviceDrive
        {
            get
            {
                return AxisInfo?.DcsDeviceDrive;
            }
        }

        /// <summary>
        /// Gets or sets the active sensor view model.
        /// </summary>
        /// <value>
        /// The active sensor view model.
        /// </value>
        public SensorViewModelBase ActiveViewModel
        {
            get { return _activeViewModel; }
            set
            {
                // Assigning the same instance again is a no-op, so Show and Hide are not repeated.
                if (value != _activeViewModel)
                {
                    if (_activeViewModel != null)
                    {
                        _activeViewModel.Hide();
                    }

                    if (value != null)
                    {
                        value.Show();
                    }

                    _activeViewModel = value;
                    OnPropertyChanged("ActiveViewModel");
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="NoneSensorTypeViewModel"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="NoneSensorTypeViewModel"/> instance.
        /// </value>
        public NoneSensorTypeViewModel NoneSensorTypeViewModel
        {
            get
            {
                // This getter has a side effect: reading it from a binding makes this view model
                // the active one, which hides the previous one and shows this one.
                if (_noneSensorTypeViewModel != null)
                {
                    // Shows the view model
                    ActiveViewModel = _noneSensorTypeViewModel;
                }

                return _noneSensorTypeViewModel;
            }
        }

        /// <summary>
        /// Gets the digital hall sensors view model.
        /// </summary>
        /// <value>
        /// The digital hall sensors view model.
        /// </value>
        public DigitalHallSensorsViewModel DigitalHallSensorsViewModel
        {
            get
            {
                // Reading this property makes the hall sensors view model active, which hides the
                // previous one.
                if (_digitalHallSensorsViewModel != null)
                {
                    // Shows the view model
                    ActiveViewModel = _digitalHallSensorsViewModel;
                }

                return _digitalHallSensorsViewModel;
            }
        }

        /// <summary>
        /// Gets the <see cref="DigitalIncrementalEncoderViewModel"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="DigitalIncrementalEncoderViewModel"/> instance.
        /// </value>
        public DigitalIncrementalEncoderViewModel DigitalIncrementalEncoderViewModel
        {
            get
            {
                // Reading this property makes the incremental encoder view model active, which
                // hides the previous one.
                if (_digitalIncrementalEncoderViewModel != null)
                {
                    // Shows the view model
                    ActiveViewModel = _digitalIncrementalEncoderViewModel;
                }

                return _digitalIncrementalEncoderViewModel;
            }
        }

        /// <summary>
        /// Gets the analog incremental encoder view model.
        /// </summary>
        /// <value>
        /// The analog incremental encoder view model.
        /// </value>
        public AnalogIncrementalEncoderViewModel AnalogIncrementalEncoderViewModel
        {
            get
            {
                // Reading this property makes the analog encoder view model active, which hides
                // the previous one.
                if (_analogIncrementalEncoderViewModel != null)
                {
                    // Shows the view model
                    ActiveViewModel = _analogIncrementalEncoderViewModel;
                }

                return _analogIncrementalEncoderViewModel;
            }
        }

        /// <summary>
        /// Gets the SSI absolute encoder view model.
        /// </summary>
        /// <value>
        /// The SSI absolute encoder view model.
        /// </value>
        public SsiAbsoluteEncoderViewModel SsiAbsoluteEncoderViewModel
        {
            get
            {
                // Reading this property makes the SSI encoder view model active, which hides the
                // previous one.
                if (_ssiAbsoluteEncoderViewModel != null)
                {
                    // Shows the view model
                    ActiveViewModel = _ssiAbsoluteEncoderViewModel;
                }

                return _ssiAbsoluteEncoderViewModel;
            }
        }

        /// <summary>
        /// Gets or sets the mounting position.
        /// </summary>
        public MountingPositionViewModel MountingPosition
        {
            // Lazily creates an empty placeholder so bindings never see null. Setting null later
            // makes the next read create a fresh one.
            get { return _mountingPositionViewModel ?? (_mountingPositionViewModel = CreateMountingPosition()); }
            set
            {
                if (_mountingPositionViewModel != value)
                {
                    _mountingPositionViewModel = value;
                    OnPropertyChanged("MountingPosition");
                }
            }
        }

        /// <summary>
        /// Gets or sets the mounting positions.
        /// </summary>
        public List<MountingPositionViewModel> MountingPositions
        {
            // Lazily created, so code that loops over this list never meets null.
            get { return _mountingPositionViewModelList ?? (_mountingPositionViewModelList = new List<MountingPositionViewModel>()); }
            set
            {
                _mountingPositionViewModelList = value;
                OnPropertyChanged("MountingPositions");
            }
        }

        /// <summary>
        /// Indicates a system with gear or not.
        /// </summary>
        public bool IsSystemWithGear
        {
            get { return _isSystemWithGear; }
            set
            {
                _isSystemWithGear = value;
                // Update the validity of the gear-dependent positions before raising the property
                // change, so listeners see positions that are already consistent.
                OnIsSystemWithGearChanged(value);
                OnPropertyChanged("IsSystemWithGear");
            } // [MappingDefinition_Final.doc] 2.2.8 Gear (UINT16)
        }

        /// <summary>
        /// Gets the functionality changed command.
        /// </summary>
        /// <value>
        /// The functionality changed command.
        /// </value>
        public ICommand FunctionalitySelectionChanged
        {
            get
            {
                return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, (e) => true));
            }
        }

        /// <summary>
        /// Gets the mounting position changed command.
        /// </summary>
        /// <value>
        /// The mounting position changed command.
        /// </value>
        public ICommand MountingPositionSelectionChanged
        {
            get
            {
                return _mountingPositionChanged ?? (_mountingPositionChanged = new DelegateCommand<RoutedEventArgs>(OnMountingPositionSelectionChanged, (e) => true));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the view model with the specified source and initialize mode.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="mode">Initialize mode.</param>
        /// <returns>Returns initialize result.</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = false;

            // Only Minimized mode builds the sensor and mounting models. For any other mode the
            // result stays false and the base class is never initialized.
            if (mode == UiElementInitializeMode.Minimized)
            {
                // CreateViewModels must have run first, otherwise no sensor view models exist and
                // this returns false.
                result = InitializeSensorViewModels(source);

                if (result)
                {
                    result = InitMountingPositionModel();
                }
            }

            if (result)
            {
                // Call Basemethod after setting the element state regarding their initialize state and mode (Prevent executing Show-Methods two times)
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// Finally initialize sensor selection item.
        /// </summary>
        /// <param name="isEcMotorType">Indicates if the machine is ec type, means the motor type is ec or not.</param>
        /// <param name="isSsiCommutationCompatible">Indicates if the machine is ssi commutation compatible or not.</param>
        public void InitSensorSelectionItem(bool isEcMotorType, bool isSsiCommutationCompatible)
        {
            // [RefFrm_037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors

            List<string> functionalityNames = new List<string>();
            if (Connector != null)
            {
                // EC motors offer every functionality, or all but None when SSI commutation is not
                // possible. Other motors drop the hall sensor entry.
                if (isEcMotorType) // [RefFrm_037_Final.doc] 4.1.1 Rule #2
                {
                    if (isSsiCommutationCompatible)
                    {
                        // This is the connector's own list; the filter branches may remove an
                        // entry from that same list in place.
                        functionalityNames = Connector.Functionalities; // Filter None state is not necessary
                    }
                    else
                    {
                        functionalityNames = FilterNoneFunctionality(Connector.Functionalities); // [RefFrm_037_Final.doc] 4.1.1 Rule #4 (Filter None state)
                    }
                }
                else // [RefFrm_037_Final.doc] 4.1.1 Rule #3
                {
                    functionalityNames = FilterHallSensorFunctionality(Connector.Functionalities); // [RefFrm_037_Final.doc] 4.1.1 Rule #5 (Filter HallSensor state)
                }
            }

            // [RefFrm_037_Final.doc] 4.1.2 ... (Together with all the filtered entries of the ViewModel access counter list)
            _functionalities = GetFunctionalityCorrespondingViewModels(functionalityNames); //  Together with all the filtered entries of the ViewModel access counter list

            // [RefFrm_037_Final.doc] 4.1.1 Rule #1, #6/#8 (Hall sensors/Encoder)
            // [RefFrm_037_Final.doc] 7. [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] 7.Sensor settings
            if (_functionalities.Count > 0 && !_functionalities.Contains(Functionality))
            {
                // [RefFrm_037_Final.doc] 4.1.1 Rule #12 / if functionality is not available set it to first entry of the collection

                Functionality = _functionalities[0]; // [RefFrm_037_Final.doc] 4.1.2 ... (Hall sensors are set as active sensor by default)
            }
        }

        /// <summary>
        /// Initializes the sensor selection item.
        /// Instantiates and initializes the sensor view models based on the corresponding functionalities.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Returns the initialize result.</returns>
        private bool InitializeSensorViewModels(object source)
        {
            bool result = false;

            // Initialize ViewModels with start values
            if (_noneSensorTypeViewModel != null)
            {
                // Each call overwrites the result, so only the last view model that exists decides
                // the outcome. Earlier failures are not kept.
                result = _noneSensorTypeViewModel.Initialize(source, UiElementInitializeMode.Minimized);
            }

            if (_digitalHallSensorsViewModel != null)
            {
                result = _digitalHallSensorsViewModel.Initialize(source, UiElementInitializeMode.Minimized);
            }

            if (_digitalIncrementalEncoderViewModel != null)
            {
                result = _digitalIncrementalEncoderViewModel.Initialize(source, UiElementInitializeMode.Minimized);
            }

            if (_analogIncrementalEncoderViewModel != null)
            {
                result = _analogIncrementalEncoderViewModel.Initialize(source, UiElementInitializeMode.Minimized);
            }

            if (_ssiAbsoluteEncoderViewModel != null)
            {
                result = _ssiAbsoluteEncoderViewModel.Initialize(source, UiElementInitializeMode.Minimized);
            }

            return result;
        }

        /// <summary>
        /// Initializes the mounting position model.
        /// </summary>
        /// <returns>Returns the initialize result.</returns>
        private bool InitMountingPositionModel()
        {
            bool result = false;

            ParameterStructVariableProxy mountingPositionVariable = GetMountingPositionVariable();

            // None takes priority over a real mounting-position variable: the variable is wrapped
            // in a None model instead.
            if (PredefinedFunctionality == SensorPredefinedFunctionality.None)
            {
                result = InitMountingPositionModel(new NoneMountingPositionModel(mountingPositionVariable));
            }
            else if (mountingPositionVariable != null)
            {
                result = InitMountingPositionModel(mountingPositionVariable);
            }
            else if (_connectorProxy != null)
            {
                // Keep ViewModel future available (Necessary due to UI element showing/hiding state machine)
                if (_connectorProxy.Index == 3) // [RefFrm_048_Final.doc] Logic based index check (FieldLifePLus Board)
                {
                    result = InitMountingPositionModel(new NoneMountingPositionModel());
                }
                else
                {
                    result = InitMountingPositionModel(new FallbackMountingPositionModel());
                }
            } // [RefFrm_036_Final.doc] 2.3.1 SCD1-307 (Multi connector support)

            return result;
        }

        /// <summary>
        /// Initializes the mounting position model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>Returns the initialize result.</returns>
        public bool InitMountingPositionModel(MountingPositionViewModel viewModel)
        {
            bool result = false;

            // Returns false, and writes nothing, when this exact model is already the current
            // mounting position.
            if (viewModel != null && MountingPosition != viewModel)
            {
                MountingPosition = viewModel;

                // The write raises MountingPositionChanged when it succeeds, so listeners may be
                // notified twice: once here and once for the explicit event below.
                WriteMountingPositionModel(viewModel);

                MountingPositions = new List<MountingPositionViewModel> { viewModel };

                // Trigger only mounting position change event here. Other not relevant changes on the drive would cause irrelevant reset actions 
                // (e.g. axis selection change on startup  will cause changes in CAN address and bit rate, which would trigger reset (which is unnecessary here))
                OnMountingPositionChanged(new GenericEventArgs<MountingPositionViewModel>(viewModel));

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Initializes the mounting position model with the specified parameter model.
        /// </summary>
        /// <param name="parameterModel">The parameter model.</param>
        /// <returns>Returns the initialize result.</returns>
        public bool InitMountingPositionModel(IParameterModel parameterModel)
        {
            bool result = false;

            if (parameterModel != null)
            {
                // Update help id to current connector instance
                SetObjectHelpId(parameterModel.Index, parameterModel.SubIndex);

                List<string> labelRange = new List<string>();
                List<long> valueRange = new List<long>();

                string storedLabel = string.Empty;
                string label = string.Empty;

                // Labels and values come from two separate reads of the enum range and are paired
                // by position. CreateMountingPositionList returns an empty list if their counts
                // differ.
                if (parameterModel.GetEnumRange(ref labelRange) && parameterModel.GetEnumRange(ref valueRange))
                {
                    MountingPositions = CreateMountingPositionList(parameterModel, labelRange, valueRange);
                }
                else
                {
                    MountingPositions = new List<MountingPositionViewModel>();
                }

                // Positions are matched by the stored enum label. If no label matches,
                // MountingPosition becomes null and nothing is shown.
                if (parameterModel.GetValue(ref storedLabel, ref label, ValueFormat.Enum))
                {
                    if (MountingPosition != null)
                    {
                        MountingPosition.Hide();
                    }

                    MountingPosition = FindMountingPosition(storedLabel);
                    if (MountingPosition != null)
                    {
                        MountingPosition.ParameterModel = parameterModel;
                        MountingPosition.Show();
                    }
                }

                // Returns true whenever a model was given, even when no range or stored value
                // could be read.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Shows the UI element for the startup wizard.
        /// </summary>
        /// <returns>Returns result.</returns>
        public override bool Show()
        {
            if (ActiveViewModel != null)
            {
                ActiveViewModel.Show();
            }

            return base.Show();
        }

        /// <summary>
        /// Hides the UI element for the startup wizard.
        /// </summary>
        /// <returns>Returns result.</returns>
        public override bool Hide()
        {
            if (ActiveViewModel != null)
            {
                ActiveViewModel.Hide();
            }

            return base.Hide();
        }

        /// <summary>
        /// Creates the <see cref="SensorViewModelBase" /> instances for the sensor selection item.
        /// </summary>
        public void CreateViewModels()
        {
            List<string> functionalityNames = new List<string>();
            List<long> functionalityValues = new List<long>();

            if (_connectorProxy != null)
            {
                IParameterModel parameterModel = _connectorProxy.FunctionalitySelectionParameter;
                if (parameterModel != null)
                {
                    parameterModel.GetEnumRange(ref functionalityNames);
                    parameterModel.GetEnumRange(ref functionalityValues);

                    // Names and values are paired by index, so lists of different lengths produce
                    // no view models at all. A later entry of the same kind replaces the view
                    // model created for an earlier one.
                    if (functionalityNames.Count == functionalityValues.Count)
                    {
                        for (int i = 0; i < functionalityNames.Count; i++)
                        {
                            string functionalityName = functionalityNames[i];
                            long functionalityValue = functionalityValues[i];

                            switch (ConvertFunctionalityValueToPredefinedFunctionality(functionalityValue))
                            {
                                case SensorPredefinedFunctionality.None:

                                    CreateNoneSensorTypeViewModel(functionalityName);
                                    break;

                                case SensorPredefinedFunctionality.HallSensors:

                                    CreateHallSensorsViewModel(functionalityName);
                                    break;

                                case SensorPredefinedFunctionality.IncrementalEncoder:

                                    CreateIncrementalEncoderViewModel(functionalityName);
                                    break;

                                case SensorPredefinedFunctionality.AnalogIncrementalEncoder:

                                    CreateAnalogIncrementalEncoderViewModel(functionalityName);
                                    break;

                                case SensorPredefinedFunctionality.SsiEncoder:

                                    CreateSsiAbsoluteEncoderViewModel(functionalityName);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the <see cref="NoneSensorTypeViewModel"/> instance.
        /// </summary>
        /// <param name="label">Label name.</param>
        private void CreateNoneSensorTypeViewModel(string label)
        {
            NoneSensorTypeViewModel sensorViewModel = new NoneSensorTypeViewModel()
            {
                Label = label,
                ParameterDictionary = ParameterDictionary,
                StartupWizardDeviceInfos = StartupWizardDeviceInfos,
                Axis = Axis
            };

            sensorViewModel.InitParent(this);

            _noneSensorTypeViewModel = sensorViewModel;
        }

        /// <summary>
        /// Creates the hall sensors view model.
        /// </summary>
        /// <param name="label">Label name.</param>
        protected virtual void CreateHallSensorsViewModel(string label)
        {
            DigitalHallSensorsViewModel sensorViewModel = new DigitalHallSensorsViewModel()
            {
                Label = label,
                ParameterDictionary = ParameterDictionary,
                StartupWizardDeviceInfos = StartupWizardDeviceInfos,
                Axis = Axis
            };

            sensorViewModel.InitParent(this);

            _digitalHallSensorsViewModel = sensorViewModel;
        }

        /// <summary>
        /// Creates the incremental encoder.
        /// </summary>
        /// <param name="label">Label name.</param>
        protected virtual void CreateIncrementalEncoderViewModel(string label)
        {
            DigitalIncrementalEncoderViewModel sensorViewModel = new DigitalIncrementalEncoderViewModel()
            {
                Label = label,
                ParameterDictionary = ParameterDictionary,
                StartupWizardDeviceInfos = StartupWizardDeviceInfos,
                Axis = Axis
            };

            sensorViewModel.InitParent(this);

            _digitalIncrementalEncoderViewModel = sensorViewModel;
        }

        /// <summary>
        /// Creates the analog incremental encoder.
        /// </summary>
        /// <param name="label">Label name.</param>
        protected virtual void CreateAnalogIncrementalEncoderViewModel(string label)
        {
            AnalogIncrementalEncoderViewModel sensorViewModel = new AnalogIncrementalEncoderViewModel()
            {
                Label = label,
                ParameterDictionary = ParameterDictionary,
                StartupWizardDeviceInfos = StartupWizardDeviceInfos,
                Axis = Axis
            };

            sensorViewModel.InitParent(this);

            _analogIncrementalEncoderViewModel = sensorViewModel;
        }

        /// <summary>
        /// Creates the SSI absolute encoder.
        /// </summary>
        /// <param name="label">Label name.</param>
        protected virtual void CreateSsiAbsoluteEncoderViewModel(string label)
        {
            SsiAbsoluteEncoderViewModel sensorViewModel = new SsiAbsoluteEncoderViewModel()
            {
                Label = label,
                ParameterDictionary = ParameterDictionary,
                StartupWizardDeviceInfos = StartupWizardDeviceInfos,
                Axis = Axis
            };

            sensorViewModel.InitParent(this);

            _ssiAbsoluteEncoderViewModel = sensorViewModel;
        }

        /// <summary>
        /// Creates the mounting position view model list.
        /// </summary>
        /// <param name="parameterModel">The parameter model.</param>
        /// <param name="labelRange">The label range.</param>
        /// <param name="valueRange">The value range.</param>
        /// <returns>Returns the mounting position view model list.</returns>
        private List<MountingPositionViewModel> CreateMountingPositionList(IParameterModel parameterModel, List<string> labelRange, List<long> valueRange)
        {
            List<MountingPositionViewModel> result = new List<MountingPositionViewModel>();

            if (labelRange.Count == valueRange.Count)
            {
                for (int i = 0; i < labelRange.Count; i++)
                {
                    MountingPositionViewModel viewModel = new MountingPositionViewModel()
                    {
                        Label = labelRange[i],
                        ParameterValue = valueRange[i],
                        ParameterModel = parameterModel
                    };

                    viewModel.InitParent(this);

                    result.Add(viewModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a mounting position.
        /// </summary>
        protected virtual MountingPositionViewModel CreateMountingPosition()
        {
            MountingPositionViewModel viewModel = new MountingPositionViewModel();
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Method to filter none-functionality from list.
        /// </summary>
        /// <param name="functionalities">List of functionalities.</param>
        /// <returns>List of filtered functionalities.</returns>
        /// <remarks>[RefFrm_037_Final.doc] 4.1.1 Rule #4 (Filter None state)</remarks>
        private List<string> FilterNoneFunctionality(List<string> functionalities) // [RefFrm_037_Final.doc] 4.1.1 Rule #4 (Filter None state)
        {
            List<string> filteredFunctionalities = functionalities;

            // Only connector index 3 drops an entry, and it assumes None is the first entry. The
            // list passed in is modified in place.
            if (Connector != null && Connector.Index == 3 && filteredFunctionalities.Count > 0) // [RefFrm_048_Final.doc] Logic based index check (FieldLifePLus Board)
            {
                // FieldLifePlusBoard: Remove None
                filteredFunctionalities.RemoveAt(0);
            }

            return filteredFunctionalities;
        }

        /// <summary>
        /// Method to filter Hall sensors functionality from list.
        /// </summary>
        /// <param name="functionalities">List of functionalities.</param>
        /// <returns>List of filtered functionalities.</returns>
        /// <remarks>[RefFrm_037_Final.doc] 4.1.1 Rule #5 (Filter HallSensor state)</remarks>
        private List<string> FilterHallSensorFunctionality(List<string> functionalities) // [RefFrm_037_Final.doc] 4.1.1 Rule #5 (Filter HallSensor state)
        {
            List<string> filteredFunctionalities = functionalities;

            // Only connector index 3 drops an entry, and it assumes hall sensors are the second
            // entry. The list passed in is modified in place.
            if (Connector != null && Connector.Index == 3 && filteredFunctionalities.Count > 1) // [RefFrm_048_Final.doc] Logic based index check (FieldLifePLus Board)
            {
                // FieldLifePlusBoard: Remove HallSensorType
                filteredFunctionalities.RemoveAt(1);
            }

            return filteredFunctionalities;
        }

        /// <summary>
        /// Get corresponding <see cref="SensorViewModelBase"/> instances of the functionality names.
        /// </summary>
        /// <param name="functionalityNames">Collection of functionality names to search for.</param>
        /// <returns>Returns a collection of displayed item create for the functionalities and functionality name.</returns>
        private List<SensorViewModelBase> GetFunctionalityCorrespondingViewModels(List<string> functionalityNames) // [RefFrm_037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors
        {
            List<SensorViewModelBase> viewModels = new List<SensorViewModelBase>();

            // [RefFrm_037_Final.doc] 5.2.4 New panel template => Hall sensors
            foreach (string functionalityName in functionalityNames)
            {
                SensorViewModelBase viewModel = SearchSensorViewModel(functionalityName);
                if (viewModel != null)
                {
                    viewModels.Add(viewModel); // [RefFrm_037_Final.doc] 7. [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] 7.Sensor settings
                }
            }

            return viewModels;
        }

        /// <summary>
        /// Converts a functionality value to a pre defined functionality.
        /// </summary>
        /// <param name="functionalityValue">The functionality value.</param>
        /// <returns>Returns the corresponding pre defined value, or None if not supported.</returns>
        private SensorPredefinedFunctionality ConvertFunctionalityValueToPredefinedFunctionality(long functionalityValue)
        {
            SensorPredefinedFunctionality value;

            // Mapping from drive enum values: 1 is incremental encoder, 2 is analog, 3 is SSI, and
            // 16 is hall sensors. Any other value, including 0, becomes None.
            switch (functionalityValue)
            {
                case 1:

                    value = SensorPredefinedFunctionality.IncrementalEncoder;
                    break;

                case 2:

                    value = SensorPredefinedFunctionality.AnalogIncrementalEncoder;
                    break;

                case 3:

                    value = SensorPredefinedFunctionality.SsiEncoder;
                    break;

                case 16:

                    value = SensorPredefinedFunctionality.HallSensors;
                    break;

                default:

                    value = SensorPredefinedFunctionality.None;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Raises the <see cref="E:MountingPositionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="CommonNetLib.Common.GenericEventArgs{MountingPositionViewModel}"/> instance containing the event data.</param>
        protected virtual void OnMountingPositionChanged(GenericEventArgs<MountingPositionViewModel> e)
        {
            MountingPositionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gear state (System with/without gear) has been changed. Reset the MountingPosition respectively.
        /// </summary>
        /// <param name="isSystemWithGear">Indicates a system with gear or not.</param>
        private void OnIsSystemWithGearChanged(bool isSystemWithGear)
        {
            foreach (MountingPositionViewModel item in MountingPositions)
            {
                // Only the position whose value is 1 depends on the gear. It is valid exactly when
                // the system has a gear, and listeners are notified only when that changes.
                if (item.ParameterValue == 1 && item.IsValid != isSystemWithGear)
                {
                    item.IsValid = isSystemWithGear;
                    OnMountingPositionChanged(new GenericEventArgs<MountingPositionViewModel>(item));
                }
            }
        }

        /// <summary>
        /// Methods handles functionality change.
        /// </summary>
        /// <param name="e">Routed event args.</param>
        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            Selector item;
            if ((item = e?.Source as Selector) != null) // [RefFrm037_Final.doc] 1.2 [SCD1-8_a14ab738fcb37a8d12847c52eb09a7f1f26d03ee/SCD1-9_27e589017a2d96cf0ddae864fca2cd982984ff5d] Sensors
            {
                SensorViewModelBase viewModel = item.SelectedValue as SensorViewModelBase;
                if (viewModel != null && Functionality != viewModel)
                {
                    // Throws when the current functionality is null, for example when the
                    // connector's stored label matches no child view model.
                    if (!Functionality.IsValid)
                    {
                        Functionality.RestoreModelValue(true); // Restore current functionality value in case of invalid ViewModel (case: encoder pulse - wrong combobox entry - change to other functionality - change to encoder again)
                    }

                    // Write the new functionality first so that ActiveViewModel and the validity
                    // reset act on the newly selected view model.
                    Functionality = viewModel;

                    ActiveViewModel = Functionality;

                    // No need to update, because functionalities have no special setting commands
                    Functionality.IsValid = true;
                    IsValid = true;
                }
            }
        }

        /// <summary>
        /// Methods handles mounting position change.
        /// </summary>
        /// <param name="e">Routed event args.</param>
        private void OnMountingPositionSelectionChanged(RoutedEventArgs e)
        {
            if (e != null)
            {
                Selector item;
                if ((item = e.Source as Selector) != null)
                {
                    MountingPositionViewModel viewModel;
                    if ((viewModel = item.SelectedValue as MountingPositionViewModel) != null)
                    {
                        if (MountingPosition != null)
                        {
                            MountingPosition.Hide();
                        }

                        MountingPosition = viewModel;

                        if (MountingPosition != null)
                        {
                            MountingPosition.Show();
                        }

                        // The write happens after the visual switch and raises
                        // MountingPositionChanged only when it succeeds.
                        WriteMountingPositionModel(viewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Method to search for a parameter entry based on index/subindex.
        /// </summary>
        /// <param name="index">Index to search for.</param>
        /// <param name="subIndex">SubIndex to search for.</param>
        /// <param name="parameterEntry">Resulting parameter entry.</param>
        /// <returns>Returns search result.</returns>
        public bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
        {
            bool result = false;

            if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
                if (parameterEntry != null)
                {
                    result = true;
                }
            }
            else
            {
                parameterEntry = null; // Create initialization value, because of the out parameter
            }

            return result;
        }

        /// <summary>
        /// Search for corresponding view model.
        /// </summary>
        /// <param name="functionalityName">The functionality name.</param>
        /// <returns>Returns the corresponding sensor view model.</returns>
        private SensorViewModelBase SearchSensorViewModel(string functionalityName)
        {
            SensorViewModelBase sensorViewModel = null;

            if (ChildElements != null)
            {
                // [RefFrm037_Final.doc] 5.2.4 New panel template => Hall sensors
                foreach (UiElementViewModel item in ChildElements)
                {
                    if (item is SensorViewModelBase && item.Label == functionalityName)
                    {
                        sensorViewModel = item as SensorViewModelBase;
                        break;
                    }
                }
            }

            return sensorViewModel;
        }

        /// <summary>
        /// Search for specified mounting possition name.
        /// </summary>
        /// <param name="label">The mounting position name.</param>
        /// <returns>Returns mounting position item.</returns>
        private MountingPositionViewModel FindMountingPosition(string label)
        {
            MountingPositionViewModel position = null;

            // [RefFrm037_Final.doc] 5.2.4 New panel template => Mounting position
            foreach (MountingPositionViewModel item in MountingPositions)
            {
                if (item.Label == label)
                {
                    position = item;
                    break;
                }
            }

            return position;
        }

        /// <summary>
        /// Updates the enable state.
        /// </summary>
        public void UpdateEnableState()
        {
            // [RefFrm037_Final.doc] 5.2.5 Exceptional operation rule #26: Free change if displayed functionalities are None-sensortype only, regardless other functionalities are set in the hardware parameters
            IsEnabled = !IsOnlyNoneFunctionalitySelectable();
        }

        /// <summary>
        /// Updates the mounting position model.
        /// </summary>
        private void UpdateMountingPositionModel() // [RefFrm037_Final.doc] 4.4.2 Rule #2
        {
            InitMountingPositionModel();

            // Re-apply the gear rule to the freshly built positions, since rebuilding them drops
            // the validity that was set earlier.
            foreach (MountingPositionViewModel item in MountingPositions)
            {
                UpdateMountingPositionModel(item);
            }
        }

        /// <summary>
        /// Determines whether [is only none functionality selectable].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is only none functionality selectable]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsOnlyNoneFunctionalitySelectable() // [RefFrm037_Final.doc] 5.2.5 Exceptional operation rule #26: Free change if displayed functionalities are None-sensortype only, regardless other functionalities are set in the hardware parameters
        {
            bool result = true;

            List<long> functionalityValues = new List<long>();

            if (_connectorProxy != null)
            {
                IParameterModel parameterModel = _connectorProxy.FunctionalitySelectionParameter;
                if (parameterModel != null)
                {
                    // The result is true when the range is empty or no connector or parameter
                    // exists, so the item is then disabled.
                    parameterModel.GetEnumRange(ref functionalityValues); // Value of None-sensortype is 0

                    foreach (long functionalityValue in functionalityValues)
                    {
                        if (functionalityValue != 0)
                        {
                            result = false; // One functionality is not a None-sensortype, restore behavior
                        }
                    }
                }
            }

            return result; // [RefFrm037_Final.doc] Table 18: WizardSensorCellHallsensorFunctionalityAvaliablestate = Function of inputted hardware parameter => Only None sensor type enabled (Hall sensor and encoder functionality disabled)
        }

        /// <summary>
        /// Method to check if all visible child elements are valid.
        /// </summary>
        /// <returns>Returns the validity state.</returns>
        protected override bool AreAllChildElementsValid()
        {
            bool result = true;
            if (ChildElements != null)
            {
                foreach (UiElementViewModel child in ChildElements)
                {
                    if (child.ForwardValidStateToParent && !child.IsValid && child.IsVisible)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates, if the UiElement and its descendants are valid. This can be overridden, to provide a custom local validation logic.
        /// </summary>
        /// <param name="validateDescendantsOnly">Indicates if local validation should be performed or not.</param>
        /// <returns>Returns a value indicating whether the UiElement is valid.</returns>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            bool isValid = true;

            // Validity follows only the active sensor view model. With no active view model the
            // item counts as valid.
            if (ActiveViewModel != null)
            {
                // Evaluate current active model if SensorSelectionItem is valid
                isValid = ActiveViewModel.IsValid;
            }

            SetInternalIsValid(isValid);

            return isValid;
        }

        /// <summary>
        /// Writes the mounting position model to the dictionary.
        /// </summary>
        /// <param name="mountingPosition">The mounting position view model.</param>
        /// <returns>Returns the write result.</returns>
        private bool WriteMountingPositionModel(MountingPositionViewModel mountingPosition)
        {
            bool result = false;

            IParameterModel parameterModel = mountingPosition?.ParameterModel;
            // A None model writes its numeric value and every other model writes its label.
            // Nothing is written when there is no parameter model.
            if (mountingPosition is NoneMountingPositionModel)
            {
                if (parameterModel != null)
                {
                    result = parameterModel.SetValue(mountingPosition.ParameterValue);
                }
            }
            else if (parameterModel != null)
            {
                result = parameterModel.SetValue(mountingPosition.Label);
            }

            if (result)
            {
                OnMountingPositionChanged(new GenericEventArgs<MountingPositionViewModel>(mountingPosition));
            }

            return result;
        }

        /// <summary>
        /// Updates the mounting position model.
        /// </summary>
        /// <param name="mountingPositionViewModel">The mounting position view model.</param>
        public void UpdateMountingPositionModel(MountingPositionViewModel mountingPositionViewModel)
        {
            if (mountingPositionViewModel != null && mountingPositionViewModel.ParameterValue == 1 && mountingPositionViewModel.IsValid != IsSystemWithGear)
            {
                mountingPositionViewModel.IsValid = IsSystemWithGear;
            }
        }

        /// <summary>
        /// Gets the connector-specific mounting-position structure variable, if present in the ControlStructure.
        /// </summary>
        /// <returns>Returns the connector-specific mounting-position variable, or null if not present.</returns>
        private ParameterStructVariableProxy GetMountingPositionVariable()
        {
            ParameterStructVariableProxy variable = null;

            DcsDeviceDrive dcsDeviceDrive = DcsDeviceDrive;
            string mountingPositionVariableBaseName = SensorsMappingDefinition?.GetTypeUniqueId(ControlStructureBits.MountingPositionSensor);
            ParameterEntryProxy controlStructure;

            if (dcsDeviceDrive != null
                && _connectorProxy != null
                && !string.IsNullOrEmpty(mountingPositionVariableBaseName)
                && SearchParameter(dcsDeviceDrive.ControlStructure.Index, dcsDeviceDrive.ControlStructure.SubIndex, out controlStructure)
                && controlStructure != null)
            {
                // The variable name is the base id followed by the connector index, so each
                // connector reads its own variable.
                string connectorVariableName = string.Format("{0}{1}", mountingPositionVariableBaseName, _connectorProxy.Index);
                variable = controlStructure.GetStructVariable(connectorVariableName);
            }

            return variable;
        }
        #endregion
    }
}
