using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.Connectors
{
    /// <summary>
    /// Interaction logic for ConnectorListView.xaml
    /// </summary>
    public partial class ConnectorListView : UserControl
    {
        /// <summary>
        /// Layout and child controls come from the matching XAML; the selection commands of the
        /// view models take the event args, which OnCommandSelectionChanged hands on.
        /// </summary>
        public ConnectorListView()
        {
            // Must run first in the constructor, because named XAML elements stay null until it
            // loads the markup.
            this.InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events of the combo boxes bubble up to the list; each selector hands on only its own.
            if (e.Source == sender)
            {
                PanelTemplates.ExecuteTagCommand(sender, e);
            }
        }
    }
}
