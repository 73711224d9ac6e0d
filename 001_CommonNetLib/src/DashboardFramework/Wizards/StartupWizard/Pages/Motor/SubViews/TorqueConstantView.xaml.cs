/*
 * Code-behind for a WPF user control whose construction just builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews
{
    /// <summary>
    /// Interaction logic for TorqueConstantView.xaml.
    /// </summary>
    public partial class TorqueConstantView : UserControl
    {
        public TorqueConstantView()
        {
            // Loads the markup; without it, elements named in the XAML stay null.
            InitializeComponent();
        }
    }
}
