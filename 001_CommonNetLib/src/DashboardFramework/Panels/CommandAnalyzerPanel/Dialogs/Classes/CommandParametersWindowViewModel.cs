using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ManagedProxy.Axis;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes
{
    /// <summary>
    /// Base of the view models shown in a CommandParametersWindowView; keeps the axis the dialog
    /// was opened for.
    /// </summary>
    public class CommandParametersWindowViewModel : UiElementViewModel
    {
        public CommandParametersWindowViewModel(string uniqueId)
            : base(uniqueId)
        {
        }

        public AxisProxy AxisProxy { get; set; }
    }
}
