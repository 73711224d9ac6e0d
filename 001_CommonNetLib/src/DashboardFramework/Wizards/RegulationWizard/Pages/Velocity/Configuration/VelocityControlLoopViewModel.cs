/*
 * Base for the velocity control loop page view models. It holds the axis proxy, axis info, tuning
 * manager proxy and parameter connection manager that callers assign and that the subclasses read
 * during initialization, showing and button handling.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public class VelocityControlLoopViewModel : UiElementViewModel
    {
        #region constructor

        /// <summary>
        /// Each subclass shown passes through here, so all of them hand the same name string to
        /// UiElementViewModel, whatever their concrete type.
        /// </summary>
        public VelocityControlLoopViewModel()
            : base("VelocityControlLoopViewModel")
        {
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Plain properties without change notification. The active variant reads them in
        /// Initialize, Show and its button handlers, so they must be assigned before Initialize.
        /// </summary>
        public AxisProxy Axis { get; set; }
        public IAxisInfo AxisInfo { get; set; }
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }
        public ParameterViewConnectionManagerProxy ConnectionManager { get; set; }

        #endregion properties

    }
}
