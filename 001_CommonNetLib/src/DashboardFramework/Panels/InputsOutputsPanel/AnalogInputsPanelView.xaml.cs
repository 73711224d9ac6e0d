namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    /// <summary>
    /// Interaction logic for AnalogInputsPanelView.xaml
    /// </summary>
    public partial class AnalogInputsPanelView
    {
        #region Constructor

        public AnalogInputsPanelView()
        {
            // Loads the XAML, which declares no content, so this control starts out empty.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
