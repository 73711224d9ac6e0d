using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Velocity variant of the mechanical identification page; it only binds the step amplitude
    /// input parameter.
    /// </summary>
    public class IdentificationViewModel : MechanicalIdentificationViewModel
    {
        #region constant declarations

        private const string MechanicalIdentificationStepAmplitudeParameterId = "PARAM_MECHANICAL_IDENTIFICATION_STEP_AMPLITUDE";

        #endregion

        #region constructor, destructor

        /// <summary>
        /// Default constructor, initializes this instance of class IdentificationViewModel.
        /// </summary>
        public IdentificationViewModel()
            : base("VelocityIdentificationViewModel")
        {
        }
        #endregion

        #region UI element implementation
        /// <summary>
        /// Initializes all definition dependant ui controls of the ui element 
        /// with independent data for use without an active control
        /// </summary>
        /// <param name="source">source of this initialize request</param>
        /// <param name="mode">shows, on which mode the ui element will be switched </param>
        /// <returns>true, if operation is successful otherwiese false</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // The base initialization runs first here, unlike the design page, so the base state
            // is set up before the amplitude parameter is bound; its result is still returned.
            bool result = base.Initialize(source, mode);
            
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters();
            }

            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// initialize the regulation tuning parameters
        /// </summary>
        private void InitRegulationTuningParameters()
        {
            InitIdentificationInputParameters();
        }

        /// <summary>
        /// initialize the viewmodel with input data#
        /// assigns all parameters to associated display data
        /// </summary>
        protected override void InitIdentificationInputParameters()
        {
            var parameters = new List<TuningParameterProxy>();

            if (RegulationTuningManager != null)
            {
                // The return value is not checked; on failure the list stays empty and the
                // amplitude editor stays unbound.
                RegulationTuningManager.GetSystemIdentificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningParameterDirection.Input, parameters);
                foreach (TuningParameterProxy parameter in parameters)
                {
                    // Only the step amplitude parameter is taken; other identification inputs are
                    // ignored.
                    switch (parameter.UniqueId)
                    {
                        case MechanicalIdentificationStepAmplitudeParameterId:
                            AmplitudeStepParameter.InitModel(parameter);
                            AmplitudeStepParameter.InitModelData();
                            break;
                    }
                }
            }
        }

        #endregion
    }
}
