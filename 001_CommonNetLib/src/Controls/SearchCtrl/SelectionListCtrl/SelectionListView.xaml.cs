using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.SearchCtrl.StateMachine;

namespace CommonNetLib.Controls.SearchCtrl.SelectionListCtrl
{
    /// <summary>
    /// List of the search control. It never takes the focus, so the text box keeps it; a click
    /// on an entry selects it.
    /// </summary>
    public partial class SelectionListView : UserControl
    {
        public SelectionListView()
        {
            InitializeComponent();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionList.SelectedItem != null)
            {
                selectionList.ScrollIntoView(selectionList.SelectedItem);
            }
        }

        private void OnItemClicked(object sender, MouseButtonEventArgs e)
        {
            if ((e.OriginalSource as FrameworkElement)?.DataContext is SearchViewItemModel item)
            {
                (DataContext as SelectionListViewModel)?.StateMachine?.HandleEvents(SearchControlEvent.SelectionEntered, item);
            }
        }
    }
}
