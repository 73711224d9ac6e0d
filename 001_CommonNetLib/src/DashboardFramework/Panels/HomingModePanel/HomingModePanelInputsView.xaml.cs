using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Section of the homing mode panel; binds to the panel's InputsViewModel.
    /// </summary>
    public partial class HomingModePanelInputsView
    {
        public HomingModePanelInputsView()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
