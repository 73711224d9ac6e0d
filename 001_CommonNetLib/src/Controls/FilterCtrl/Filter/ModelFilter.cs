using System;
using System.ComponentModel;

//----------------------------------------------------------------------------
using CommonNetLib.MvvmFramework.Models;

//----------------------------------------------------------------------------
namespace CommonNetLib.Controls.FilterCtrl.Filter
{
    /// <summary>
    /// Wird verwendet um eine Liste von Werten zu filtern.
    /// </summary>
    public class ModelFilter
    {
        //------------------------------------------------------------------------
        private readonly ICollectionView _filterViewCollectionItems;
        //------------------------------------------------------------------------
        /// <param name="items">The Collectionview on which is filtered.</param>
        public ModelFilter(ICollectionView? items)
        {
            // With a null view nothing is attached and Refresh has no list to refresh.
            if (items != null)
            {
                _filterViewCollectionItems = items;
                // From here on the view asks this filter for every item whenever it refreshes, so
                // the words must be set before Refresh is called on it.
                _filterViewCollectionItems.Filter = DoFilterItem;
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The Collectionview on which is filtered.
        /// </summary>
        private ICollectionView? FilterViewCollectionItems => _filterViewCollectionItems;
        //------------------------------------------------------------------------
        /// <summary>
        /// Aufrufen wenn der Filter aktualisiert werden soll.
        /// </summary>
        public void Refresh(string? filterText)
        {
            // The words are replaced before the view refreshes, because the refresh reads them
            // through DoFilterItem.
            FilterTextItems = SplitFilterText(filterText);
            FilterViewCollectionItems?.Refresh();
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Die aus dem Filtertext extrahierten Wörter.
        /// </summary>
        private string[]? FilterTextItems { get; set; }
        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob das Item zum Filter passt.
        /// </summary>
        private bool DoFilterItem(object? item)
        {
            // Items that are not a ModelBase reach the filter as null and are hidden while words
            // are set.
            return DoFilterSearchViewItemModel(item as ModelBase);
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob das Item zum Filter passt.
        /// </summary>
        private bool DoFilterSearchViewItemModel(ModelBase? itemModel)
        {
            // Null or zero-length word lists show every item, so an empty filter text shows the
            // whole list.
            return FilterTextItems?.Length switch
            {
                > 0 => DoFilterProperties(itemModel),
                _ => true
            };
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob die Eigenschaften des Items zum Filter passen.
        /// </summary>
        private bool DoFilterProperties(ModelBase? itemModel)
        {
            var result = false;
            // A null model never matches once words are set.
            if (itemModel != null)
            {
                var propertiesText = GetPropertiesText(itemModel);
                result = DoFilterText(propertiesText);
            }
            //
            return result;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob der Text zum Filter passt.
        /// </summary>
        private bool DoFilterText(string? text)
        {
            var result = true;
            // An item with empty filter text is kept visible even when words are set.
            if (!string.IsNullOrEmpty(text))
            {
                // All words must be found; the first miss ends the check. Order of the words does
                // not matter.
                foreach (var filterTextItem in FilterTextItems!)
                {
                    if (!DoFilterTextItem(text, filterTextItem))
                    {
                        result = false;
                        break;
                    }
                }
            }
            //
            return result;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob der Texteintrag zum Filter passt.
        /// </summary>
        private static bool DoFilterTextItem(string text, string filterTextItem)
        {
            var result = false;
            // Case-insensitive substring match: "MOT" matches "Motor 1", but "Motor1" does not
            // match "Motor 1".
            var textUC = text.ToUpperInvariant();
            var filterTextItemUc = filterTextItem.ToUpperInvariant();
            if (textUC.Contains(filterTextItemUc))
            {
                result = true;
            }
            //
            return result;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Der Filtertext wird in Worte aufgeteilt.
        /// </summary>
        private static string[]? SplitFilterText(string? filterText)
        {
            string[]? result = null;
            //
            if (!string.IsNullOrEmpty(filterText))
            {
                // Splits on single spaces only, so "a  b" yields an empty word in the middle; an
                // empty word is contained in every text and therefore always matches.
                result = filterText.Split(' ');
            }
            //
            return result;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Die Properties aus dem Modell werden in einen einen Text umgewandelt.
        /// </summary>
        private static string GetPropertiesText(ModelBase? itemModel)
        {
            var result = string.Empty;
            if (itemModel != null)
            {
                // The words are searched in this one text, so anything a model should be found by
                // must appear in GetFilterText.
                result = itemModel.GetFilterText();
            }
            //
            return result;
        }
    }
}
