/*
 * Extends the torque constant sub view with a checkbox bound to the drive's identify torque
 * constant parameter. Initialize connects that parameter first and runs the base initialization
 * only on success. On a drive without the parameter the whole view model therefore fails, and the
 * motor page falls back to the plain variant.
 */
using CommonNetLib.Common;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;
using System;
using System.Linq;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews
{
    public class TorqueConstantIdentViewModel : TorqueConstantViewModel
    {
        #region [Var]

        private ParameterEntryProxy _identifyTorqueConstantParameterEntry;

        // View models declares
        private ParameterCheckBoxViewModel _identifyTorqueConstantViewModel;

        #endregion

        #region [Construction]

        /// <summary>
        /// The base constructor runs first and sets up the torque constant edit control; this one
        /// only adds the checkbox label from the shared resources.
        /// </summary>
        public TorqueConstantIdentViewModel()
        {
            InitControls();
        }

        #endregion

        #region [Properties]

        #region [View Models]

        public ParameterCheckBoxViewModel IdentifyTorqueConstantViewModel
        {
            get { return _identifyTorqueConstantViewModel ?? (_identifyTorqueConstantViewModel = new ParameterCheckBoxViewModel()); }
        }

        #endregion

        #endregion

        #region [Methods]

        /// <summary>
        /// Follows the same Minimized-only rule as the base. base.Initialize, which connects the
        /// torque constant itself, is reached only after the checkbox parameter was found.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retval = false;
            if (mode == UiElementInitializeMode.Minimized)
            {
                retval = ConnectViewModelsWithParameters();
            }

            if (retval)
            {
                retval = base.Initialize(source, mode);
            }

            return retval;
        }

        private void InitControls()
        {
            IdentifyTorqueConstantViewModel.Label =
                    (string)ResourceDictionary[ResourceKeys.LabelIdentifyDuringMechanicalSystemIdentification];
        }

        private bool InitModelsData()
        {
            bool retval = true;

            retval &= IdentifyTorqueConstantViewModel.InitModelData();

            return retval;
        }

        public override bool Show()
        {
            // The non-short-circuit & loads the checkbox data even when base.Show fails, and the
            // result is true only if both succeed.
            return base.Show() & InitModelsData();
        }

        private bool ConnectViewModelsWithParameters()
        {
            return ConnectIdentifyTorqueConstant();
        }

        private bool ConnectIdentifyTorqueConstant()
        {
            bool retval = false;

            // Uses the drive description injected through InitDcsDeviceDrive, so that call must
            // come before Initialize.
            var dcsDeviceDrive = DcsDeviceDrive;
            if (dcsDeviceDrive.IdentifyTorqueConstant != null)
            {
                if (SearchParameter(dcsDeviceDrive.IdentifyTorqueConstant.Index, dcsDeviceDrive.IdentifyTorqueConstant.SubIndex,
                out _identifyTorqueConstantParameterEntry))
                {
                    // The InitModel result is not checked, so finding the entry is enough for this
                    // step to succeed.
                    IdentifyTorqueConstantViewModel.InitModel(_identifyTorqueConstantParameterEntry);

                    retval = true;
                }
            }

            return retval;
        }

        #endregion
    }
}
