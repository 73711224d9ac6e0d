/*
 * Drives the search control's state machine and the model filter over a list-backed
 * ICollectionView, so the filtering can be checked just by enumerating the view. Machine builds a
 * state machine over one view and links the text view model back to it; setting SearchText then
 * filters the view, and HandleEvents moves the machine through Idle, Searching, Selecting and
 * Selected. Item gives the search two properties marked SearchViewItemData, and Model hands its
 * Text to ModelFilter through GetFilterText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CommonNetLib.Controls.FilterCtrl.Filter;
using CommonNetLib.Controls.SearchCtrl;
using CommonNetLib.Controls.SearchCtrl.Attributes;
using CommonNetLib.Controls.SearchCtrl.Filter;
using CommonNetLib.Controls.SearchCtrl.SearchTextCtrl;
using CommonNetLib.Controls.SearchCtrl.SelectionListCtrl;
using CommonNetLib.Controls.SearchCtrl.StateMachine;
using CommonNetLib.MvvmFramework.Models;
using Xunit;

namespace CommonNetLib.Tests.Controls
{
    public class SearchAndFilterTests
    {
        /// <summary>
        /// Both marked properties are searched: in the first test "3002" matches through Index and
        /// "mot" through Name.
        /// </summary>
        private class Item : SearchViewItemModel
        {
            public Item(string name, string index) { Name = name; Index = index; }
            [SearchViewItemData] public string Name { get; }
            [SearchViewItemData] public string Index { get; }
        }

        private class Model : ModelBase
        {
            /// <summary>
            /// Returned as-is by GetFilterText, so a null or empty Text reaches the filter
            /// unchanged.
            /// </summary>
            public string Text;
            public override string GetFilterText() => Text;
        }

        // The collection view WPF would make over a list (PresentationFramework is not in Mono): filters on enumeration.
        private class ListView : ICollectionView
        {
            private readonly IList _items;
            public ListView(IList items) { _items = items; }
            public Predicate<object> Filter { get; set; }
            public IEnumerable SourceCollection => _items;
            public void Refresh() { }
            /// <summary>
            /// The Filter is applied anew on each enumeration, which lets Refresh do nothing: any
            /// enumeration after the filter changes already shows the new result.
            /// </summary>
            public IEnumerator GetEnumerator() => _items.Cast<object>().Where(i => Filter == null || Filter(i)).GetEnumerator();
            public bool CanFilter => true;
            public bool CanGroup => false;
            public bool CanSort => false;
            public CultureInfo Culture { get; set; }
            /// <summary>
            /// The currency members throw, so a test fails with NotSupportedException if the code
            /// under test ever calls them.
            /// </summary>
            public object CurrentItem => throw new NotSupportedException();
            public int CurrentPosition => throw new NotSupportedException();
            public ObservableCollection<GroupDescription> GroupDescriptions => null;
            public ReadOnlyObservableCollection<object> Groups => null;
            public bool IsCurrentAfterLast => throw new NotSupportedException();
            public bool IsCurrentBeforeFirst => throw new NotSupportedException();
            /// <summary>
            /// Counts only items that pass the current Filter.
            /// </summary>
            public bool IsEmpty => !GetEnumerator().MoveNext();
            public SortDescriptionCollection SortDescriptions => null;
            public bool Contains(object item) => throw new NotSupportedException();
            public IDisposable DeferRefresh() => throw new NotSupportedException();
            public bool MoveCurrentTo(object item) => throw new NotSupportedException();
            public bool MoveCurrentToFirst() => throw new NotSupportedException();
            public bool MoveCurrentToLast() => throw new NotSupportedException();
            public bool MoveCurrentToNext() => throw new NotSupportedException();
            public bool MoveCurrentToPosition(int position) => throw new NotSupportedException();
            public bool MoveCurrentToPrevious() => throw new NotSupportedException();
            public event EventHandler CurrentChanged { add { } remove { } }
            public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }
            public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }
        }

        /// <summary>
        /// SearchFilter is built over the same view the machine holds, so both act on one list;
        /// text.StateMachine is set after the machine exists, so typing into the text view model
        /// reaches it.
        /// </summary>
        private static SearchControlStateMachine Machine(ListView view, SearchTextViewModel text)
        {
            var machine = new SearchControlStateMachine { CollectionViewItems = view, SearchFilter = new SearchFilter(view),
                SearchTextViewModel = text, SelectionListViewModel = new SelectionListViewModel() };
            text.StateMachine = machine;
            return machine;
        }

        [Fact]
        public void TypingNarrowsTheListAndEnterSelectsTheMarkedItem()
        {
            var items = new List<Item> { new Item("Motor current", "0x3001"), new Item("Motor speed", "0x3002"), new Item("Gear ratio", "0x3003") };
            var view = new ListView(items);
            var text = new SearchTextViewModel();
            var machine = Machine(view, text);
            SearchViewItemModel selected = null;
            machine.SelectionChanged += (s, e) => selected = e.Parameter;

            // Every word must match some searchable data of an item: "3002" hits only Index 0x3002
            // and "mot" hits "Motor speed", leaving items[1] alone.
            text.SearchText = "3002 mot";
            Assert.Equal(new[] { items[1] }, view.Cast<Item>());
            // HighlightText is expected to be set even on items[0], which the filter hides.
            Assert.Equal("3002 mot", items[0].HighlightText);

            // "MOTOR" matches both motor items whatever the case, and the machine is in Searching.
            text.SearchText = "MOTOR";
            Assert.Equal(SearchControlState.Searching, machine.State);
            // After three SelectionDown events the state is Selecting, and Enter then picks
            // items[1], "Motor speed".
            machine.HandleEvents(SearchControlEvent.SelectionDown);
            machine.HandleEvents(SearchControlEvent.SelectionDown);
            machine.HandleEvents(SearchControlEvent.SelectionDown);
            Assert.Equal(SearchControlState.Selecting, machine.State);
            machine.HandleEvents(SearchControlEvent.SelectionEntered);

            Assert.Same(items[1], selected);
            // Once an item is selected, the search text becomes its Name and the filter is lifted,
            // so all 3 items show again.
            Assert.Equal("Motor speed", text.SearchText);
            Assert.Equal(SearchControlState.Selected, machine.State);
            Assert.Equal(3, view.Cast<Item>().Count());
        }

        [Fact]
        public void EscapePutsBackTheSelectionAndResetClearsIt()
        {
            var items = new List<Item> { new Item("Motor current", "0x3001"), new Item("Gear ratio", "0x3003") };
            var view = new ListView(items);
            var text = new SearchTextViewModel();
            var machine = Machine(view, text);
            // SelectionSet passes the item to select as the second argument.
            machine.HandleEvents(SearchControlEvent.SelectionSet, items[1]);

            text.SearchText = "motor";
            // Escape after typing puts back the text of the selection made before, "Gear ratio",
            // and keeps that item selected.
            machine.HandleEvents(SearchControlEvent.KeyEscapePressed);
            Assert.Equal("Gear ratio", text.SearchText);
            Assert.Same(items[1], machine.SelectedItem);

            // SelectionReset clears the selection and the text and returns the machine to Idle.
            machine.HandleEvents(SearchControlEvent.SelectionReset);
            Assert.Null(machine.SelectedItem);
            Assert.Equal(string.Empty, text.SearchText);
            Assert.Equal(SearchControlState.Idle, machine.State);
        }

        [Fact]
        public void ModelFilterKeepsModelsHoldingEveryWordInAnyOrder()
        {
            var models = new[] { "Motor current", "Current of the motor", "Motor speed", "" }.Select(t => new Model { Text = t }).ToList();
            var view = new ListView(models);
            var filter = new ModelFilter(view);

            // Each word must occur in a model's text in any order and any case; "Motor speed"
            // lacks "current" and is dropped, while the model with empty text is expected to stay.
            filter.Refresh("current MOTOR");
            Assert.Equal(new[] { models[0], models[1], models[3] }, view.Cast<Model>());

            // An empty filter text lets all 4 models through.
            filter.Refresh(string.Empty);
            Assert.Equal(4, view.Cast<Model>().Count());
        }
    }
}
