/*
 * Builds the SSI encoding page element of a sensor wizard. It binds struct members of a device
 * parameter (encoding type and polarity) and the SSI data rate parameter to combo, radio-group and
 * edit view models. Initialize runs a chain that stops at the first failure. The chain fills the
 * mapping definition, locates the parameters through the sensor selection item, initializes the
 * refresh frequency sub view model, builds the direction radio group and binds the data rate. Show
 * loads current values into each valid child and reads the direction back into the two direction
 * flags. Changes to the polarity member re-read the direction, and changes to the data rate
 * refresh the refresh frequency messages.
 */
using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    public class SsiEncodingViewModel : UiElementViewModel
    {
        #region Members

        /// <summary>
        /// Source of the connector, device definitions and parameter lookup. Without a connector
        /// both parameter searches fail.
        /// </summary>
        private readonly SensorSelectionItem _sensorSelectionItem;
        /// <summary>
        /// Encoding type and polarity are struct members of the one SSI encoding type parameter,
        /// picked out by unique ids from MappingDefinition.
        /// </summary>
        private ParameterStructVariableProxy _encodingType;
        private ParameterEntryProxy _ssiEncodingTypeParameter;
        private ParameterStructVariableProxy _encoderDirection;
        private ParameterComboViewModel _encodingTypeViewModel;
        private ParameterRadioGroupViewModel _sensorDirectionViewModel;
        private bool _isDravovanDirection = false;
        private bool _isInvertedDirection = false;
        private ResourceDictionary _resourceDictionary;
        private MappingDefinition _mappingDefinition;
        private ParameterEditViewModel _ssiDataRateViewModel;
        private ParameterEntryProxy _ssiDataRateParameter;
        /// <summary>
        /// Created lazily by its property. It gets this view model as parent and the same sensor
        /// selection item.
        /// </summary>
        private SsiRefreshFrequencyViewModel _ssiRefreshFrequencyViewModel;

        #endregion

        #region Construction and Destruction

        public SsiEncodingViewModel(SensorSelectionItem sensorSelectionItem)
            : base("SsiEncodingViewModel")
        {
            _sensorSelectionItem = sensorSelectionItem;

            // Loads the local theme dictionary that the tooltip getters depend on.
            InitResources();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lazily created on first access. The null-conditional calls on it elsewhere therefore
        /// always reach an instance.
        /// </summary>
        public SsiRefreshFrequencyViewModel SsiRefreshFrequencyViewModel => _ssiRefreshFrequencyViewModel ?? (_ssiRefreshFrequencyViewModel = CreateSsiRefreshFrequencyViewModel());
        protected MappingDefinition MappingDefinition => _mappingDefinition ?? (_mappingDefinition = new MappingDefinition());
        public ParameterEditViewModel SsiDataRateViewModel => _ssiDataRateViewModel ?? (_ssiDataRateViewModel = CreateParameterEditViewModel());
        /// <summary>
        /// Empty until InitType has found the encoding type member.
        /// </summary>
        public string LabelEncodingType
        {
            get
            {
                string res = string.Empty;
                if (_encodingType != null)
                    res = _encodingType.Label;
                return res;
            }
        }
        public string LabelSsiDataRate
        {
            get
            {
                string res = string.Empty;
                if (_ssiDataRateParameter != null)
                {
                    // The data rate parameter's label is passed through
                    // SsiLabelHelper.RemoveSSIprefix before display.
                    res = CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers.SsiLabelHelper.RemoveSSIprefix(_ssiDataRateParameter.Label);
                }
                return res;
            }
        }
        public ParameterComboViewModel EncodingTypeViewModel => _encodingTypeViewModel ?? (_encodingTypeViewModel = CreateParameterComboViewModel());
        public ParameterRadioGroupViewModel SensorDirectionViewModel => _sensorDirectionViewModel ?? (_sensorDirectionViewModel = new ParameterRadioGroupViewModel());
        public string LabelDirection
        {
            get
            {
                string res = string.Empty;
                if (_encoderDirection != null)
                    res = _encoderDirection.Label;
                return res;
            }
        }
        /// <summary>
        /// Set from the polarity value in GetDirection, with IsInvertedDirection kept as its
        /// opposite there.
        /// </summary>
        public bool IsDravovanDirection
        {
            get { return _isDravovanDirection; }
            set
            {
                if (_isDravovanDirection != value)
                {
                    _isDravovanDirection = value;
                    OnPropertyChanged("IsDravovanDirection");
                }
            }
        }
        public bool IsInvertedDirection
        {
            get { return _isInvertedDirection; }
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
        /// Tooltips are built only after InitResources has loaded the dictionary; before that they
        /// are empty.
        /// </summary>
        public string TooltipDirectionDravovan
        {
            get
            {
                string res = string.Empty;
                if (_resourceDictionary != null)
                {
                    res = GetTooltipDirectionDravovan();
                }
                return res;
            }
        }
        public string TooltipDirectionInverted
        {
            get
            {
                string res = string.Empty;
                if (_resourceDictionary != null)
                {
                    res = GetTooltipDirectionInverted();
                }
                return res;
            }
        }
        #endregion

        #region Trigger

        // OnEncoderDirectionChanged
        private void OnEncoderDirectionChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            // IsDravovanDirection
            GetDirection();
        }

        // OnAbsoluteEncoderChanged
        private void OnAbsoluteEncoderChanged(object sender, EventArgs e)
        {
            // Subscribed in InitSsiDataRateViewModel, so this runs whenever the SSI data rate
            // parameter changes.
            SsiRefreshFrequencyViewModel?.UpdateRefreshFrequencyMessages();
        }
        #endregion

        #region Methods

        private void InitResources()
        {
            // Relative component URI built from the running assembly's name, so the Generic.xaml
            // of whichever assembly contains this class is loaded.
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)
            };
        }


        // Initialize
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Init MappingDefinitionList
            InitMappingDefinitionList();

            // Each later step runs only if all earlier ones succeeded, and base.Initialize comes
            // last. The mapping list must be filled first, because InitType and InitDirection look
            // up unique ids in it.
            bool res = InitEncoderTypeVariable();

            // SsiRefreshFrequencyViewModel
            if (res)
                res = SsiRefreshFrequencyViewModel.Initialize(this, mode);

            // Uses _encoderDirection found by InitEncoderTypeVariable, so it must follow that
            // step.
            if (res)
                res = InitSensorDirectionViewModel();


            if (res)
                res = InitSsiDataRateViewModel();


            if (res)
                res = base.Initialize(source, mode);

            return res;
        }

        protected virtual void InitMappingDefinitionList()
        {
            // Links each SsiEncodingType member to a resource key that GetTypeUniqueId later
            // resolves into a struct variable id. It is virtual so derived pages can supply other
            // mappings.
            MappingDefinition.AddItem(new SsiEncodingMappingDefinitionItem(SsiEncodingType.Polarity, "SSsiEncodingType_Polarity"));
            MappingDefinition.AddItem(new SsiEncodingMappingDefinitionItem(SsiEncodingType.EncodingType, "SSsiEncodingType_EncodingType"));

        }

        private ParameterComboViewModel CreateParameterComboViewModel()
        {
            ParameterComboViewModel viewModel = new ParameterComboViewModel();
            viewModel.InitParent(this);
            // The page shows LabelEncodingType itself, so the combo hides its own label.
            viewModel.ShowLabel = false;
            return viewModel;
        }

        private bool GetDirection()
        {
            // Returns true only when the polarity member exists and its value was read.
            bool res = false;

            if (_encoderDirection != null)
            {
                long direction = 0;
                string errorInfo = string.Empty;

                if (_encoderDirection.GetValue<long>(ref direction, ref errorInfo))
                {
                    // A raw value of 1 means inverted and any other value (0 included) means the
                    // non-inverted direction. This matches the radio values 0 and 1 assigned in
                    // the InitSensorDirection methods.
                    IsDravovanDirection = !(direction == 1);
                    IsInvertedDirection = !IsDravovanDirection;

                    res = true;
                }
            }
            return res;
        }

        private bool InitEncoderTypeVariable()
        {
            bool res = false;

            // Without a connector nothing is searched and the method returns false, which stops
            // Initialize.
            if (_sensorSelectionItem?.Connector != null)
            {
                // SsiEncodingType-Parameter
                if (_ssiEncodingTypeParameter == null)
                {
                    // Lookup by the definition's index and subindex. Once the parameter is cached,
                    // later Initialize calls skip the search.
                    DcsDeviceDrive definitions = _sensorSelectionItem.DcsDeviceDrive;
                    res = _sensorSelectionItem.SearchParameter(definitions.SsiEncodingType.Index, definitions.SsiEncodingType.SubIndex, out _ssiEncodingTypeParameter);
                }
                else
                    res = true;
            }

            if (res)
            {
                // The compound &= always evaluates its right side, so InitDirection runs even if
                // InitType failed, but either failure makes the result false.
                res &= InitType();
                res &= InitDirection();
            }
            return res;
        }

        private bool InitType()
        {
            bool res = false;

            // EncodingType-Parameter
            if (_ssiEncodingTypeParameter != null)
            {
                string uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiEncodingMappingDefinitionItem),
                    SsiEncodingType.EncodingType);

                // Null when the mapped id has no member in this parameter, in which case the combo
                // stays unbound and false is returned.
                _encodingType = _ssiEncodingTypeParameter.GetStructVariable(uniqueId);

                if (_encodingType != null)
                    res = EncodingTypeViewModel.InitModel(_encodingType);

            }
            return res;
        }

        private bool InitDirection()
        {
            bool res = false;

            // SsiEncodingType-Parameter
            if (_ssiEncodingTypeParameter != null)
            {
                // Encoder-Direction
                string uniqueId = MappingDefinition.GetTypeUniqueId(typeof (SsiEncodingMappingDefinitionItem),
                    SsiEncodingType.Polarity);

                // Mapping-Definition
                _encoderDirection = _ssiEncodingTypeParameter.GetStructVariable(uniqueId);

                if (_encoderDirection != null)
                {
                    // Later writes to the polarity member re-read the direction flags through
                    // OnEncoderDirectionChanged.
                    _encoderDirection.Changed += OnEncoderDirectionChanged;

                    IsDravovanDirection = GetDirection();
                    res = true;
                }
            }
            return res;
        }

        private bool InitSensorDirectionViewModel()
        {
            bool res = false;

            if (SensorDirectionViewModel != null)
            {
                // Cleared first so a repeated Initialize does not add the two radio entries twice.
                SensorDirectionViewModel.RemoveAllModels();
              
                res = InitSensorDirectionDravovan();

                if (res)
                    res = InitSensorDirectionInverted();
            }
            return res;
        }

        private bool InitSensorDirectionDravovan()
        {
            bool res = false;
           
            // Radio labels come from the shared ResourceDictionaries store. The tooltip text comes
            // from this page's own _resourceDictionary.
            string label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDravovan];

            // Parameter Model
            ParameterRadioViewModel viewModel = SensorDirectionViewModel.AddModel(_encoderDirection, label, 0);

            // AddModel may return null, and then no tooltip is set and the step fails.
            if (viewModel != null)
            {
                string title = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionDravovan];
                string text = GetTooltipDirectionDravovan();
                res = SensorDirectionViewModel.InitTooltip(viewModel, title, text);
            }
            return res;
        }

        private bool InitSensorDirectionInverted()
        {
            bool res = false;

            string label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInverted];

            // Parameter Model
            ParameterRadioViewModel viewModel = SensorDirectionViewModel.AddModel(_encoderDirection, label, 1);

            if (viewModel != null)
            {
                string title = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionInverted];
                string text = GetTooltipDirectionInverted();
                res = SensorDirectionViewModel.InitTooltip(viewModel, title, text);
            }
            return res;
        }

        private string GetTooltipDirectionDravovan()
        {
            string text = string.Empty;
            if (_resourceDictionary != null)
            {
                // Tooltip is the direction-specific text, a line break, then the shared direction
                // note.
                text = (string)_resourceDictionary[ResourceKeys.TooltipSsiDirectionDravovan] + Environment.NewLine;
                text += (string)_resourceDictionary[ResourceKeys.TooltipDirectionNote];
            }
            return text;
        }

        private string GetTooltipDirectionInverted()
        {
            string text = string.Empty;

            if (_resourceDictionary != null)
            {
                text = (string)_resourceDictionary[ResourceKeys.TooltipSsiDirectionInverted] + Environment.NewLine;
                text += (string)_resourceDictionary[ResourceKeys.TooltipDirectionNote];
            }
            return text;
        }


        // Show
        public override bool Show()
        {
            // Children are loaded only after the base Show succeeds and the refresh frequency view
            // has shown.
            bool res = base.Show();

            if (res)
                res = SsiRefreshFrequencyViewModel.Show();
         
            // A child that is not valid is skipped rather than failing Show.
            if (res
                && EncodingTypeViewModel.IsValid)
                res = EncodingTypeViewModel.InitModelData();

            if (res
                && SensorDirectionViewModel.IsValid)
                res = SensorDirectionViewModel.InitModelData();

            if (res
                && SsiDataRateViewModel.IsValid)
                res = SsiDataRateViewModel.InitModelData();

            // Reads the polarity into the direction flags. Show reports false when it cannot be
            // read.
            if (res)
                res = GetDirection();

            return res;
        }

        // Hide
        public override bool Hide()
        {
            // The refresh frequency view is hidden before the base element.
            SsiRefreshFrequencyViewModel?.Hide();

            return base.Hide();
        }

        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            ParameterEditViewModel viewModel = new ParameterEditViewModel();
            viewModel.InitParent(this);
            // The page shows LabelSsiDataRate itself, so the edit control's label is hidden.
            viewModel.ShowLabel = false;
            return viewModel;
        }

        private bool InitSsiDataRateViewModel()
        {
            bool res = false;

            // Same lookup and caching pattern as InitEncoderTypeVariable, keyed by the data rate
            // definition.
            if (_sensorSelectionItem?.Connector != null)
            {
                // SsiDataRate-Parameter
                if (_ssiDataRateParameter == null)
                {
                    DcsDeviceDrive definitions = _sensorSelectionItem.DcsDeviceDrive;
                    res = _sensorSelectionItem.SearchParameter(definitions.SsiEncoderDataRate.Index, definitions.SsiEncoderDataRate.SubIndex, out _ssiDataRateParameter);
                }
                else
                    res = true;
            }

            if (res)
            {
                // SsiDataRate
                res = SsiDataRateViewModel.InitModel(_ssiDataRateParameter);
                // Registered after binding, so data rate edits trigger OnAbsoluteEncoderChanged.
                _ssiDataRateParameter.Changed += OnAbsoluteEncoderChanged;
            }
            return res;
        }

        private SsiRefreshFrequencyViewModel CreateSsiRefreshFrequencyViewModel()
        {
            // Shares the sensor selection item so it can reach the same device parameters.
            SsiRefreshFrequencyViewModel viewModel = new SsiRefreshFrequencyViewModel(_sensorSelectionItem);
            viewModel.InitParent(this);
            return viewModel;
        }
        #endregion
    }
}
