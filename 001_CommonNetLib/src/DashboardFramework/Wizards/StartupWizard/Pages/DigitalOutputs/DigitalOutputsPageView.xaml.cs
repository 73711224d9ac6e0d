/*
 * Code-behind of the digital outputs page view: it loads its markup and forwards selection changes
 * from its controls to PanelTemplates.ExecuteTagCommand.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs
{
    public partial class DigitalOutputsPageView : UserControl
    {
        public DigitalOutputsPageView()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
