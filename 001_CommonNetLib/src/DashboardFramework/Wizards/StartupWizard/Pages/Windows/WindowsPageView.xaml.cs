/*
 * WPF user control code-behind whose constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Windows
{
    /// <summary>
    /// Interaction logic for WindowsPageView.xaml
    /// </summary>
    public partial class WindowsPageView: UserControl
    {
        public WindowsPageView()
        {
            // The generated InitializeComponent builds the XAML-declared controls; skipping it
            // leaves the view empty.
            this.InitializeComponent();
        }
    }
}
