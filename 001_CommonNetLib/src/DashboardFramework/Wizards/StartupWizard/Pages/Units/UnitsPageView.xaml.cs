/*
 * WPF user control code-behind with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Units
{
    /// <summary>
    /// Interaction logic for UnitsPageView.xaml
    /// </summary>
    public partial class UnitsPageView: UserControl
    {
        public UnitsPageView()
        {
            // Creates the controls declared in the XAML; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
