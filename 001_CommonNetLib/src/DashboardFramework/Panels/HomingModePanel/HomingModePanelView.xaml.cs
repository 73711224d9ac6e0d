/*
 * Code-behind for the homing mode panel view, whose constructor only runs InitializeComponent to
 * build the markup-defined layout.
 */
namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Interaction logic for HomingModePanelView.xaml
    /// </summary>
    public partial class HomingModePanelView
    {
        #region Constructor

        public HomingModePanelView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
