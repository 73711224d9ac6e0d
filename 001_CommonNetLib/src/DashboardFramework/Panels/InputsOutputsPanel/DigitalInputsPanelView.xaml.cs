/*
 * Code-behind for the digital inputs panel. It is identical in behaviour to the analog outputs
 * view and uses the same PanelTemplates handler for command selection changes.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Common;


namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    /// <summary>
    /// Interaction logic for DigitalInputsPanelView.xaml
    /// </summary>
    public partial class DigitalInputsPanelView : UserControl
    {
        public DigitalInputsPanelView()
        {
            // This builds the named elements declared in the XAML. It must run before any of them
            // is used.
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
