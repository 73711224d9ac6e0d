namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Section of the homing mode panel; binds to the panel's OperationModeViewModel.
    /// </summary>
    public partial class HomingModePanelOperationModeView
    {
        public HomingModePanelOperationModeView()
        {
            InitializeComponent();
        }
    }
}
