/*
 * Low-pass-filter variant of the active velocity control loop page. It inherits all tuning, button
 * and parameter behavior unchanged and adds only an empty constructor.
 */
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Common;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public class VelocityControlLoopWithLowPassFilterViewModel : VelocityControlLoopActiveViewModel
    {
        #region constructor
        public VelocityControlLoopWithLowPassFilterViewModel()
        {
        }
        #endregion constructor
    }
}
