/*
 * Code-behind for a parameter list view. It forwards its data grid's cell selection, cell focus,
 * key preview and load events to one DataGridFocusHelper, which does all the focus handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Controls
{
    /// <summary>
    /// Interaction logic for ParameterListView.xaml
    /// </summary>
    public partial class ParameterListView : UserControl
    {
        private readonly DataGridFocusHelper _dataGridFocusHelper;
        
        public ParameterListView()
        {
            // The helper is created before InitializeComponent so that it exists before any event
            // wired during initialization can fire.
            this._dataGridFocusHelper = new DataGridFocusHelper();
            InitializeComponent();
        }
               
        private void DataGridCell_Selected(object sender, RoutedEventArgs e)
        {
            this._dataGridFocusHelper.DataGridCellSelected(sender, e);
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            this._dataGridFocusHelper.DataGridCellGotFocus(sender, e);
        }
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this._dataGridFocusHelper.DataGridPreviewKeyDown(sender, e);
        }
        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            this._dataGridFocusHelper.DataGridLoaded(sender);
        }
    }
}
