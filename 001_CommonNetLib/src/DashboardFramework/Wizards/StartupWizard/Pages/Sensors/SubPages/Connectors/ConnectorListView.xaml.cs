using System.Windows;
using System.Windows.Controls;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.Connectors
{
    /// <summary>
    /// Interaction logic for ConnectorListView.xaml
    /// </summary>
    public partial class ConnectorListView : UserControl
    {
        /// <summary>
        /// Layout and child controls come only from the matching XAML; this class adds no behavior
        /// of its own.
        /// </summary>
        public ConnectorListView()
        {
            // Must run first in the constructor, because named XAML elements stay null until it
            // loads the markup.
            this.InitializeComponent();
        }
    }
}
