/*
 * Binds one edit control to the drive's torque constant parameter and republishes that parameter's
 * change notifications through TorqueConstantChanged. The motor page listens to that event to
 * recompute rated torque. The creator sets ParameterDictionary and Axis and injects the drive
 * description and help definitions before calling Initialize in Minimized mode. Show then loads
 * the control's data. SearchParameter is shared with the identification subclass.
 */
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using System;
using System.Linq;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews
{
    public class TorqueConstantViewModel : UiElementViewModel
    {
        #region [Var]

        /// <summary>
        /// Must be set before Initialize, because ConnectTorqueConstant takes the torque constant
        /// index and subindex from AxisInfo.DcsDeviceDrive.
        /// </summary>
        private AxisProxy _axis;
        private ParameterDictionaryProxy _parameterDictionary;

        // View models for PFD.StartupWizard.Axis.Motor.TorqueContactView
        ParameterEditViewModel _torqueConstantParameterViewModel;
        private ParameterEntryProxy _torqueConstantParameterEntry;
        /// <summary>
        /// Set through InitDcsDeviceDrive and read by subclasses through DcsDeviceDrive;
        /// ConnectTorqueConstant here uses AxisInfo.DcsDeviceDrive instead.
        /// </summary>
        private DcsDeviceDrive _dcsDeviceDrive;
        private HelpIdDefinitionsDevice _helpIdDefinition;

        #endregion

        #region [Events]

        public event EventHandler<GenericEventArgs<IParameterModel>> TorqueConstantChanged;

        /// <summary>
        /// Attached to the parameter entry's Changed event, and passes the same arguments on with
        /// this view model as sender.
        /// </summary>
        private void OnTorqueConstantChanged(object sender, GenericEventArgs<IParameterModel> arg)
        {
            OnTorqueConstantChanged(arg);
        }

        protected virtual void OnTorqueConstantChanged(GenericEventArgs<IParameterModel> e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches in between.
            EventHandler<GenericEventArgs<IParameterModel>> changed = TorqueConstantChanged;
            if (changed != null)
            {
                changed(this, e);
            }
        }

        #endregion

        #region [Construction]

        public TorqueConstantViewModel() : base("TorqueConstantViewModel")
        {
            InitControls();
        }

        #endregion

        #region [Properties]

        #region [Model access properties]

        public AxisProxy Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
            }
        }

        /// <summary>
        /// Null when no Axis has been set.
        /// </summary>
        public IAxisInfo AxisInfo => Axis?.AxisInfo;

        protected DcsDeviceDrive DcsDeviceDrive
        {
            get
            {
                return _dcsDeviceDrive;
            }
        }

        protected HelpIdDefinitionsDevice HelpIdDefinitionsDevice
        {
            get { return _helpIdDefinition; }
        }

        public ParameterEditViewModel TorqueConstantParameterViewModel
        {
            get
            {
                return _torqueConstantParameterViewModel ??
                       (_torqueConstantParameterViewModel = CreateParameterEditViewModel());
            }
        }

        public ParameterDictionaryProxy ParameterDictionary
        {
            get { return _parameterDictionary; }
            set
            {
                _parameterDictionary = value;
            }
        }

        public string TorqueConstantLabel
        {
            get
            {
                if (_torqueConstantParameterEntry != null)
                {
                    return _torqueConstantParameterEntry.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns 0 when the entry was not found or its value could not be read, so a failed read
        /// and a stored zero look the same. The motor page then computes a rated torque of 0.
        /// </summary>
        public long TorqueConstantValue
        {
            get
            {
                long retval = 0;
                long torqueConstantParameterValue = 0;
                string lastErrorMessage = string.Empty;
                if (_torqueConstantParameterEntry != null)
                {
                    if (_torqueConstantParameterEntry.GetValue(ref torqueConstantParameterValue, ref lastErrorMessage))
                    {
                        retval = torqueConstantParameterValue;
                    }
                }

                return retval;
            }
        }

        #endregion

        #endregion

        #region [Methods]


        /// <summary>
        /// Only Minimized mode sets the help id and connects the parameter; other modes return
        /// false without calling base.Initialize.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retval = false;
            if (mode == UiElementInitializeMode.Minimized)
            {
                //Set the help target id for view/viewModel connection
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupMotor);

                retval = ConnectViewModelsWithParameters();
            }

            if(retval)
            {
                retval = base.Initialize(source, mode);
            }

            return retval;
        }


        public void InitDcsDeviceDrive(DcsDeviceDrive dcsDeviceDrive)
        {
            _dcsDeviceDrive = dcsDeviceDrive;
        }

        public void InitHelpIdDefinition(HelpIdDefinitionsDevice helpIdDefinition)
        {
            _helpIdDefinition = helpIdDefinition;
        }

        private void InitControls()
        {
            // The edit control's own label is hidden, and its text is available through
            // TorqueConstantLabel.
            TorqueConstantParameterViewModel.ShowLabel = false;
        }

        /// <summary>
        /// base.Show runs first, but its result is replaced by InitModelData whenever the edit
        /// control is valid. Only when the control is invalid is base.Show's result returned.
        /// </summary>
        public override bool Show()
        {
            bool retval = base.Show();

            if (TorqueConstantParameterViewModel.IsValid)
            {
                retval = TorqueConstantParameterViewModel.InitModelData();
            }

            return retval;
        }

        private bool ConnectViewModelsWithParameters()
        {
            return ConnectTorqueConstant();
        }

        private bool ConnectTorqueConstant()
        {
            bool retval = false;

            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            // The change relay is attached after InitModel, even when InitModel returns false.
            if (SearchParameter(dcsDeviceDrive.TorqueConstant.Index, dcsDeviceDrive.TorqueConstant.SubIndex, out _torqueConstantParameterEntry))
            {
                retval = TorqueConstantParameterViewModel.InitModel(_torqueConstantParameterEntry);
                _torqueConstantParameterEntry.Changed += OnTorqueConstantChanged;
            }

            return retval;
        }

        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            var viewModel = new ParameterEditViewModel();
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Returns true only when a dictionary is set and it finds the index and subindex pair. In
        /// every other case parameterEntry comes back null.
        /// </summary>
        protected bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
        {
            bool retval = false;
            if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
                if (parameterEntry != null)
                {
                    retval = true;
                }
            }
            else
            {
                parameterEntry = null;
            }

            return retval;
        }

        #endregion
    }
}
