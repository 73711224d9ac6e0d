namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Controls {
    
    public partial class TriggerComboView : System.Windows.Controls.UserControl {
        
        public TriggerComboView() {
            InitializeComponent();
        }
    }
}
