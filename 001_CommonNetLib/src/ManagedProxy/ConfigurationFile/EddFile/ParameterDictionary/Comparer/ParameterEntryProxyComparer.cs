/*
 * Sorts parameter entry proxies in SortSequence order: each item's position is the number of
 * entries before its UniqueId, and Compare returns the difference of the two positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Comparer
{
    /// <summary>
    /// Comparer for parameter of type <see cref="ParameterEntryProxy"/>.
    /// </summary>
    public class ParameterEntryProxyComparer : IComparer<ParameterEntryProxy>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the sort sequence.
        /// </summary>
        public IEnumerable<string> SortSequence { get; set; }

        #endregion

        #region Implementation of IComparer<Parameters>

        public int Compare(ParameterEntryProxy x, ParameterEntryProxy y)
        {
            var sortIndex1 = GetSortIndex(x);
            var sortIndex2 = GetSortIndex(y);

            // With sequence A, B, C, comparing "B" against "Z" gives 1 - 3 = -2, because an
            // unlisted id counts all three entries and so sorts after every listed one.
            return sortIndex1 - sortIndex2;
        }

        private int GetSortIndex(ParameterEntryProxy x)
        {
            var result = 0;

            if (null != x)
            {
                result += SortSequence.TakeWhile(uniqueId => x.UniqueId != uniqueId).Count();
            }
            return result;
        }

        #endregion
        
    }
}
