using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.DeviceControl
{
    /// <summary>
    /// View the host shows for the DeviceControlViewModel it sets as DataContext.
    /// </summary>
    public partial class DeviceControlView : ToolView
    {
        public DeviceControlView()
        {
            InitializeComponent();
        }
    }
}
