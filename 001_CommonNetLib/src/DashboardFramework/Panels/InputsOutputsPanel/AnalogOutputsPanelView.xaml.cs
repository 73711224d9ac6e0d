/*
 * Code-behind for the analog outputs panel. It builds the XAML-defined content and passes each
 * selection change it handles to the shared PanelTemplates routine.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Common;


namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    /// <summary>
    /// Interaction logic for AnalogOutputsPanelView.xaml
    /// </summary>
    public partial class AnalogOutputsPanelView : UserControl
    {
        public AnalogOutputsPanelView()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender and event args are passed on unchanged, so the shared routine sees the
            // same control and selection.
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
