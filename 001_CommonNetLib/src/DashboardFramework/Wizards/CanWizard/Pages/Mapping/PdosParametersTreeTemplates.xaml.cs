using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    /// <summary>
    /// Cell templates of the PDO trees, merged by the receive and transmit PDO tree views; the combo
    /// cells hand the selection on to the parameter's command, which writes the choice.
    /// </summary>
    public partial class PdosParametersTreeTemplates
    {
        public PdosParametersTreeTemplates()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
