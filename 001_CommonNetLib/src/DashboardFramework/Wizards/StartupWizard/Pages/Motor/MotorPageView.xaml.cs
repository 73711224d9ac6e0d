/*
 * WPF code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor
{
    public partial class MotorPageView : UserControl
    {
        public MotorPageView()
        {
            // Builds the XAML-declared elements; without this call the control stays empty.
            InitializeComponent();
        }
    }
}
