namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Section of the homing mode panel; binds to the panel's ControlViewModel.
    /// </summary>
    public partial class HomingModePanelControlView
    {
        public HomingModePanelControlView()
        {
            InitializeComponent();
        }
    }
}
