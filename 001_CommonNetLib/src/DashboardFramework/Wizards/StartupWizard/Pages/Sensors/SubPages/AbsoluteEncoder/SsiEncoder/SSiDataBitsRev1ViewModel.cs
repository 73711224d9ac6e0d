#region Using Directives

using System;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
	/// <summary>
	/// Ssi data bits view model
	/// </summary>
	public class SSiDataBitsRev1ViewModel : UiElementViewModel
	{
		#region Private dependencies

		private readonly SensorSelectionItem _sensorSelectionItem;
		private ParameterEditViewModel _multiTurnBitsViewModel;
		private ParameterEditViewModel _singleTurnBitsViewModel;
		private ParameterEditViewModel _specialBitsViewModel;
		private ParameterStructVariableProxy _multiTurnBits;
		private ParameterStructVariableProxy _singleTurnBits;
		private ParameterStructVariableProxy _specialBits;
		private ParameterEntryProxy _ssiNumberOfDataBitsParameter;
		private MappingDefinition _mappingDefinition;
		private SsiRefreshFrequencyViewModel _ssiRefreshFrequencyViewModel;

		#endregion

		#region Construction and Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="SSiDataBitsRev1ViewModel"/> class.
		/// </summary>
		/// <param name="sensorSelectionItem">The sensor selection item.</param>
		public SSiDataBitsRev1ViewModel(SensorSelectionItem sensorSelectionItem) : base ("SSiDataBitsRev1ViewModel")
		{
			_sensorSelectionItem = sensorSelectionItem;
		}
		#endregion

		/// <summary>
		/// Gets the mapping definition.
		/// </summary>
		protected MappingDefinition MappingDefinition
		{
			get
			{
				return _mappingDefinition ?? (_mappingDefinition = new MappingDefinition());
			}
		}

		/// <summary>
		/// Gets the SsiRefreshFrequencyViewModel.
		/// </summary>
		/// <value>The settings directly 
		/// for the SSI Encoder.</value>
		public SsiRefreshFrequencyViewModel SsiRefreshFrequencyViewModel
		{
			get
			{
				// The refresh frequency child is created on first use with the same sensor
				// selection item and this view model as parent.
				return _ssiRefreshFrequencyViewModel ?? (_ssiRefreshFrequencyViewModel = CreateSsiRefreshFrequencyViewModel());
			}
		}

		/// <summary>
		/// Gets the label ssi number of data bits.
		/// </summary>
		/// <value>The label ssi number of data bits.</value>
		public string LabelSsiNumberOfDataBits
		{
			get
			{
				// An empty label until the parameter has been found.
				var label = string.Empty;
				if (_ssiNumberOfDataBitsParameter != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_ssiNumberOfDataBitsParameter.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label multi turn bits.
		/// </summary>
		/// <value>The label multi turn bits.</value>
		public string LabelMultiTurnBits
		{
			get
			{
				var label = string.Empty;
				if(_multiTurnBits != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_multiTurnBits.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label single turn bits.
		/// </summary>
		/// <value>The label single turn bits.</value>
		public string LabelSingleTurnBits
		{
			get
			{
				var label = string.Empty;
				if (_singleTurnBits != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_singleTurnBits.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label special bits.
		/// </summary>
		/// <value>The label special bits.</value>
		public string LabelSpecialBits
		{
			get
			{
				var label = string.Empty;
				if (_specialBits != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_specialBits.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Get the MultiTurnBits EditViewModel.
		/// </summary>
		/// <value>The MultiTurnBits EditViewModel reference.</value>
		public ParameterEditViewModel MultiTurnBitsViewModel
		{
			get
			{
				return _multiTurnBitsViewModel ?? (_multiTurnBitsViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Get the SingleTurnBits EditViewModel.
		/// </summary>
		/// <value>The SingleTurnBits EditViewModel reference.</value>
		public ParameterEditViewModel SingleTurnBitsViewModel
		{
			get
			{
				return _singleTurnBitsViewModel ?? (_singleTurnBitsViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Get the SpecialBits EditViewModel.
		/// </summary>
		/// <value>The SpecialBits EditViewModel reference.</value>
		public ParameterEditViewModel SpecialBitsViewModel
		{
			get
			{
				if (_specialBitsViewModel == null)
				{
					_specialBitsViewModel = CreateParameterEditViewModel();	
				}
				
				return _specialBitsViewModel;
			}
		}

		/// <summary>
		/// Creates the parameter edit view model.
		/// </summary>
		/// <returns>The created <see cref="ParameterEditViewModel"/>.</returns>
		private ParameterEditViewModel CreateParameterEditViewModel()
		{
			var viewModel = new ParameterEditViewModel();
			viewModel.InitParent(this);
			// The tooltip still shows when minimum equals maximum, which is the case when the bit
			// count is fixed.
			viewModel.ShowToolTipIfMinEqualsMax = true;
			viewModel.ShowLabel = false;
			return viewModel;
		}

		/// <summary>
		/// Initializes the SingleTurnBitsViewModel.
		/// </summary>
		/// <returns><c>true</c> if this view model initialized successfully otherwise, <c>false</c>.</returns>
		private bool InitSingleTurnBits()
		{
			var success = false;

			// When the data bits parameter is missing, the field keeps its earlier value and the
			// step fails.
			if(_ssiNumberOfDataBitsParameter != null)
			{
				var uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem), SsiNumberOfBitsType.NumberOfSingleturnBits);
				// The member is picked by the unique id the mapping gives its enum value. This
				// needs InitMappingDefinitionList to have run first.
				_singleTurnBits = _ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);
				if (_singleTurnBits != null)
				{
					success = SingleTurnBitsViewModel.InitModel(_singleTurnBits);
				}
			}

			return success;
		}

		/// <summary>
		/// Initializes the MultiTurnBitsViewModel.
		/// </summary>
		/// <returns><c>true</c> if this view model initialized successfully otherwise, <c>false</c>.</returns>
		private bool InitMultiTurnBits()
		{
			var success = false;
			
			if (_ssiNumberOfDataBitsParameter != null)
			{
				var uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem), SsiNumberOfBitsType.NumberOfMultiturnBits);
				_multiTurnBits = _ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);
				
				if (_multiTurnBits != null)
				{
					success = MultiTurnBitsViewModel.InitModel(_multiTurnBits);
				}
			}

			return success;
		}

		/// <summary>
		/// Initializes the SpecialBitsViewModel.
		/// </summary>
		/// <returns><c>true</c> if this view model initialized successfully otherwise, <c>false</c>.</returns>
		private bool InitSpecialBits()
		{
			var success = false;
			if (_ssiNumberOfDataBitsParameter != null)
			{
				var uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiNumberOfBitsMappingDefinitionItem), SsiNumberOfBitsType.NumberOfSpecialBits);
				_specialBits = _ssiNumberOfDataBitsParameter.GetStructVariable(uniqueId);

				if (_specialBits != null)
				{
					success = SpecialBitsViewModel.InitModel(_specialBits);
				}
			}
			return success;
		}

		/// <summary>
		/// Inits the ssi number of data bits.
		/// </summary>
		/// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
		private bool InitSsiNumberOfDataBits()
		{
			var success = false;

			if (_sensorSelectionItem?.Connector != null)
			{
				if (_ssiNumberOfDataBitsParameter == null)
				{
					var driveDselector = _sensorSelectionItem.DcsDeviceDrive;
					// The number of data bits parameter is found once and kept. The single-turn,
					// multi-turn and special bits are members of it.
					success = _sensorSelectionItem.SearchParameter(driveDselector.SsiEncoderNumberOfDataBits.Index, driveDselector.SsiEncoderNumberOfDataBits.SubIndex, out _ssiNumberOfDataBitsParameter);
				}
				else
				{
					success = true;
				}
			}

			if (success)
			{
				// The &= operator runs all three lookups even after one fails, so every field that
				// exists is bound. Any failure fails the step.
				success &= InitSingleTurnBits();
				success &= InitMultiTurnBits();
				success &= InitSpecialBits();
			}

			return success;
		}

		/// <summary>
		/// Inits the mapping definition list.
		/// </summary>
		protected virtual void InitMappingDefinitionList()
		{
			// One entry for each bit type. Its string is the key that links the enum value to a
			// struct member.
			MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSingleturnBits, "SSsiNumberOfBitsType_NumberOfSingleturnBits"));
			MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfMultiturnBits, "SSsiNumberOfBitsType_NumberOfMultiturnBits"));
			MappingDefinition.AddItem(new SsiNumberOfBitsMappingDefinitionItem(SsiNumberOfBitsType.NumberOfSpecialBits, "SSsiNumberOfBitsType_NumberOfSpecialBits"));
		}

		/// <summary>
		/// Initializes this UiElement! Therefore the source and the
		/// UiElementInitializeMode are necassary. If the initialization
		/// was successfully this method returns true, otherwise false.
		/// </summary>
		/// <param name="source">The source of the initialize call!</param>
		/// <param name="mode">The ui element initialize mode.</param>
		/// <returns>
		/// <c>true</c>, if the initialization was successfully, otherwise, <c>false</c>.
		/// </returns>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			var success = true;
			// Only Minimized mode adds the mappings and looks up the bit parameters. Other modes
			// go straight to the refresh frequency child and the base.
			if (mode == UiElementInitializeMode.Minimized)
			{
				InitMappingDefinitionList();
				success = InitSsiNumberOfDataBits();
			}
			
			if (success)
			{
				success = SsiRefreshFrequencyViewModel.Initialize(this, mode);
			}

			if (success)
			{
				// base.Initialize runs only when the bit lookups and the refresh frequency child
				// succeeded.
				success = base.Initialize(source, mode);
			}

			return success;
		}

		/// <summary>
		/// Is activating this UiElement.
		/// </summary>
		/// <returns>
		/// <c>true</c>, if this UiElement activated successfully, otherwise <c>false</c>.
		/// </returns>
		public override bool Show()
		{
			var success = base.Show();

			// Each bit field reloads only if its model is valid. Invalid ones are skipped without
			// failing Show. The first failed reload stops the rest.
			if (success && MultiTurnBitsViewModel.IsValid)
			{
				success = MultiTurnBitsViewModel.InitModelData();
			}

			if (success && SingleTurnBitsViewModel.IsValid)
			{
				success = SingleTurnBitsViewModel.InitModelData();
			}

			if (success && SpecialBitsViewModel.IsValid)
			{
				success = SpecialBitsViewModel.InitModelData();
			}

			if (success)
			{
				// The refresh frequency child is shown only after all bit fields have reloaded.
				success = SsiRefreshFrequencyViewModel.Show();
			}

			return success;
		}

		/// <summary>
		/// Creates the ssi refresh frequency view model.
		/// </summary>
		/// <returns>The created <see cref="SsiRefreshFrequencyViewModel" />.</returns>
		private SsiRefreshFrequencyViewModel CreateSsiRefreshFrequencyViewModel()
		{
			var viewModel = new SsiRefreshFrequencyViewModel(_sensorSelectionItem);
			viewModel.InitParent(this);

			return viewModel;
		}
	}
}
