/*
 * WPF user control code-behind that only loads its XAML layout on construction.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews
{
    /// <summary>
    /// Interaction logic for TorqueConstantIdentView.xaml.
    /// </summary>
    public partial class TorqueConstantIdentView : UserControl
    {
        public TorqueConstantIdentView()
        {
            // Without this call the control renders empty.
            InitializeComponent();
        }
    }
}
