namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Section of the homing mode panel; binds to the panel's OutputsViewModel.
    /// </summary>
    public partial class HomingModePanelOutputsView
    {
        public HomingModePanelOutputsView()
        {
            InitializeComponent();
        }
    }
}
