using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.ProfilePositionMode
{
    /// <summary>
    /// View the host shows for the ProfilePositionModeViewModel it sets as DataContext.
    /// </summary>
    public partial class ProfilePositionModeView : ToolView
    {
        public ProfilePositionModeView()
        {
            InitializeComponent();
        }
    }
}
