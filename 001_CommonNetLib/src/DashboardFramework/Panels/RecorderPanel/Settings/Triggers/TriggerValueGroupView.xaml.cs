namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers {
    
    public partial class TriggerValueGroupView : System.Windows.Controls.UserControl {
        
        public TriggerValueGroupView() {
            InitializeComponent();
        }
    }
}
