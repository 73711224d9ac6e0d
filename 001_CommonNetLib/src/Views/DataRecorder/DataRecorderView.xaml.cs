using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.DataRecorder
{
    /// <summary>
    /// View the host shows for the DataRecorderViewModel it sets as DataContext.
    /// </summary>
    public partial class DataRecorderView : ToolView
    {
        public DataRecorderView()
        {
            InitializeComponent();
        }
    }
}
