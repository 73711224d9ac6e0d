/*
 * Code-behind for the analog inputs panel view: it builds its markup layout and hands command
 * selection changes to a shared handler.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    /// <summary>
    /// Interaction logic for AnalogInputsPanelView.xaml
    /// </summary>
    public partial class AnalogInputsPanelView
    {
        #region Constructor

        public AnalogInputsPanelView()
        {
            InitializeComponent();
        }

        #endregion Constructor

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sender and event arguments pass through unchanged.
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
