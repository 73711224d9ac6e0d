using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Classes
{
    /// <summary>
    /// The value editors of the active trigger's attributes (levels, hysteresis...), one per
    /// TriggerAttributeValueModel.
    /// </summary>
    public class TriggerValueGroupViewModel : ParameterGroupViewModel
    {
    }
}
