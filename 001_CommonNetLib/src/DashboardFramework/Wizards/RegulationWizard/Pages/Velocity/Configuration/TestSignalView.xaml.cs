using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public partial class TestSignalView : UserControl
    {
        /// <summary>
        /// Partial class: the XAML build merges its generated half into this one.
        /// </summary>
        public TestSignalView()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }

        /// <summary>
        /// The signal type command takes the selection event args; the command sits in the Tag.
        /// </summary>
        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
