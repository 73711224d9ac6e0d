using System;
using System.ComponentModel;
using System.Linq;

namespace CommonNetLib.Controls.SearchCtrl.Filter
{
    /// <summary>
    /// Narrows the collection view of the search list to the items whose Label holds every word
    /// of the search text, ignoring case, and hands the text to the items for highlighting.
    /// </summary>
    public class SearchFilter
    {
        private readonly ICollectionView _items;
        private string[] _words;

        public SearchFilter(ICollectionView items)
        {
            _items = items;
            _items.Filter = item => IsMatch(item as SearchViewItemModel);
        }

        /// <summary>
        /// An empty or null text shows all items.
        /// </summary>
        public void Refresh(string text)
        {
            _words = string.IsNullOrEmpty(text) ? null : text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in _items.SourceCollection.OfType<SearchViewItemModel>())
            {
                item.HighlightText = text;
            }

            _items.Refresh();
        }

        private bool IsMatch(SearchViewItemModel item)
        {
            return _words == null || item != null && _words.All(word => item.Label.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
