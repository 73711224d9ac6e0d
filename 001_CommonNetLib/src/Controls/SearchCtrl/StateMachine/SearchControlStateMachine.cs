using System;
using System.ComponentModel;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.Controls.SearchCtrl.Filter;
using CommonNetLib.Controls.SearchCtrl.SearchTextCtrl;
using CommonNetLib.Controls.SearchCtrl.SelectionListCtrl;

namespace CommonNetLib.Controls.SearchCtrl.StateMachine
{
    /// <summary>
    /// Idle: nothing selected, list closed. Searching: the list is open and narrowed to the text.
    /// Selecting: an entry of the open list is marked with Up/Down. Selected: an item is chosen,
    /// its KeyLabel stands in the text box and the list is closed.
    /// </summary>
    public class SearchControlStateMachine
    {
        public event EventHandler<GenericEventArgs<SearchViewItemModel>> SelectionChanged;

        public SearchControlState State { get; private set; } = SearchControlState.Idle;

        public ICollectionView CollectionViewItems { get; set; }

        public SearchFilter SearchFilter { get; set; }

        public SearchViewModel SearchViewModel { get; set; }

        public SearchTextViewModel SearchTextViewModel { get; set; }

        public SelectionListViewModel SelectionListViewModel { get; set; }

        public SearchViewItemModel SelectedItem { get; private set; }

        public void HandleEvents(SearchControlEvent controlEvent, SearchViewItemModel item = null)
        {
            switch (controlEvent)
            {
                case SearchControlEvent.SearchTextEntered:
                case SearchControlEvent.SearchTextClicked:
                case SearchControlEvent.ButtonSearchClicked:
                    Search();
                    break;
                case SearchControlEvent.SelectionDown:
                case SearchControlEvent.SelectionUp:
                case SearchControlEvent.SelectionLimitedToFirst:
                case SearchControlEvent.SelectionLimitedToLast:
                    Mark(controlEvent);
                    break;
                case SearchControlEvent.SelectionEntered:
                    Select(item ?? SelectionListViewModel.SelectedItem);
                    break;
                case SearchControlEvent.SelectionSet:
                    Select(item);
                    break;
                case SearchControlEvent.SelectionReset:
                    SetSelectedItem(null);
                    Close(string.Empty);
                    break;
                case SearchControlEvent.ButtonClearClicked:
                    SearchTextViewModel.ShowText(string.Empty);
                    Search();
                    break;
                case SearchControlEvent.KeyEscapePressed:
                case SearchControlEvent.TextViewLostFocus:
                    if (State == SearchControlState.Searching || State == SearchControlState.Selecting)
                    {
                        Close(SelectedItem?.KeyLabel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Narrows the list to the text and opens it; nothing is marked.
        /// </summary>
        private void Search()
        {
            SearchFilter.Refresh(SearchTextViewModel.SearchText);
            SelectionListViewModel.SelectedItem = null;
            SearchViewModel?.SetPopupState(true);
            State = SearchControlState.Searching;
        }

        /// <summary>
        /// Up/Down move the mark one entry and stop at the ends; the Limited events jump to an end.
        /// Down from no mark opens the list and marks the first entry.
        /// </summary>
        private void Mark(SearchControlEvent controlEvent)
        {
            if (State != SearchControlState.Searching && State != SearchControlState.Selecting)
            {
                Search();
            }

            var items = CollectionViewItems.OfType<SearchViewItemModel>().ToList();

            if (items.Count > 0)
            {
                var index = items.IndexOf(SelectionListViewModel.SelectedItem);

                switch (controlEvent)
                {
                    case SearchControlEvent.SelectionDown: index = index < 0 ? 0 : Math.Min(index + 1, items.Count - 1); break;
                    case SearchControlEvent.SelectionUp: index = Math.Max(index - 1, 0); break;
                    case SearchControlEvent.SelectionLimitedToFirst: index = 0; break;
                    default: index = items.Count - 1; break;
                }

                SelectionListViewModel.SelectedItem = items[index];
                State = SearchControlState.Selecting;
            }
        }

        private void Select(SearchViewItemModel item)
        {
            if (item != null)
            {
                SetSelectedItem(item);
                Close(item.KeyLabel);
            }
        }

        /// <summary>
        /// Closes the list, shows the whole list again for the next search and puts the text back.
        /// </summary>
        private void Close(string text)
        {
            SearchViewModel?.SetPopupState(false);
            SelectionListViewModel.SelectedItem = null;
            SearchTextViewModel.ShowText(text);
            SearchFilter.Refresh(null);
            State = SelectedItem == null ? SearchControlState.Idle : SearchControlState.Selected;
        }

        private void SetSelectedItem(SearchViewItemModel item)
        {
            if (item != SelectedItem)
            {
                SelectedItem = item;
                SelectionChanged?.Invoke(this, new GenericEventArgs<SearchViewItemModel>(item));
            }
        }
    }
}
