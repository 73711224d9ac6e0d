using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.ProfileVelocityMode
{
    /// <summary>
    /// View the host shows for the ProfileVelocityModeViewModel it sets as DataContext.
    /// </summary>
    public partial class ProfileVelocityModeView : ToolView
    {
        public ProfileVelocityModeView()
        {
            InitializeComponent();
        }
    }
}
