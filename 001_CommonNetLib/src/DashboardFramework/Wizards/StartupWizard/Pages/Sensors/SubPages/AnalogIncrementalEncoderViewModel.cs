/*
 * Builds the wizard page for an analog incremental encoder and binds its parameters to child view
 * models for period count, interpolation bits, type index and a two-option direction radio group.
 * A minimized Initialize first fills a mapping from encoder settings to unique ids. It then finds
 * the encoder type and resolution entries through the parent sensor selection item and takes
 * struct variables from them by those ids. Initialization is a chain of boolean steps where the
 * first failure stops later steps and skips base initialization. Show refreshes each valid child
 * and then re-reads the direction, which is also re-read whenever the direction variable raises
 * Changed.
 */
using System;
using System.Reflection;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AnalogIncrementalEncoder;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Themes;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
	public class AnalogIncrementalEncoderViewModel : SensorViewModelBase
	{
		/// <summary>
		/// Created lazily by AnalogIncrementalEncoderMappingDefinition and filled by
		/// InitAnalogIncrementalEncoderMappingDefinition; every struct variable lookup goes through
		/// the ids it holds.
		/// </summary>
		private MappingDefinition _mappingDefinition;
		/// <summary>
		/// Loaded in the constructor from this assembly's Themes/Generic.xaml and read only for the
		/// direction tooltips; radio labels come from the shared ResourceDictionaries instead.
		/// </summary>
		private ResourceDictionary _resourceDictionary;

		/// <summary>
		/// Filled by the same factory as the interpolation bits child, so at run time it holds an
		/// InterpolationBitsViewModel instance.
		/// </summary>
		private ParameterEditViewModel _numberOfPeriodsViewModel;
        private InterpolationBitsViewModel _interpolationBitsViewModel;
		private ParameterComboViewModel _indexViewModel;
		private ParameterRadioGroupViewModel _sensorDirectionViewModel;

		/// <summary>
		/// Cached after the first successful search, so later Init calls skip the lookup; the type
		/// index and direction variables are both read from this entry.
		/// </summary>
		private ParameterEntryProxy _analogIncrementalEncoderType;
		/// <summary>
		/// Searched again on every Init call, unlike the type entry.
		/// </summary>
		private ParameterEntryProxy _analogIncrementalEncoderResolution;

		/// <summary>
		/// Taken from the resolution entry by the PeriodsPerRevolution id, or by the PeriodsPerTurn
		/// id when the first lookup gives null.
		/// </summary>
		private ParameterStructVariableProxy _numberOfPeriods;
		private ParameterStructVariableProxy _interpolationBits;
		private ParameterStructVariableProxy _encoderDirection;
		/// <summary>
		/// Taken from the type entry by the Index id.
		/// </summary>
		private ParameterStructVariableProxy _encoderTypeIndex;

		/// <summary>
		/// Set only by GetDirection, which assigns this flag and _isInvertedDirection opposite
		/// values; before the first successful read both are false.
		/// </summary>
		bool _isDravovanDirection;
		bool _isInvertedDirection;

		#region ctor

		/// <summary>
		/// Resources and label settings are prepared here, but no parameters are bound until
		/// Initialize runs in minimized mode.
		/// </summary>
		public AnalogIncrementalEncoderViewModel() 
			: base(SensorPredefinedFunctionality.AnalogIncrementalEncoder)
		{
			InitResources();
			InitControls();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Raises PropertyChanged only when the value actually changes, so repeated reads of the
		/// same direction notify nothing.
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
		/// Created on first access; InitControls calls this from the constructor, so the child
		/// exists before Initialize.
		/// </summary>
		public ParameterEditViewModel NumberOfPeriodsViewModel
		{
			get { return _numberOfPeriodsViewModel ?? (_numberOfPeriodsViewModel = CreateParameterEditViewModel()); }
        }

        public InterpolationBitsViewModel InterpolationBitsViewModel
        {
            get { return _interpolationBitsViewModel ?? (_interpolationBitsViewModel = CreateParameterEditViewModel()); }
        }

		public ParameterComboViewModel TypeIndexViewModel
		{
			get { return _indexViewModel ?? (_indexViewModel = CreateParameterComboViewModel()); }
		}

		public ParameterRadioGroupViewModel SensorDirectionViewModel
		{
			// Unlike the other children, the radio group is created without an InitParent call.
			get { return _sensorDirectionViewModel ?? (_sensorDirectionViewModel = new ParameterRadioGroupViewModel()); }
		}

		/// <summary>
		/// Protected so that a subclass overriding InitAnalogIncrementalEncoderMappingDefinition
		/// can register its own items.
		/// </summary>
		protected MappingDefinition AnalogIncrementalEncoderMappingDefinition
		{
			get { return _mappingDefinition ?? (_mappingDefinition = new MappingDefinition()); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only minimized mode binds parameters; any other mode leaves result false, so
		/// base.Initialize is never reached and false is returned.
		/// </summary>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			bool result = false;

			if (mode == UiElementInitializeMode.Minimized)
			{
				result = Init();
			}

			if (result)
			{
				result = base.Initialize(source, mode);
			}

			return result;
		}

		/// <summary>
		/// Registers five setting-to-id pairs; InitResolution, InitTypeIndex and InitDirection look
		/// these ids up, so this must run before them.
		/// </summary>
		protected virtual void InitAnalogIncrementalEncoderMappingDefinition()
		{
			AnalogIncrementalEncoderMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.Index, "SAnalogIncEncoderType_Index"));
			AnalogIncrementalEncoderMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.Polarity, "SAnalogIncEncoderType_Polarity"));
			AnalogIncrementalEncoderMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.PeriodsPerRevolution, "SAnalogIncEncoderResolution_PeriodsPerRevolution"));
			AnalogIncrementalEncoderMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.PeriodsPerTurn, "SAnalogIncEncoderResolution_PeriodsPerTurn"));
            AnalogIncrementalEncoderMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.NumberOfIpoBits, "SAnalogIncEncoderResolution_NumberOfIpoBits"));
		}

		#region Initialize

		private void InitResources()
		{
			// Builds a pack-style component URI from the executing assembly's name to load that
			// assembly's Generic.xaml.
			_resourceDictionary = new ResourceDictionary {Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)};
		}

		/// <summary>
		/// Hides the built-in labels of the three children; touching the properties here also
		/// creates them.
		/// </summary>
		private void InitControls()
		{
			TypeIndexViewModel.ShowLabel = false;
			NumberOfPeriodsViewModel.ShowLabel = false;
            InterpolationBitsViewModel.ShowLabel = false;
		}

		/// <summary>
		/// The mapping is filled first because every later step resolves ids through it, and the
		/// encoder type is found before InitTypeIndex and InitDirection, which read it.
		/// </summary>
		private bool Init()
		{
			InitAnalogIncrementalEncoderMappingDefinition();
			bool result = InitEncoderType();

			if (result)
			{
				result = InitResolution();
			}

			if (result)
			{
				// The non-short-circuit & runs InitDirection even when InitTypeIndex fails, so the
				// direction subscription is still made while the result becomes false.
				result = InitTypeIndex() & InitDirection();
			}

			if (result)
			{
				result = InitSensorDirectionViewModel();
			}

			return result;
		}

		/// <summary>
		/// Returns true immediately when the type entry is already cached; otherwise it needs a
		/// SensorSelectionItem parent with a non-null Connector, and the result is the search's own
		/// return value.
		/// </summary>
		private bool InitEncoderType()
		{
			bool result = false;
			var item = Parent as SensorSelectionItem;

			if (item != null)
			{
				if (_analogIncrementalEncoderType == null)
				{
					if (item.Connector != null)
					{
						var device = item.DcsDeviceDrive;
						result = item.SearchParameter(device.AnalogIncrementalEncoderType.Index, device.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType);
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
		/// Succeeds only when the resolution entry is found and both the period and interpolation
		/// bits children accept their variables.
		/// </summary>
		private bool InitResolution()
		{
			bool result = false;

			string periodsPerRevolution = AnalogIncrementalEncoderMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.PeriodsPerRevolution);
			string periodsPerTurn = AnalogIncrementalEncoderMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.PeriodsPerTurn);
            string numberOfIpoBits = AnalogIncrementalEncoderMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.NumberOfIpoBits);

			var item = Parent as SensorSelectionItem;

			if (item != null)
			{
				if (item.Connector != null)
				{
					var device = item.DcsDeviceDrive;

                    // The return value of this search is not used; success is judged by whether
                    // the out entry is non-null.
                    item.SearchParameter(
                        device.AnalogIncrementalEncoderResolution.Index, 
                        device.AnalogIncrementalEncoderResolution.SubIndex, 
                        out _analogIncrementalEncoderResolution
                    );

					if (_analogIncrementalEncoderResolution != null)
					{
						_numberOfPeriods = _analogIncrementalEncoderResolution.GetStructVariable(periodsPerRevolution) ?? _analogIncrementalEncoderResolution.GetStructVariable(periodsPerTurn);
                        _interpolationBits = _analogIncrementalEncoderResolution.GetStructVariable(numberOfIpoBits);

						// The &= on the next line evaluates both InitModel calls, so the
						// interpolation bits child is initialized even when the period child
						// fails.
						result = NumberOfPeriodsViewModel.InitModel(_numberOfPeriods);
                        result &= InterpolationBitsViewModel.InitModel(_interpolationBits);

                        // Gives the interpolation bits child a reference to the period child; this
                        // happens whenever the resolution entry exists, whatever the two InitModel
                        // results were.
                        InterpolationBitsViewModel.NumberOfPeriodsViewModel = NumberOfPeriodsViewModel;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns false when the type entry is missing, when it has no variable for the Index id,
		/// or when the combo rejects that variable.
		/// </summary>
		private bool InitTypeIndex()
		{
			bool result = false;

			if (_analogIncrementalEncoderType != null)
			{
				string id = AnalogIncrementalEncoderMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.Index);
				_encoderTypeIndex = _analogIncrementalEncoderType.GetStructVariable(id);

				if (_encoderTypeIndex != null)
				{
					result = TypeIndexViewModel.InitModel(_encoderTypeIndex);
				}
			}

			return result;
		}

		/// <summary>
		/// Subscribes before the first read so later outside changes also update the flags; the
		/// result is the outcome of that first read.
		/// </summary>
		private bool InitDirection()
		{
			bool result = false;

			if (_analogIncrementalEncoderType != null)
			{
				string id = AnalogIncrementalEncoderMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.Polarity);
				_encoderDirection = _analogIncrementalEncoderType.GetStructVariable(id);
				if (_encoderDirection != null)
				{
					_encoderDirection.Changed += OnEncoderDirectionChanged;
				}
				result = GetDirection();
			}

			return result;
		}

		/// <summary>
		/// Clears existing options before adding them, so a repeated Init does not duplicate them;
		/// the inverted option is added only if the normal one succeeded.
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
			string label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDravovan];
			// Option value 0 is used for this choice, and GetDirection treats every value other
			// than 1 as this direction.
			ParameterRadioViewModel parameterModel = SensorDirectionViewModel.AddModel(_encoderDirection, label, 0);

			if (parameterModel != null)
			{
				string caption = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionDravovan];
				string tooltip = GetTooltipDirectionDravovan();
				result = SensorDirectionViewModel.InitTooltip(parameterModel, caption, tooltip);
			}

			return result;
		}

		private bool InitSensorDirectionInverted()
		{
			bool result = false;
			string label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInverted];
			// Option value 1 is the only value GetDirection reads as inverted.
			ParameterRadioViewModel parameterModel = SensorDirectionViewModel.AddModel(_encoderDirection, label, 1);

			if (parameterModel != null)
			{
				string caption = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDirectionInverted];
				string tooltip = GetTooltipDirectionInverted();
				result = SensorDirectionViewModel.InitTooltip(parameterModel, caption, tooltip);
			}

			return result;
		}
		#endregion

        /// <summary>
        /// Each child is refreshed only when IsValid is true, so an invalid child is skipped
        /// without failing, while a failed refresh stops the rest; the final direction read can
        /// still turn a successful show into false.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            if (result && NumberOfPeriodsViewModel.IsValid)
            {
                result = NumberOfPeriodsViewModel.InitModelData();
            }

            if (result && InterpolationBitsViewModel.IsValid)
            {
                result = InterpolationBitsViewModel.InitModelData();
            }

			if (result && TypeIndexViewModel.IsValid)
			{
				result = TypeIndexViewModel.InitModelData();
			}

            if (result && SensorDirectionViewModel.IsValid)
            {
                result = SensorDirectionViewModel.InitModelData();
            }

            if (result)
            {
                result = GetDirection();
            }
            
            return result;
        }

		private ParameterComboViewModel CreateParameterComboViewModel()
		{
			var model = new ParameterComboViewModel();
			model.InitParent(this, false);

			return model;
		}

		/// <summary>
		/// Serves both NumberOfPeriodsViewModel and InterpolationBitsViewModel, parented to this
		/// page.
		/// </summary>
		private InterpolationBitsViewModel CreateParameterEditViewModel()
		{
            var model = new InterpolationBitsViewModel();
			model.InitParent(this, false);

			return model;
		}

		#endregion

		/// <summary>
		/// Returns false and leaves both flags unchanged when the direction variable is missing or
		/// its value cannot be read.
		/// </summary>
		private bool GetDirection()
		{
			bool result = false;

			if (_encoderDirection != null)
			{
				long direction = 0;
				string error = string.Empty;

				if (_encoderDirection.GetValue(ref direction, ref error))
				{
					// Any value other than 1 counts as normal, e.g. 0 or 2 give
					// IsDravovanDirection true and IsInvertedDirection false.
					IsDravovanDirection = direction != 1;
					IsInvertedDirection = !IsDravovanDirection;
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Joins the direction text and the shared direction note with a newline; it returns an
		/// empty string only if the local dictionary is null.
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
		/// Keeps the flags in step with the parameter when its value changes outside this page; the
		/// read result is ignored here.
		/// </summary>
		private void OnEncoderDirectionChanged(object sender, GenericEventArgs<CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> e)
		{
			GetDirection();
		}
	}
}
