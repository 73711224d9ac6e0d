/*
 * WPF user control code-behind whose content is defined in its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

using CommonNetLib.DashboardFramework;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors
{
    public partial class SensorsPageView : UserControl
    {
        public SensorsPageView ()
        {
            // Loads the XAML content; named elements stay null until this runs.
            this.InitializeComponent ();
        }
    }
}
