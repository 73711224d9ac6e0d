/*
 * Orders parameter proxies by where their UniqueId first appears in SortSequence: Compare
 * subtracts the two positions GetSortIndex finds, so ids listed earlier sort first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Comparer
{
    /// <summary>
    /// Comparer for parameter of type <see cref="ParameterEntryBaseProxy"/>.
    /// </summary>
    public class ParameterEntryBaseProxyComparer : IComparer<ParameterEntryBaseProxy>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the sort sequence.
        /// </summary>
        public IEnumerable<string> SortSequence { get; set; }

        #endregion

        #region Implementation of IComparer<Parameters>

        public int Compare(ParameterEntryBaseProxy x, ParameterEntryBaseProxy y)
        {
            var sortIndex1 = GetSortIndex(x);
            var sortIndex2 = GetSortIndex(y);

            return sortIndex1 - sortIndex2;
        }

        private int GetSortIndex(ParameterEntryBaseProxy x)
        {
            var result = 0;

            if (null != x)
            {
                // Counts entries before the first match, so duplicates use their first position
                // and an unlisted id counts the whole sequence, tying after all listed ones. A
                // null item gets 0, like the first entry. SortSequence must be set before any
                // non-null item is compared.
                result += SortSequence.TakeWhile(uniqueId => x.UniqueId != uniqueId).Count();
            }
            return result;
        }

        #endregion
        
    }
}
