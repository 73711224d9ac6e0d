/*
 * Builds the wizard page for digital Hall sensors, which shows the sensor polarity as a two-option
 * radio group. A minimized Initialize registers the polarity id, finds the Hall sensor type entry
 * through the parent sensor selection item, takes its polarity struct variable and rebuilds the
 * radio group over it. These steps return no result, so base initialization runs in every mode,
 * and a missing parameter only leaves the polarity variable null, which IsPolaritySupported and
 * HallSensorPolarityLabel reflect. Show reads the polarity into two opposite flags before
 * refreshing the radio group, and the flags are re-read whenever the variable raises Changed.
 */
using System;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
    public class DigitalHallSensorsViewModel : SensorViewModelBase
    {
        ParameterRadioGroupViewModel _sensorPolarityViewModel;
        MappingDefinition _hallSensorsMappingDefinition;

        /// <summary>
        /// Null when the type entry or its polarity variable was not found; the label, the support
        /// check and GetPolarity all test for this.
        /// </summary>
        private ParameterStructVariableProxy _hallSensorPolarityVariable;
       
        /// <summary>
        /// Set only by GetPolarity; both flags stay false until a successful read.
        /// </summary>
        bool _isDravovanPolarity;
        bool _isInvertedPolarity;

        #region ctor

        public DigitalHallSensorsViewModel()
            : base(SensorPredefinedFunctionality.HallSensors)
        { }
        #endregion

        #region Properties

        public ParameterRadioGroupViewModel SensorPolarityViewModel
        {
            get { return _sensorPolarityViewModel ?? (_sensorPolarityViewModel = new ParameterRadioGroupViewModel()); }
        }

        protected MappingDefinition HallSensorsMappingDefinition
        {
            get { return _hallSensorsMappingDefinition ?? (_hallSensorsMappingDefinition = new MappingDefinition()); }
        }

		/// <summary>
		/// Returns an empty string when polarity is unsupported, not null.
		/// </summary>
		public string HallSensorPolarityLabel
		{
			get
			{
				string result = string.Empty;

				if (_hallSensorPolarityVariable != null)
				{
					result = _hallSensorPolarityVariable.Label;
				}

				return result;
			}
		}

		public bool IsPolaritySupported
		{
			get { return _hallSensorPolarityVariable != null; }
		}

		public bool IsDravovanPolarity
		{
			get { return _isDravovanPolarity; }
			set
			{
				if (_isDravovanPolarity != value)
				{
					_isDravovanPolarity = value;
					OnPropertyChanged("IsDravovanPolarity");
				}
			}
		}

		public bool IsInvertedPolarity
		{
			get { return _isInvertedPolarity; }
			set
			{
				if (_isInvertedPolarity != value)
				{
					_isInvertedPolarity = value;
					OnPropertyChanged("IsInvertedPolarity");
				}
			}
		}

		#endregion

        #region Methods
        /// <summary>
        /// Setup runs only in minimized mode, yet base.Initialize runs in every mode, and its
        /// result is the only thing returned.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {

            if (mode == UiElementInitializeMode.Minimized)
            {
                // The order matters: the polarity id must be registered before InitParameters
                // looks it up, and the variable must exist before the radio group is built over
                // it.
                InitHallSensorsMappingDefinition();
                InitParameters();
                InitSensorPolarityViewModel();
            }

            return base.Initialize(source, mode);
        }

        protected virtual void InitHallSensorsMappingDefinition()
        {
            HallSensorsMappingDefinition.AddItem(new HallSensorMappingDefinitionItem(HallSensorType.Polarity, "SHallSensorType_Polarity"));
        }

        #region Initialize

        /// <summary>
        /// The polarity variable is looked up only when the type entry search succeeds; otherwise
        /// it keeps its previous value.
        /// </summary>
        private void InitParameters()
        {
            ParameterEntryProxy hallSensorType;
            if (InitHallSensorTypeVariable(out hallSensorType))
            {
                InitHallSensorPolarityVariable(hallSensorType);
            }
        }

        /// <summary>
        /// AddModel receives the polarity variable even when it is null; the inverted option (value
        /// 1) is added only if the normal option (value 0) was created.
        /// </summary>
        private void InitSensorPolarityViewModel()
        {
            if (SensorPolarityViewModel != null)
            {
                SensorPolarityViewModel.RemoveAllModels();

                if (SensorPolarityViewModel.AddModel(_hallSensorPolarityVariable, (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDravovan], 0) != null)
                {
                    SensorPolarityViewModel.AddModel(_hallSensorPolarityVariable, (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInverted], 1);
                }
            }
        }

        /// <summary>
        /// Unlike the encoder page, no Connector check is made here; the out value is set to null
        /// first so it is defined on every path.
        /// </summary>
        private bool InitHallSensorTypeVariable(out ParameterEntryProxy hallSensorType)
        {
            bool result = false;
            var item = Parent as SensorSelectionItem;
            hallSensorType = null;

            if (item != null)
            {
                var device = item.DcsDeviceDrive;
                ParameterEntryProxy intern;

                if (item.SearchParameter(device.DigitalHallSensorType.Index, device.DigitalHallSensorType.SubIndex, out intern))
                {
                    hallSensorType = intern;
                    result = true;
                }
            }

            return result;
        }

        private void InitHallSensorPolarityVariable(ParameterEntryProxy hallSensorType)
        {
            if (hallSensorType != null)
            {
                string polarity = HallSensorsMappingDefinition.GetTypeUniqueId(HallSensorType.Polarity);

                _hallSensorPolarityVariable = hallSensorType.GetStructVariable(polarity);
                if (_hallSensorPolarityVariable != null)
                {
                    // Subscribing lets GetPolarity run again when the polarity value changes
                    // outside this page.
                    _hallSensorPolarityVariable.Changed += OnHallSensorPolarityChanged;
                }
            }
        }


        #endregion

        /// <summary>
        /// GetPolarity runs first so the flags are current before the radio group refreshes, and
        /// the result depends only on base.Show and InitModelData, not on whether the polarity
        /// could be read.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            if (result)
            {
                 GetPolarity();
                 result &= SensorPolarityViewModel.InitModelData(); ;
            }

            return result;
        }

        /// <summary>
        /// Re-reads the polarity on every change event and ignores whether the read succeeds.
        /// </summary>
        private void OnHallSensorPolarityChanged(object sender, GenericEventArgs<CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> e)
        {
            GetPolarity();
        }

        private void GetPolarity()
        {
            if(_hallSensorPolarityVariable != null)
            {
                long polarity = 0;
                string error = string.Empty;

                if (_hallSensorPolarityVariable.GetValue(ref polarity, ref error))
                {
                    // Any value other than 1 counts as normal; e.g. 0 sets IsDravovanPolarity true
                    // and IsInvertedPolarity false. On a failed read both flags keep their
                    // previous values.
                    IsDravovanPolarity = polarity != 1;
                    IsInvertedPolarity = !IsDravovanPolarity;
                }
            }
        }
        #endregion Methods
    }
}
