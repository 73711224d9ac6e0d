using System.Collections.Generic;
using CommonNetLib.Controls.SearchCtrl.StateMachine;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.Controls.SearchCtrl.SelectionListCtrl
{
    /// <summary>
    /// The list of the search control; SelectedItem is the entry marked with Up/Down, which
    /// becomes the search selection only on SelectionEntered.
    /// </summary>
    public class SelectionListViewModel : ViewModelBase
    {
        private SearchViewItemModel _selectedItem;

        public SearchControlStateMachine StateMachine { get; set; }

        public List<SearchViewItemModel> SearchViewItems { get; set; }

        public SearchViewItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }
    }
}
