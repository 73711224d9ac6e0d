namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Section of the homing mode panel; binds to the panel's StatusViewModel.
    /// </summary>
    public partial class HomingModePanelStatusView
    {
        public HomingModePanelStatusView()
        {
            InitializeComponent();
        }
    }
}
