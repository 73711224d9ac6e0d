/*
 * Code-behind for a WPF user control whose constructor loads its XAML layout and whose
 * selection-change handler defers all command handling to shared panel code.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs
{
    public partial class AnalogOutputsPageView : UserControl
    {
        public AnalogOutputsPageView()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards sender and event arguments untouched, so the helper decides what the
            // selection triggers.
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
