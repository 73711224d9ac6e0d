/*
 * Drives the motor page of the startup wizard by binding combo and edit view models to the motor
 * type, winding thermal time constant, pole pair number, nominal current and maximum speed
 * parameters found in the parameter dictionary. It also hosts a torque constant sub view model.
 * Initialize in Minimized mode connects everything, Show loads each control's data and subscribes
 * to torque constant changes, and Hide removes that subscription. A change of nominal current or
 * torque constant writes nominal current times torque constant divided by 1000 into the rated
 * torque parameter. A motor type change toggles IsEcMotorType and may reset the pole pair number.
 */
using CommonNetLib.Common;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor
{
    /// <summary>
    /// Subclasses can replace the motor type model and both torque constant view models through the
    /// protected virtual Create methods.
    /// </summary>
    public class MotorPageViewModel : StartupWizardPageViewModel
    {
        #region [Var]

        // View models for PFD.StartupWizard.Motor View
        private ParameterComboViewModel _motorTypeViewModel;
        private ParameterEditViewModel _thermalTimeConstantWindingViewModel;
        private ParameterEditViewModel _numberOfPolePairsViewModel;
        private ParameterEditViewModel _nominalCurrentViewModel;
        private ParameterEditViewModel _maxPermissibleSpeedViewModel;

        // Additional view models for sub items
        private bool _isEcMotorType;
        /// <summary>
        /// Holds either a TorqueConstantIdentViewModel or a plain TorqueConstantViewModel,
        /// whichever initialized successfully first, so the template selector can choose the
        /// matching view from its type.
        /// </summary>
        private TorqueConstantViewModel _torqueConstantViewModel;

        // ResourceDictionary
        private ResourceDictionary _resourceDictionary;

        //Parameter
        private MotorTypeModel _motorTypeParameterModel;

        /// <summary>
        /// Entries are looked up in the parameter dictionary by index and subindex, and each one
        /// stays null when its search fails; the label getters and CalculateRatedTorque check for
        /// that.
        /// </summary>
        private ParameterEntryProxy _motorTypeParameterEntry;
        private ParameterEntryProxy _thermalTimeConstantWindingParameterEntry;
        private ParameterEntryProxy _numberOfPolePairsParameterEntry;
        private ParameterEntryProxy _nominalCurrentParameterEntry;
        private ParameterEntryProxy _maxMotorSpeedParameterEntry;
        /// <summary>
        /// Rated torque has no control on this page and is only ever written by
        /// CalculateRatedTorque.
        /// </summary>
        private ParameterEntryProxy _ratedTorqueParameterEntry;

        #endregion

        #region [Construction]

        /// <summary>
        /// InitResources must run before anything reads MaxSpeedLabel. InitControls touches the
        /// lazy getters, so the five controls exist with labels hidden before any parameter is
        /// connected.
        /// </summary>
        public MotorPageViewModel() : base()
        {
            InitAutomationId();
            InitLabelDescription();
            InitResources();
            InitControls();
        }

        #endregion

        #region [Properties]

        #region [View Models]


        /// <summary>
        /// The setter raises a change notification so bindings pick up whichever sub view model
        /// InitTorqueConstantViewModel chose.
        /// </summary>
        public TorqueConstantViewModel TorqueConstantViewModel
        {
            get { return _torqueConstantViewModel; }
            set
            {
                _torqueConstantViewModel = value;
                OnPropertyChanged("TorqueConstantViewModel");
            }
        }

        /// <summary>
        /// Each view model getter creates its instance on first access with this page as parent, so
        /// the controls exist even when the matching parameter is never found.
        /// </summary>
        public ParameterComboViewModel MotorTypeViewModel
        {
            get { return _motorTypeViewModel ?? (_motorTypeViewModel = CreateParameterComboViewModel()); }
        }

        public ParameterEditViewModel ThermalTimeConstantWindingViewModel
        {
            get
            {
                return _thermalTimeConstantWindingViewModel ??
                       (_thermalTimeConstantWindingViewModel = CreateParameterEditViewModel());
            }
        }

        public ParameterEditViewModel NumberOfPolePairsViewModel
        {
            get
            {
                return _numberOfPolePairsViewModel ??
                       (_numberOfPolePairsViewModel = CreateParameterEditViewModel());
            }
        }

        public ParameterEditViewModel NominalCurrentViewModel
        {
            get
            {
                return _nominalCurrentViewModel ??
                       (_nominalCurrentViewModel = CreateParameterEditViewModel());
            }
        }

        public ParameterEditViewModel MaxPermissibleSpeedViewModel
        {
            get
            {
                return _maxPermissibleSpeedViewModel ??
                       (_maxPermissibleSpeedViewModel = CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// True for EC motors and false for DC motors. Set by CheckMotorType, it keeps its previous
        /// value when the type is neither.
        /// </summary>
        public bool IsEcMotorType
        {
            get { return _isEcMotorType; }
            set
            {
                _isEcMotorType = value;
                OnPropertyChanged("IsEcMotorType");
            }
        }

        /// <summary>
        /// Each label getter returns the parameter entry's own label, or an empty string when the
        /// entry was not found.
        /// </summary>
        public string MotorTypeLabel
        {
            get { return _motorTypeParameterEntry != null ? _motorTypeParameterEntry.Label : string.Empty; }
        }

        public string ThermalTimeConstantWindingLabel
        {
            get
            {
                return _thermalTimeConstantWindingParameterEntry != null ? _thermalTimeConstantWindingParameterEntry.Label : string.Empty;
            }
        }

        public string NumberOfPolePairsLabel
        {
            get { return _numberOfPolePairsParameterEntry != null ? _numberOfPolePairsParameterEntry.Label : string.Empty; }
        }

        public string NominalCurrentLabel
        {
            get { return _nominalCurrentParameterEntry != null ? _nominalCurrentParameterEntry.Label : string.Empty; }
        }

        /// <summary>
        /// Unlike the other labels, this text comes from the page's own Generic.xaml dictionary and
        /// is null when the key is missing.
        /// </summary>
        public string MaxSpeedLabel
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.ParameterMaxSpeed))
                {
                    return (string)_resourceDictionary[ResourceKeys.ParameterMaxSpeed];
                }

                return null;
            }
        }

        #endregion

        #endregion

        #region [Methods]

        /// <summary>
        /// Raised by the raw motor type entry, and the changed parameter itself, not the wrapping
        /// MotorTypeModel, is checked.
        /// </summary>
        private void OnMotorTypeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args.Parameter != null)
            {
                CheckMotorType(args.Parameter);
            }
        }

        /// <summary>
        /// Subscribed in ConnectNominalCurrent and not removed by Hide, so nominal current changes
        /// recompute rated torque even while the page is hidden.
        /// </summary>
        private void OnNominalCurrentChanged(object sender, GenericEventArgs<IParameterModel> arg)
        {
            if (arg.Parameter != null)
            {
                CalculateRatedTorque();
            }
        }

        /// <summary>
        /// Attached only between Show and Hide through RegisterEvents.
        /// </summary>
        private void OnTorqueConstantChanged(object sender, GenericEventArgs<IParameterModel> arg)
        {
            if (arg.Parameter != null)
            {
                CalculateRatedTorque();
            }
        }

        /// <summary>
        /// Only Minimized mode sets the help id and connects the parameters. Any other mode leaves
        /// retval false, so base.Initialize is skipped and false is returned.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retval = false;
            if (mode == UiElementInitializeMode.Minimized)
            {
                //Set the help target id for view/viewModel connection
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupMotor);

                retval = ConnectViewModelsWithParameters(source);
            }

            if (retval)
            {
                retval = base.Initialize(source, mode);
            }

            return retval;
        }

        /// <summary>
        /// Tries the identification variant first, then a plain torque constant view model. The
        /// first one fails, for example, when the drive has no identify torque constant parameter.
        /// Returns false only if both fail, leaving TorqueConstantViewModel unchanged.
        /// </summary>
        private bool InitTorqueConstantViewModel(object source)
        {
            bool retval = false;
            if (InitTorqueConstantIdentViewModel(source))
            {
                retval = true;
            }
            else if (InitTorqueConstantSimpleViewModel(source))
            {
                retval = true;
            }

            return retval;
        }

        private bool InitTorqueConstantIdentViewModel(object source)
        {
            bool retval = false;

            TorqueConstantIdentViewModel torqueConstantIdentViewModel = CreateTorqueConstantIdentViewModel();
            if (torqueConstantIdentViewModel != null)
            {
                // The drive description is injected before Initialize because the identification
                // variant reads it while connecting its checkbox parameter.
                torqueConstantIdentViewModel.InitDcsDeviceDrive(AxisInfo.DcsDeviceDrive);
                torqueConstantIdentViewModel.InitHelpIdDefinition(HelpIdDefinitionsDevice);
                torqueConstantIdentViewModel.InitParent(this);
                if (torqueConstantIdentViewModel.Initialize(source, UiElementInitializeMode.Minimized))
                {
                    // The view model is assigned only after Initialize succeeds, so a failed
                    // candidate never becomes the page's sub view model.
                    TorqueConstantViewModel = torqueConstantIdentViewModel;

                    retval = true;
                }
            }

            return retval;
        }

        private bool InitTorqueConstantSimpleViewModel(object source)
        {
            bool retval = false;

            // Runs the same sequence as the identification path and is used as the fallback.
            TorqueConstantViewModel torqueConstantViewModel = CreateTorqueConstantSimpleViewModel();
            if (torqueConstantViewModel != null)
            {
                torqueConstantViewModel.InitDcsDeviceDrive(AxisInfo.DcsDeviceDrive);
                torqueConstantViewModel.InitHelpIdDefinition(HelpIdDefinitionsDevice);
                torqueConstantViewModel.InitParent(this);
                if (torqueConstantViewModel.Initialize(source, UiElementInitializeMode.Minimized))
                {
                    TorqueConstantViewModel = torqueConstantViewModel;

                    retval = true;
                }
            }

            return retval;
        }

        /// <summary>
        /// Sets the AutomationId of this view
        /// </summary>
        private void InitAutomationId()
        {
            AutomationId = "Motor";
        }

        /// <summary>
        /// Reads from the shared ResourceDictionary brought in by the static import, not from the
        /// page's own _resourceDictionary loaded in InitResources.
        /// </summary>
        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionary[ResourceKeys.LabelMotorKey];
            Description = (string)ResourceDictionary[ResourceKeys.DescriptionMotorPage];
        }

        /// <summary>
        /// Loads Themes/Generic.xaml from the assembly that contains this class, using a component
        /// URI built from the assembly name. MaxSpeedLabel reads its text from this dictionary.
        /// </summary>
        private void InitResources()
        {
            _resourceDictionary = new ResourceDictionary
            {
                Source =
                    new Uri(
                        $"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml",
                     UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// Turns off the built-in label of each parameter control; the label text is exposed
        /// separately through the page's label properties.
        /// </summary>
        private void InitControls()
        {
            MotorTypeViewModel.ShowLabel = false;
            ThermalTimeConstantWindingViewModel.ShowLabel = false;
            NumberOfPolePairsViewModel.ShowLabel = false;
            NominalCurrentViewModel.ShowLabel = false;
            MaxPermissibleSpeedViewModel.ShowLabel = false;
        }

        /// <summary>
        /// Loads data in a fixed order and stops at the first failure. The motor type control must
        /// be valid and load, then the torque constant sub view model must show. The other four
        /// controls load only when valid, and an invalid one is skipped without failing. Events are
        /// registered and base.Show is called only when every step succeeded.
        /// </summary>
        public override bool Show()
        {
            bool retval = false;
            if (MotorTypeViewModel.IsValid)
            {
                retval = MotorTypeViewModel.InitModelData();
            }

            if (retval)
            {
                retval = TorqueConstantViewModel.Show();
            }

            if (retval && ThermalTimeConstantWindingViewModel.IsValid)
            {
                retval = ThermalTimeConstantWindingViewModel.InitModelData();
            }

            if (retval && NumberOfPolePairsViewModel.IsValid)
            {
                retval = NumberOfPolePairsViewModel.InitModelData();
            }

            if (retval && NominalCurrentViewModel.IsValid)
            {
                retval = NominalCurrentViewModel.InitModelData();
            }

            if (retval && MaxPermissibleSpeedViewModel.IsValid)
            {
                retval = MaxPermissibleSpeedViewModel.InitModelData();
            }

            if (retval)
            {
                RegisterEvents();
            }

            return retval && base.Show();
        }

        /// <summary>
        /// Removes only the torque constant subscription; the motor type and nominal current
        /// handlers stay attached.
        /// </summary>
        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            var viewModel = new ParameterEditViewModel();
            viewModel.InitParent(this);

            return viewModel;
        }

        private ParameterComboViewModel CreateParameterComboViewModel()
        {
            var viewModel = new ParameterComboViewModel();
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// This factory can be overridden. Returning null makes ConnectMotorTypeViewModel return
        /// false.
        /// </summary>
        protected virtual MotorTypeModel CreateMotorTypeModel()
        {
            return new MotorTypeModel();
        }

        /// <summary>
        /// Both factories pass on this page's dictionary and axis. The sub view models need them
        /// for their own SearchParameter calls and for AxisInfo.
        /// </summary>
        protected virtual TorqueConstantIdentViewModel CreateTorqueConstantIdentViewModel()
        {
            return new TorqueConstantIdentViewModel()
            {
                ParameterDictionary = ParameterDictionary,
                Axis = Axis,
            };
        }

        protected virtual TorqueConstantViewModel CreateTorqueConstantSimpleViewModel()
        {
            return new TorqueConstantViewModel()
            {
                ParameterDictionary = ParameterDictionary,
                Axis = Axis,
            };
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription when Show runs more
        /// than once.
        /// </summary>
        void RegisterEvents()
        {
            if (_torqueConstantViewModel != null)
            {
                _torqueConstantViewModel.TorqueConstantChanged -= OnTorqueConstantChanged;
                _torqueConstantViewModel.TorqueConstantChanged += OnTorqueConstantChanged;
            }
        }

        void UnregisterEvents()
        {
            if (_torqueConstantViewModel != null)
            {
                _torqueConstantViewModel.TorqueConstantChanged -= OnTorqueConstantChanged;
            }
        }

        #region [Method connections view models with parameters]

        /// <summary>
        /// The non-short-circuit &amp; makes every step run, and subscribe where it does, even
        /// after an earlier failure. Operands still evaluate left to right, so the motor type is
        /// checked before the pole pair entry is searched. Example: if max speed is not found, the
        /// other steps still connect but the result is false and Initialize fails.
        /// </summary>
        private bool ConnectViewModelsWithParameters(object source)
        {
            return InitTorqueConstantViewModel(source) &
                   ConnectMotorTypeViewModel() &
                   ConnectThermalTimeConstant() &
                   ConnectNumberOfPolePair() &
                   ConnectNominalCurrent() &
                   ConnectMaxPermissibleSpeed()&
                   InitMotorRatedTorque();
        }

        /// <summary>
        /// Always returns true, so a missing rated torque parameter never fails initialization;
        /// CalculateRatedTorque then simply writes nothing.
        /// </summary>
        private bool InitMotorRatedTorque()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            SearchParameter(dcsCanOpenDrive.RatedTorque.Index, dcsCanOpenDrive.RatedTorque.SubIndex,
                out _ratedTorqueParameterEntry);

            return true;
        }

        private bool ConnectNominalCurrent()
        {
            bool retval = false;

            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.NominalCurrent.Index, dcsDeviceDrive.NominalCurrent.SubIndex,
                out _nominalCurrentParameterEntry))
            {
                retval = NominalCurrentViewModel.InitModel(_nominalCurrentParameterEntry);
                // The handler is attached after InitModel whatever InitModel returned, so rated
                // torque follows nominal current changes.
                _nominalCurrentParameterEntry.Changed += OnNominalCurrentChanged;
            }

            return retval;
        }

        private bool ConnectMaxPermissibleSpeed()
        {
            bool retval = false;

            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(dcsCanOpenDrive.MaxMotorSpeed.Index, dcsCanOpenDrive.MaxMotorSpeed.SubIndex,
                out _maxMotorSpeedParameterEntry))
            {
                retval = MaxPermissibleSpeedViewModel.InitModel(_maxMotorSpeedParameterEntry);
            }

            return retval;
        }

        private bool ConnectNumberOfPolePair()
        {
            bool retval = false;

            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.PolePairNumber.Index, dcsDeviceDrive.PolePairNumber.SubIndex,
                out _numberOfPolePairsParameterEntry))
            {
                retval = NumberOfPolePairsViewModel.InitModel(_numberOfPolePairsParameterEntry);
            }

            return retval;
        }

        private bool ConnectThermalTimeConstant()
        {
            bool retval = false;

            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.ThermalTimeConstantWinding.Index, dcsDeviceDrive.ThermalTimeConstantWinding.SubIndex, out _thermalTimeConstantWindingParameterEntry))
            {
                retval = ThermalTimeConstantWindingViewModel.InitModel(_thermalTimeConstantWindingParameterEntry);
            }

            return retval;
        }

        private bool ConnectMotorTypeViewModel()
        {
            bool retval = false;

            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(dcsCanOpenDrive.MotorType.Index, dcsCanOpenDrive.MotorType.SubIndex,
                out _motorTypeParameterEntry))
            {
                // The change handler is attached before the model is created, so it stays attached
                // even if the rest of this method fails.
                _motorTypeParameterEntry.Changed += OnMotorTypeChanged;

                MotorTypeModel motorTypeModel = CreateMotorTypeModel();
                if (motorTypeModel != null)
                {
                    _motorTypeParameterModel = motorTypeModel;
                    // The MotorTypeModel wraps the raw entry, and it is this wrapper that the
                    // combo control is bound to.
                    _motorTypeParameterModel.SourceParameterModel = _motorTypeParameterEntry;

                    retval = MotorTypeViewModel.InitModel(_motorTypeParameterModel);
                    if (retval)
                    {
                        // A value that is neither DC nor EC makes the connect fail. The pole pair
                        // entry is still null at this point because ConnectNumberOfPolePair runs
                        // later, so a DC motor does not reset pole pairs during initialization.
                        retval = CheckMotorType(_motorTypeParameterModel);
                    }
                }
            }

            return retval;
        }

        #endregion

        /// <summary>
        /// Takes the torque constant from the sub view model (0 if unreadable) and reads the
        /// nominal current. It then writes nominalCurrent * torqueConstant / 1000 into the rated
        /// torque entry with integer division. Example: 1500 and 7 give 10500 / 1000 = 10. The
        /// current rated torque is read only to confirm the entry is readable and is then
        /// overwritten. Any missing entry or failed read leaves rated torque unchanged.
        /// </summary>
        private void CalculateRatedTorque()
        {
            string lastErrorMessage = string.Empty;

            long nominalCurrent = 0;
            if (TorqueConstantViewModel != null)
            {
                long torqueConstant = TorqueConstantViewModel.TorqueConstantValue;

                if (_nominalCurrentParameterEntry != null)
                {
                    if (_nominalCurrentParameterEntry.GetValue(ref nominalCurrent, ref lastErrorMessage))
                    {
                        long ratedTorque = 0;
                        if (_ratedTorqueParameterEntry != null)
                        {
                            if(_ratedTorqueParameterEntry.GetValue(ref ratedTorque, ref lastErrorMessage))
                            {
                                ratedTorque = nominalCurrent * (torqueConstant) / 1000;
                                _ratedTorqueParameterEntry.SetValue(ratedTorque);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the parameter is neither DC nor EC.
        /// </summary>
        private bool CheckMotorType(IParameterModel parameter)
        {
            bool retval = false;

            if (MotorTypeCheck.IsDcMotor(parameter))
            {
                IsEcMotorType = false;

                // For DC motors the pole pair number is reset only when its control reports an
                // invalid value and the entry has been found.
                ResetPolePairNumberValue();

                retval = true;
            }
            else if (MotorTypeCheck.IsEcMotor(parameter))
            {
                IsEcMotorType = true;

                retval = true;
            }

            return retval;
        }

        private void ResetPolePairNumberValue()
        {
            if (NumberOfPolePairsViewModel != null)
            {
                if (!NumberOfPolePairsViewModel.IsValid)
                {
                    if (_numberOfPolePairsParameterEntry != null)
                    {
                        // Puts the device parameter back to its default and reloads the control so
                        // it shows the new value.
                        _numberOfPolePairsParameterEntry.SetDefaultValue();
                        NumberOfPolePairsViewModel.InitModelData();
                    }
                }
            }
        }

        #endregion
    }
}
