using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.HomingMode
{
    /// <summary>
    /// View the host shows for the HomingModeViewModel it sets as DataContext.
    /// </summary>
    public partial class HomingModeView : ToolView
    {
        public HomingModeView()
        {
            InitializeComponent();
        }
    }
}
