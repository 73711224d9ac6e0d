namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel
{
    /// <summary>
    /// View of one parameter panel; the container sets its own DataContext on the view and the
    /// panel's on LayoutRoot.
    /// </summary>
    public partial class ParameterPanelView
    {
        public ParameterPanelView()
        {
            InitializeComponent();
        }
    }
}
