/*
 * Code-behind for a WPF user control: it builds the XAML-defined view and hands every command
 * selection change to a shared panel helper.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs
{
    public partial class AnalogInputsPageView : UserControl
    {
        public AnalogInputsPageView()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the raising control and event data through unchanged, so the shared helper
            // handles it.
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
