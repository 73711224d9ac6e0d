/*
 * Velocity control loop page variant that adds nothing to its base. It carries the axis, axis
 * info, tuning manager and connection manager properties, but none of the tuning children,
 * commands or parameter connections of the active variant.
 */
using CommonNetLib.Themes;
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.CommunicationModel;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.Axis.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public class VelocityControlLoopInactiveViewModel : VelocityControlLoopViewModel
    {
        #region constructor
        /// <summary>
        /// Relies on the base constructor, which passes the same fixed name string to
        /// UiElementViewModel for this variant as for the others.
        /// </summary>
        public VelocityControlLoopInactiveViewModel()
        {
        }
        #endregion constructor
    }
}
