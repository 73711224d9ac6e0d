#region Using Directives

using System;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.ParameterModels;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
	/// <summary>
	/// Ssi advanced view model
	/// </summary>
	public class SsiAdvancedRev2ViewModel : UiElementViewModel
	{
		#region Private dependencies

		private ParameterEditViewModel _ssiPowerUpTimeViewModel;
		private ParameterEditViewModel _ssiTimeoutTimeViewModel;
		private readonly SensorSelectionItem _sensorSelectionItem;
		private ParameterEntryProxy _ssiPowerUpTimeParameter;
		private ParameterEntryProxy _ssiTimeoutTimeParameter;
		private SsiRefreshFrequencyViewModel _ssiRefreshFrequencyViewModel;
		private ParameterComboViewModel _referenceResetViewModel;
		private ParameterComboViewModel _checkFrameViewModel;
		private ParameterEntryProxy _ssiEncodingTypeParameter;
		private ParameterStructVariableProxy _referenceReset;
		private CheckFrameParameterModel _checkFrame;
		private MappingDefinition _mappingDefinition;

		#endregion

		#region Construction and Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="SsiAdvancedRev2ViewModel"/> class.
		/// </summary>
		/// <param name="sensorSelectionItem">The sensor selection item.</param>
		public SsiAdvancedRev2ViewModel(SensorSelectionItem sensorSelectionItem) : base("SsiAdvancedRev2ViewModel")
		{
			_sensorSelectionItem = sensorSelectionItem;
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
				// Created on first access and kept for the life of this instance, with this view
				// model as its parent.
				return _ssiRefreshFrequencyViewModel ?? (_ssiRefreshFrequencyViewModel = CreateSsiRefreshFrequencyViewModel());
			}
		}

		/// <summary>
		/// Gets the label ssi power up time.
		/// </summary>
		/// <value>The label ssi power up time.</value>
		public string LabelSsiPowerUpTime
		{
			get
			{
				// Empty until the matching parameter has been found, so the view can bind before
				// Initialize runs.
				var label = string.Empty;
				if (_ssiPowerUpTimeParameter != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_ssiPowerUpTimeParameter.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label ssi timeout time.
		/// </summary>
		/// <value>The label ssi timeout time.</value>
		public string LabelSsiTimeoutTime
		{
			get
			{
				var label = string.Empty;
				if (_ssiTimeoutTimeParameter != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_ssiTimeoutTimeParameter.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label ssi frame error.
		/// </summary>
		/// <value>The label ssi frame error.</value>
		public string LabelSsiFrameError
		{
			get
			{
				var label = string.Empty;
				if (_checkFrame != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_checkFrame.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Gets the label ssi reference reset.
		/// </summary>
		/// <value>The label ssi reference reset.</value>
		public string LabelSsiReferenceReset
		{
			get
			{
				var label = string.Empty;
				if (_referenceReset != null)
				{
					label = SsiLabelHelper.RemoveSSIprefix(_referenceReset.Label);
				}
				return label;
			}
		}

		/// <summary>
		/// Get the SsiPowerUpTime EditViewModel.
		/// </summary>
		/// <value>The SsiPowerUpTime EditViewModel reference.</value>
		public ParameterEditViewModel SsiPowerUpTimeViewModel
		{
			get
			{
				return _ssiPowerUpTimeViewModel ?? (_ssiPowerUpTimeViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Get the SsiTimeoutTime EditViewModel.
		/// </summary>
		/// <value>The SsiTimeoutTime EditViewModel reference.</value>
		public ParameterEditViewModel SsiTimeoutTimeViewModel
		{
			get
			{
				return _ssiTimeoutTimeViewModel ?? (_ssiTimeoutTimeViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Get the referencereset ComboViewModel.
		/// </summary>
		/// <value>The referencereset ComboViewModel reference.</value>
		public ParameterComboViewModel ReferenceResetViewModel
		{
			get
			{
				return _referenceResetViewModel ?? (_referenceResetViewModel = CreateParameterComboViewModel());
			}
		}

		/// <summary>
		/// Get the checkframe ComboViewModel.
		/// </summary>
		/// <value>The checkframe ComboViewModel reference.</value>
		public ParameterComboViewModel CheckFrameViewModel
		{
			get
			{
				return _checkFrameViewModel ?? (_checkFrameViewModel = CreateParameterComboViewModel());
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is check frame activated.
		/// </summary>
		/// <value><c>true</c> if this instance is check frame activated; otherwise, <c>false</c>.</value>
		public bool IsCheckFrameActivated
		{
			get
			{
				bool activated = false;

				if(_checkFrame != null)
				{
					long val = 0;
					string setMessage = string.Empty;

					// A check frame that cannot be written counts as activated whatever its value,
					// so the read is skipped. Otherwise it is active only when the read succeeds
					// and gives a value above zero. A failed read leaves it inactive.
					if (!_checkFrame.IsWritable || (_checkFrame.GetValue(ref val, ref setMessage) && val > 0))
					{
						activated = true;
					}
				}

				return activated;
			}
		}

		/// <summary>
		/// Gets the mapping definition.
		/// </summary>
		protected MappingDefinition MappingDefinition
		{
			get
			{
				// Created lazily, so it is never null. The null checks on it in the Init methods
				// always pass.
				return _mappingDefinition ?? (_mappingDefinition = new MappingDefinition());
			}
		}

		/// <summary>
		/// Creates the parameter combo view model.
		/// </summary>
		/// <returns>The created ParameterComboViewModel.</returns>
		private ParameterComboViewModel CreateParameterComboViewModel()
		{
			var viewModel = new ParameterComboViewModel();
			viewModel.InitParent(this);
			// The label text comes from the Label properties of this class, with the SSI prefix
			// removed, so the child does not draw its own.
			viewModel.ShowLabel = false;
			return viewModel;
		}

		/// <summary>
		/// Creates the parameter edit view model.
		/// </summary>
		/// <returns>The created ParameterEditViewModel.</returns>
		private ParameterEditViewModel CreateParameterEditViewModel()
		{
			var viewModel = new ParameterEditViewModel();
			viewModel.InitParent(this);
			viewModel.ShowLabel = false;
			return viewModel;
		}

		/// <summary>
		/// Inits the SsiPowerUpTimeViewModel.
		/// </summary>
		/// <returns><c>true</c> if this view model initialized successfully otherwise, <c>false</c>.</returns>
		private bool InitSsiPowerUpTimeViewModel()
		{
			var success = false;
			// Without a connector nothing is searched and the method fails, so Initialize fails
			// too.
			if (_sensorSelectionItem?.Connector != null)
			{
				if (_ssiPowerUpTimeParameter == null)
				{
					var driveDselector = _sensorSelectionItem.DcsDeviceDrive;
					// The lookup runs only while the field is still null. Later calls reuse the
					// found parameter but still rebind the edit view model to it.
					success = _sensorSelectionItem.SearchParameter(driveDselector.SsiEncoderInitTime.Index, driveDselector.SsiEncoderInitTime.SubIndex, out _ssiPowerUpTimeParameter);
				}
				else
				{
					success = true;
				}
			}

			if (success)
			{
				success = SsiPowerUpTimeViewModel.InitModel(_ssiPowerUpTimeParameter);
			}

			return success;
		}

		/// <summary>
		/// Inits the SsiTimeoutTimeViewModel.
		/// </summary>
		/// <returns><c>true</c> if this view model initialized successfully otherwise, <c>false</c>.</returns>
		private bool InitSsiTimeoutTimeViewModel()
		{
			var success = false;
			if (_sensorSelectionItem?.Connector != null)
			{
				if (_ssiTimeoutTimeParameter == null)
				{
					var driveDselector = _sensorSelectionItem.DcsDeviceDrive;
					success = _sensorSelectionItem.SearchParameter(driveDselector.SsiEncoderTimeoutTime.Index, driveDselector.SsiEncoderTimeoutTime.SubIndex, out _ssiTimeoutTimeParameter);
				}
				else
				{
					success = true;
				}
			}

			if (success)
			{
				success = SsiTimeoutTimeViewModel.InitModel(_ssiTimeoutTimeParameter);
			}

			return success;
		}

		/// <summary>
		/// Inits the encoder type variable.
		/// </summary>
		/// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
		private bool InitEncoderTypeVariable()
		{
			var success = false;

			if (_sensorSelectionItem?.Connector != null)
			{
				if (_ssiEncodingTypeParameter == null)
				{
					var driveDselector = _sensorSelectionItem.DcsDeviceDrive;
					success = _sensorSelectionItem.SearchParameter(driveDselector.SsiEncodingType.Index, driveDselector.SsiEncodingType.SubIndex, out _ssiEncodingTypeParameter);
				}
				else
				{
					success = true;
				}
			}

			if (success)
			{
				// The &= operator still runs InitReferenceReset when InitCheckFrame fails, so both
				// fields are attempted. Either failure makes the whole step fail.
				success &= InitCheckFrame();
				success &= InitReferenceReset();
			}

			return success;
		}

		/// <summary>
		/// Inits the mapping definition list.
		/// </summary>
		protected virtual void InitMappingDefinitionList()
		{
			// The strings are the keys that map each enum value to a struct member of the encoding
			// type parameter.
			MappingDefinition.AddItem(new SsiEncodingMappingDefinitionItem(SsiEncodingType.ReferenceReset, "SSsiEncodingType_ReferenceReset"));
			MappingDefinition.AddItem(new SsiEncodingMappingDefinitionItem(SsiEncodingType.CheckFrame, "SSsiEncodingType_CheckFrame"));
		}

		/// <summary>
		/// Inits the reference reset.
		/// </summary>
		/// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
		private bool InitReferenceReset()
		{
			var success = false;

			if (MappingDefinition != null)
			{
				var uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiEncodingMappingDefinitionItem), SsiEncodingType.ReferenceReset);
				// Both check frame and reference reset are members of the one encoding type
				// parameter, looked up by the unique id the mapping gives their enum value.
				_referenceReset = null != _ssiEncodingTypeParameter ? _ssiEncodingTypeParameter.GetStructVariable(uniqueId) : null;

				if (_referenceReset != null)
				{
					success = ReferenceResetViewModel.InitModel(_referenceReset);
				}
			}

			return success;
		}

		/// <summary>
		/// Initializes the check frame.
		/// </summary>
		/// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
		private bool InitCheckFrame()
		{
			var success = false;

			if (MappingDefinition != null)
			{
				var uniqueId = MappingDefinition.GetTypeUniqueId(typeof(SsiEncodingMappingDefinitionItem), SsiEncodingType.CheckFrame);
				success = InitCheckFrame(uniqueId);
			}

			return success;
		}

		/// <summary>
		/// Initializes the check frame.
		/// </summary>
		/// <param name="uniqueId">The unique identifier.</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
		private bool InitCheckFrame(string uniqueId)
		{
			var success = false;
			var par = null != _ssiEncodingTypeParameter ? _ssiEncodingTypeParameter.GetStructVariable(uniqueId) : null;
			if (par != null)
			{
				// Each change to the check frame variable raises a notification for
				// IsCheckFrameActivated, so bindings to that flag follow the device value.
				par.Changed += CheckFrameChanged;

				// The combo binds to this wrapper rather than to the raw struct variable.
				// LabelSsiFrameError and IsCheckFrameActivated also read through it.
				_checkFrame = new CheckFrameParameterModel
					{
						SourceParameterModel = par
					};
				
				success = CheckFrameViewModel.InitModel(_checkFrame);
			}

			return success;
		}

		/// <summary>
		/// Handles the Changed event of the CheckFrame control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="GenericEventArgs{IParameterModel}" /> instance containing the event data.</param>
		private void CheckFrameChanged(object sender, GenericEventArgs<IParameterModel> e)
		{
			OnPropertyChanged("IsCheckFrameActivated");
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
			// The mapping entries must be added before InitEncoderTypeVariable looks up unique ids
			// through them. The list is added to on every Initialize call.
			InitMappingDefinitionList();

			// The steps run in order and stop at the first failure. base.Initialize runs only when
			// every SSI part is ready.
			var success = InitSsiPowerUpTimeViewModel();

			if (success)
			{
				success = InitSsiTimeoutTimeViewModel();
			}

			if (success)
			{
				success = InitEncoderTypeVariable();
			}

			if (success)
			{
				// The refresh frequency child is initialized with this view model as its source
				// and the same mode.
				success = SsiRefreshFrequencyViewModel.Initialize(this, mode);
			}

			if (success)
			{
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

			// Only view models that hold a valid model reload their data. One that failed to bind
			// is skipped and does not fail Show. A failed reload stops the later ones.
			if (success && SsiPowerUpTimeViewModel.IsValid)
			{
				success = SsiPowerUpTimeViewModel.InitModelData();
			}

			if (success && SsiTimeoutTimeViewModel.IsValid)
			{
				success = SsiTimeoutTimeViewModel.InitModelData();
			}

			if (success && ReferenceResetViewModel.IsValid)
			{
				success = ReferenceResetViewModel.InitModelData();
			}

			if (success && CheckFrameViewModel.IsValid)
			{
				success = CheckFrameViewModel.InitModelData();
			}

			if (success)
			{
				// The refresh frequency child is shown last and only when every reload before it
				// succeeded.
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
		#endregion
	}
}
