/*
 * Builds the wizard sub-page for a digital incremental encoder. It finds the encoder's
 * pulse-number parameter and its type struct on the drive for connector 1 or 2. It binds them to a
 * pulse-count edit, an index-type combo and a two-option direction radio group. Resources and the
 * lazily created child view models are set up in the constructor, while parameter lookup waits for
 * Initialize, because it needs the parent SensorSelectionItem. Show reloads the children's values
 * from their parameters, and the direction flags are recomputed by GetDirection both on Show and
 * whenever the polarity struct member raises Changed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
    /// <summary>
    /// Type and polarity come from one struct parameter and the pulse count from a separate scalar
    /// parameter; all of them are found through the parent's SearchParameter using the connector
    /// index.
    /// </summary>
    public class DigitalIncrementalEncoderViewModel : SensorViewModelBase
    {
        #region Fields
        /// <summary>
        /// Filled by InitIncEncoderMappingDefinition; translates an IncEncoderType into the id of a
        /// member of the encoder type struct.
        /// </summary>
        private MappingDefinition _mappingDefinition;
        private bool _isDirectionVisible = false;
        private bool _isIndexTypeVisible = false;
        /// <summary>
        /// This flag and the next mirror the polarity value; GetDirection always sets them as
        /// opposites.
        /// </summary>
        private bool _isDravovanDirection = false;
        private bool _isInvertedDirection = false;
        private ParameterComboViewModel _typeViewModel = null;
        private ParameterEditViewModel _numberOfPulsesViewModel = null;
        private ParameterRadioGroupViewModel _sensorDirectionViewModel = null;
        /// <summary>
        /// Kept after the first successful lookup, so InitDirection and InitType share one struct
        /// parameter instead of searching twice.
        /// </summary>
        private ParameterEntryProxy _incrementalEncoderType = null;
        private ParameterEntryProxy _pulseNumberIncrementalEncoder = null;
        /// <summary>
        /// Polarity member of _incrementalEncoderType; both radio options are bound to it, and its
        /// Changed event drives GetDirection.
        /// </summary>
        private ParameterStructVariableProxy _encoderDirection = null;
        /// <summary>
        /// Index-type member; when the struct has no such member, the type combo gets no model and
        /// stays hidden.
        /// </summary>
        private ParameterStructVariableProxy _encoderTypeIndex = null;
        /// <summary>
        /// Resources from this assembly's Generic.xaml, used only for the direction tooltips; the
        /// radio labels come from the shared ResourceDictionaries instead.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Only resources and display flags are set here; parameters cannot be looked up yet
        /// because they are reached through Parent, which Initialize relies on.
        /// </summary>
        public DigitalIncrementalEncoderViewModel() : base(SensorPredefinedFunctionality.IncrementalEncoder)
        {
            InitResources();
            InitControls();
        }
        #endregion //Constructor

        #region Helpers
        /// <summary>
        /// Each child created by these helpers is given this view model as its parent before it is
        /// used.
        /// </summary>
        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            ParameterEditViewModel result = new ParameterEditViewModel();
            result.InitParent(this);
            return result;
        }

        private ParameterComboViewModel CreateParameterComboViewModel()
        {
            ParameterComboViewModel result = new ParameterComboViewModel();
            result.InitParent(this);
            return result;
        }
        #endregion // Helpers

        #region Public properties
        /// <summary>
        /// Use this property to change the visibility of the Direction-Group
        /// </summary>
        public bool IsDirectionVisible
        {
            get
            {
                return _isDirectionVisible;
            }
            set
            {
                if (_isDirectionVisible != value)
                {
                    _isDirectionVisible = value;
                    OnPropertyChanged("IsDirectionVisible");
                }
            }
        }

        /// <summary>
        /// Use this property to change the visibility of the Type-Group
        /// </summary>
        public bool IsIndexTypeVisible
        {
            get
            {
                return _isIndexTypeVisible;
            }
            set
            {
                if (_isIndexTypeVisible != value)
                {
                    _isIndexTypeVisible = value;
                    OnPropertyChanged("IsIndexTypeVisible");
                }
            }
        }

        /// <summary>
        /// Use this property to change the visibility of the drive direction
        /// </summary>
        public bool IsDravovanDirection
        {
            get
            {
                return _isDravovanDirection;
            }
            set
            {
                if (_isDravovanDirection != value)
                {
                    _isDravovanDirection = value;
                    OnPropertyChanged("IsDravovanDirection");
                }
            }
        }

        /// <summary>
        /// Use this property to change the visibility of the drive direction
        /// </summary>
        public bool IsInvertedDirection
        {
            get
            {
                return _isInvertedDirection;
            }
            set
            {
                if (_isInvertedDirection != value)
                {
                    _isInvertedDirection = value;
                    OnPropertyChanged("IsInvertedDirection");
                }
            }
        }

        /// <summary>
        /// The view model for the IncEncoderType ParameterEntryProxy.
        /// </summary>
        public ParameterComboViewModel TypeViewModel
        {
            get
            {
                return _typeViewModel ?? (_typeViewModel = CreateParameterComboViewModel());
            }
        }

        /// <summary>
        /// The view model for the NumOfPulse ParameterEntryProxy.
        /// </summary>
        public ParameterEditViewModel NumberOfPulsesViewModel
        {
            get
            {
                return _numberOfPulsesViewModel ?? (_numberOfPulsesViewModel = CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// The view model for the drive direction
        /// </summary>
        public ParameterRadioGroupViewModel SensorDirectionViewModel
        {
            get
            {
                // Unlike the edit and combo children, the radio group is created without a parent.
                return _sensorDirectionViewModel ??
                    (_sensorDirectionViewModel =
                    new ParameterRadioGroupViewModel());
            }
        }

        /// <summary>
        /// Object containing the mapping config for the supported incremental encoders
        /// </summary>
        protected MappingDefinition IncEncoderMappingDefinition
        {
            get
            {
                return _mappingDefinition ?? (_mappingDefinition = new MappingDefinition());
            }
        }
        #endregion // Public properties

        #region Overrides
        /// <summary>
        /// Parameter lookup runs only in Minimized mode; in any other mode result stays false, so
        /// base.Initialize is skipped and false is returned. The base sub-pages are initialized
        /// only after Init succeeds.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = false;
            if (mode == UiElementInitializeMode.Minimized)
            {
                result = Init();
            }
            if (result)
            {//initialize the sub pages.
                result = base.Initialize(source, mode);
            }
            return result;
        }

        /// <summary>
        /// Each child is reloaded from its parameter only when IsValid is true; an invalid view is
        /// left as it is, and ResetInvalidValues is what restores it.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            //Set the values
            if (result)
            {
                if (NumberOfPulsesViewModel.IsValid)
                {
                    result = NumberOfPulsesViewModel.InitModelData();
                }
            }

            // Model stays null when the type struct has no index member; in that case the combo is
            // skipped rather than failing Show.
            if (result
                && TypeViewModel.Model != null)
            {
                if (TypeViewModel.IsValid)
                {
                    result = TypeViewModel.InitModelData();
                }
            }

            if (result)
            {
                if (SensorDirectionViewModel.IsValid)
                {
                    result = SensorDirectionViewModel.InitModelData();
                }
            }
            if (result)
            {
                // The flags are refreshed last, so they match the value the radio group has just
                // loaded.
                result = GetDirection();
            }
            return result;
        }
        #endregion // Overrides

        #region Initialization
        /// <summary>
        /// InitDirection must run before InitSensorDirectionViewModel, because the radio options
        /// are bound to _encoderDirection, which InitDirection fills. The mapping must be filled
        /// before InitDirection and InitType read ids from it. A failing step stops all later ones.
        /// </summary>
        private bool Init()
        {
            bool result = InitNumberOfPulses();

            // Its outcome does not affect result, so it runs even when the pulse-number lookup
            // fails.
            InitIncEncoderMappingDefinition();

            if (result)
            {
                result = InitDirection();
            }

            if (result)
            {
                result = InitSensorDirectionViewModel();
            }

            if (result)
            {
                result = InitType();
            }
            
            return result;
        }

        /// <summary>
        /// Virtual, so a derived page can register different struct member ids for Index and
        /// Polarity.
        /// </summary>
        protected virtual void InitIncEncoderMappingDefinition()
        {
            IncEncoderMappingDefinition.AddItem(new IncEncoderMappingDefinitionItem(IncEncoderType.Index, "SIncEncoderType_Index"));
            IncEncoderMappingDefinition.AddItem(new IncEncoderMappingDefinitionItem(IncEncoderType.Polarity, "SIncEncoderType_Polarity"));
        }

        private void InitResources()
        {
            // The pack URI is built from the executing assembly's name, so it points at this
            // library's Generic.xaml.
            _resourceDictionary = new ResourceDictionary()
            {
                Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
            };
        }

        private void InitControls()
        {
            // Reading these properties also creates the two child view models; their own labels
            // are hidden.
            TypeViewModel.ShowLabel = false;
            NumberOfPulsesViewModel.ShowLabel = false;
        }

        /// <summary>
        /// Picks the encoder 1 or encoder 2 pulse-number parameter by connector index. Any other
        /// index, a missing connector or a parent that is not a SensorSelectionItem gives false.
        /// Success is judged by the out field being non-null, not by SearchParameter's return
        /// value.
        /// </summary>
        private bool InitNumberOfPulses()
        {
            bool result = false;

            SensorSelectionItem sensorSelectionItem = Parent as SensorSelectionItem;
            if (sensorSelectionItem != null)
            {
                if (sensorSelectionItem.Connector != null)
                {
                    DcsDeviceDrive dcsDeviceDrive = sensorSelectionItem.DcsDeviceDrive;
                    switch (sensorSelectionItem.Connector.Index)
                    {
                        case 1:
                            sensorSelectionItem.SearchParameter(dcsDeviceDrive.DigitalIncrementalEncoder1PulseNumber.Index, dcsDeviceDrive.DigitalIncrementalEncoder1PulseNumber.SubIndex, out _pulseNumberIncrementalEncoder);
                            break;
                        case 2:
                            sensorSelectionItem.SearchParameter(dcsDeviceDrive.DigitalIncrementalEncoder2PulseNumber.Index, dcsDeviceDrive.DigitalIncrementalEncoder2PulseNumber.SubIndex, out _pulseNumberIncrementalEncoder);
                            break;
                    }
                    if (_pulseNumberIncrementalEncoder != null)
                    {
                        result = NumberOfPulsesViewModel.InitModel(_pulseNumberIncrementalEncoder);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The lookup runs only once; when the struct is already held, this returns true without
        /// reading the connector. It is called from both InitDirection and InitType, so the second
        /// call normally takes that path. Here SearchParameter's return value is the result.
        /// </summary>
        private bool InitEncoderTypeVariable()
        {
            bool result = false;

            SensorSelectionItem sensorSelectionItem = Parent as SensorSelectionItem;
            if (sensorSelectionItem != null)
            {
                if (_incrementalEncoderType == null)
                {
                    if (sensorSelectionItem.Connector != null)
                    {
                        DcsDeviceDrive dcsDeviceDrive = sensorSelectionItem.DcsDeviceDrive;
                        switch (sensorSelectionItem.Connector.Index)
                        {
                            case 1:
                                result = sensorSelectionItem.SearchParameter(dcsDeviceDrive.DigitalIncrementalEncoder1Type.Index, dcsDeviceDrive.DigitalIncrementalEncoder1Type.SubIndex, out _incrementalEncoderType);
                                break;
                            case 2:
                                result = sensorSelectionItem.SearchParameter(dcsDeviceDrive.DigitalIncrementalEncoder2Type.Index, dcsDeviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out _incrementalEncoderType);
                                break;
                        }
                    }
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// When the index member is missing, InitEncoderTypeVariable's result is returned
        /// unchanged. Example: the struct is already held and has no index member, so the result is
        /// true and IsIndexTypeVisible stays false.
        /// </summary>
        private bool InitType()
        {
            bool result = InitEncoderTypeVariable();
            if (_incrementalEncoderType != null)
            {
                string typeUniqueId = IncEncoderMappingDefinition.GetTypeUniqueId(IncEncoderType.Index);
                _encoderTypeIndex = _incrementalEncoderType.GetStructVariable(typeUniqueId);
                if (_encoderTypeIndex != null)
                {
                    result = TypeViewModel.InitModel(_encoderTypeIndex);
                    IsIndexTypeVisible = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Subscribes to the polarity member so later changes update the flags. The direction group
        /// becomes visible only if the current polarity value can be read. If it cannot, result is
        /// false and Init stops before the radio group and the type are set up.
        /// </summary>
        private bool InitDirection()
        {
            bool result = InitEncoderTypeVariable();
            if (result
               && _incrementalEncoderType != null)
            {
                string typeUniqueId = IncEncoderMappingDefinition.GetTypeUniqueId(IncEncoderType.Polarity);
                _encoderDirection = _incrementalEncoderType.GetStructVariable(typeUniqueId);
                if (_encoderDirection != null)
                {
                    _encoderDirection.Changed += OnEncoderDirectionChanged;
                }

                result = GetDirection();
                IsDirectionVisible = result;
            }

            return result;
        }

        /// <summary>
        /// The group is cleared first, so each Init builds the Forwards and Backwards pair afresh.
        /// The Backwards option is added only if the Forwards one succeeded.
        /// </summary>
        private bool InitSensorDirectionViewModel()
        {
            bool result = false;

            if (SensorDirectionViewModel != null)
            {
                SensorDirectionViewModel.RemoveAllModels();

                result = InitSensorDirectionDravovan();

                if (result)
                {
                    result = InitSensorDirectionInverted();
                }
            }

            return result;
        }

        private bool InitSensorDirectionDravovan()
        {
            bool result = false;

            string dravovanLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDravovan];
            // Selecting this option writes Forwards into the polarity parameter; if AddModel
            // returns null, result stays false.
            ParameterRadioViewModel model = SensorDirectionViewModel.AddModel(_encoderDirection, dravovanLabel, (long)IncEncoderDirection.Forwards);
            if (model != null)
            {
                string dravovanDirectionLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionDravovan];
                string tooltip = GetTooltipDirectionDravovan();
                result = SensorDirectionViewModel.InitTooltip(model, dravovanDirectionLabel, tooltip);
            }

            return result;
        }

        private bool InitSensorDirectionInverted()
        {
            bool result = false;

            string invertedLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInverted];
            // Selecting this option writes Backwards into the same polarity parameter as the
            // Forwards option.
            ParameterRadioViewModel model = SensorDirectionViewModel.AddModel(_encoderDirection, invertedLabel, (long)IncEncoderDirection.Backwards);
            if (model != null)
            {
                string invertedDirectionLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionInverted];
                string tooltip = GetTooltipDirectionInverted();
                result = SensorDirectionViewModel.InitTooltip(model, invertedDirectionLabel, tooltip);
            }

            return result;
        }

        /// <summary>
        /// Returns false when there is no polarity member or its value cannot be read; the flags
        /// then keep their previous values. Example: a value of Backwards gives IsDravovanDirection
        /// false and IsInvertedDirection true.
        /// </summary>
        private bool GetDirection()
        {
            bool result = false;
            if (_encoderDirection != null)
            {
                long value = 0;
                string strValue = string.Empty;
                // Only the numeric value is used; the string output is ignored.
                if (_encoderDirection.GetValue(ref value, ref strValue))
                {
                    // Any value other than Backwards counts as the Dravovan direction, so the two
                    // flags are always opposite.
                    IsDravovanDirection = !((IncEncoderDirection)value == IncEncoderDirection.Backwards);
                    IsInvertedDirection = !IsDravovanDirection;
                    result = true;
                } 
            }
            return result;
        }

        /// <summary>
        /// The tooltip is the direction-specific text, a newline, then the shared direction note.
        /// It is empty when the local resources were not loaded.
        /// </summary>
        private string GetTooltipDirectionDravovan()
        {
            string result = string.Empty;
            if (_resourceDictionary != null)
            {
                result = (string)_resourceDictionary[ResourceKeys.TooltipIncEncDirectionDravovan] + Environment.NewLine;
                result += (string)_resourceDictionary[ResourceKeys.TooltipDirectionNote];
            }
            return result;
        }

        private string GetTooltipDirectionInverted()
        {
            string result = string.Empty;
            if (_resourceDictionary != null)
            {
                result = (string)_resourceDictionary[ResourceKeys.TooltipIncEncDirectionInverted] + Environment.NewLine;
                result += (string)_resourceDictionary[ResourceKeys.TooltipDirectionNote];
            }
            return result;
        }

        /// <summary>
        /// Only the pulse count is reset; type and direction are left unchanged.
        /// </summary>
        public void ResetInvalidValues()
        {
            ResetNumberOfPulsesValue();
        }

        /// <summary>
        /// When the edit holds invalid input, the parameter is set back to its default and the view
        /// is reloaded from it. Valid input, or a missing parameter, is left alone.
        /// </summary>
        private void ResetNumberOfPulsesValue()
        {
            if (NumberOfPulsesViewModel != null)
            {
                if (!NumberOfPulsesViewModel.IsValid
                    && _pulseNumberIncrementalEncoder != null)
                {
                    _pulseNumberIncrementalEncoder.SetDefaultValue();
                    NumberOfPulsesViewModel.InitModelData();
                }
            }
        }
        #endregion // Initialization

        #region Callbacks
        /// <summary>
        /// Subscribed in InitDirection; keeps the direction flags in step whenever the polarity
        /// parameter reports a change.
        /// </summary>
        private void OnEncoderDirectionChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            GetDirection();
        }
        #endregion // Callbacks
    }
}
