namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Controls {
    
    public partial class TriggerAttributeParameterComboView : System.Windows.Controls.UserControl {
        
        public TriggerAttributeParameterComboView() {
            InitializeComponent();
        }
    }
}
