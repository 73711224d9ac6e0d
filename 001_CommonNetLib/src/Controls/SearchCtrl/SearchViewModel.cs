/*
 * View model behind the search control. It owns the item list and lazily builds the objects that
 * work with it around a single SearchControlStateMachine. The list is wrapped in its default
 * ICollectionView, with a SearchFilter over that view and separate text and list sub view models.
 * The state machine holds references to all of these and to this view model, and its
 * SelectionChanged is raised again as this class's event. Public selection calls become state
 * machine events, and SetPopupState sets the two popup flags the view binds to.
 */
using CommonNetLib.Common;
using CommonNetLib.Controls.SearchCtrl.Filter;
using CommonNetLib.Controls.SearchCtrl.SearchTextCtrl;
using CommonNetLib.Controls.SearchCtrl.SelectionListCtrl;
using CommonNetLib.Controls.SearchCtrl.StateMachine;
using CommonNetLib.MvvmFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace CommonNetLib.Controls.SearchCtrl
{
    public class SearchViewModel : ViewModelBase
    {
        #region Fields

        private SearchControlStateMachine _stateMachine;
        private SearchFilter _searchFilter;
        private SearchTextViewModel _searchTextViewModel;
        private SelectionListViewModel _selectionListViewModel;
        private List<SearchViewItemModel> _listItems = new List<SearchViewItemModel>();
        private ICollectionView _itemCollectionView;
        private bool _popupIsOpen;
        private bool _popupIsTopmost;

        #endregion Fields

        #region Events
        public event EventHandler<GenericEventArgs<SearchViewItemModel>> SelectionChanged;

        #endregion Events

        #region Properties

        public SearchTextViewModel SearchTextViewModel => InitSearchTextViewModel();

        private SearchTextViewModel InitSearchTextViewModel()
        {
            if (_searchTextViewModel == null)
            {
                // WatermarkText is copied only when the text view model is first built, so
                // changing it afterwards does not reach that view model.
                _searchTextViewModel = new SearchTextViewModel
                {
                    WatermarkText = WatermarkText
                };
                _searchTextViewModel.StateMachine = StateMachine;
            }

            return _searchTextViewModel;
        }

        public SelectionListViewModel SelectionListViewModel => InitSelectionListViewModel();

        private SelectionListViewModel InitSelectionListViewModel()
        {
            if (_selectionListViewModel == null)
            {
                _selectionListViewModel = new SelectionListViewModel
                {
                    SearchViewItems = ListItems
                };
                _selectionListViewModel.StateMachine = StateMachine;
            }

            return _selectionListViewModel;
        }

        /// <summary>
        /// StateMachine is never null, so reading this property builds the whole object graph if it
        /// does not exist yet.
        /// </summary>
        public SearchViewItemModel SelectedSearchViewItem => StateMachine?.SelectedItem;

        public string WatermarkText { get; set; } = "Search";

        public bool ShowTooltip
        {
            get => this.SearchTextViewModel.ShowTooltip;
            // Reading or setting ShowTooltip also builds the sub view models and the state machine
            // on first use.
            set => this.SearchTextViewModel.ShowTooltip = value;
        }

        private SearchControlStateMachine StateMachine => InitStateMachine();

        private SearchControlStateMachine InitStateMachine()
        {
            if (_stateMachine == null)
            {
                // Kept before the text and list view models are made, since they take this one.
                _stateMachine = new SearchControlStateMachine
                {
                    CollectionViewItems = CollectionViewItems,
                    SearchFilter = SearchFilter,
                    SearchViewModel = this
                };
                // These getters read StateMachine again while they build their objects. Because
                // _stateMachine is already assigned, that nested read returns this same instance
                // instead of recursing and creating a second one.
                _stateMachine.SearchTextViewModel = SearchTextViewModel;
                _stateMachine.SelectionListViewModel = SelectionListViewModel;

                _stateMachine.SelectionChanged += OnSelectionChanged;
            }

            return _stateMachine;
        }

        private SearchFilter SearchFilter => InitSearchFilter();

        private SearchFilter InitSearchFilter()
        {
            if (_searchFilter == null)
            {
                _searchFilter = new SearchFilter(CollectionViewItems);
            }

            return _searchFilter;
        }

        private List<SearchViewItemModel> ListItems => _listItems;

        private ICollectionView CollectionViewItems => InitCollectionViewItems();

        private ICollectionView InitCollectionViewItems()
        {
            if (_itemCollectionView == null)
            {
                // GetDefaultView returns the shared default view for this list. Because List<T>
                // raises no collection-change notifications, additions or clears made through
                // AddItem or DeleteAllItems show in the view only after it is refreshed.
                _itemCollectionView = CollectionViewSource.GetDefaultView(ListItems);
            }

            return _itemCollectionView;
        }

        public bool PopupIsOpen
        {
            get => _popupIsOpen;
            set
            {
                if (value != _popupIsOpen)
                {
                    _popupIsOpen = value;
                    OnPropertyChanged("PopupIsOpen");
                }
            }
        }

        public bool PopupIsTopmost
        {
            get => _popupIsTopmost;
            set
            {
                if (value != _popupIsTopmost)
                {
                    _popupIsTopmost = value;

                    OnPropertyChanged("PopupIsTopmost");
                }
            }
        }



        #endregion Properties

        #region Methods
        
        private void OnSelectionChanged(object sender, GenericEventArgs<SearchViewItemModel> e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        public void AddItem(SearchViewItemModel item)
        {
            // _listItems is set at construction and never reassigned, so the null-conditional
            // never skips the call.
            _listItems?.Add(item);
        }

        public void DeleteAllItems()
        {
            _listItems?.Clear();
        }

        public void SetSelection(SearchViewItemModel item)
        {
            // The check uses reference equality, so selecting the item that is already selected
            // sends no SelectionSet event.
            if (StateMachine.SelectedItem != item)
            {
                StateMachine.HandleEvents(SearchControlEvent.SelectionSet, item);
            }
        }

        public void SetSelection(int itemIndex)
        {
            var item = FindItem(itemIndex);

            if (item != null)
            {
                SetSelection(item);
            }
        }

        public void ResetSelection()
        {
            // Unlike SetSelection, the reset event is sent every time, even when nothing is
            // selected.
            StateMachine.HandleEvents(SearchControlEvent.SelectionReset);
        }

        private SearchViewItemModel FindItem(int itemIndex)
        {
            SearchViewItemModel result = null;

            // An index at or beyond Count gives null, and SetSelection then does nothing. A
            // negative index passes this test, and the list indexer throws
            // ArgumentOutOfRangeException.
            if (ListItems.Count > itemIndex)
            {
                result = ListItems[itemIndex];
            }

            return result;
        }

        public void SetPopupState(bool isOpen)
        {
            // Both flags always receive the same value, and each raises PropertyChanged only when
            // its value actually changes.
            PopupIsTopmost = isOpen;
            PopupIsOpen = isOpen;
        }

        #endregion Methods
    }
}
