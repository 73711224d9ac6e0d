using System.ComponentModel;
using System.Linq;
using CommonNetLib.Controls.FilterCtrl.Filter;

namespace CommonNetLib.Controls.SearchCtrl.Filter
{
    /// <summary>
    /// Narrows the collection view of the search list through a ModelFilter on the items' Label
    /// and hands the search text to the items for highlighting.
    /// </summary>
    public class SearchFilter
    {
        private readonly ICollectionView _items;
        private readonly ModelFilter _modelFilter;

        public SearchFilter(ICollectionView items)
        {
            _items = items;
            _modelFilter = new ModelFilter(items);
        }

        /// <summary>
        /// An empty or null text shows all items.
        /// </summary>
        public void Refresh(string text)
        {
            foreach (var item in _items.SourceCollection.OfType<SearchViewItemModel>())
            {
                item.HighlightText = text;
            }

            _modelFilter.Refresh(text);
        }
    }
}
