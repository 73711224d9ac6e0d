/*
 * Adds items to an existing list in place, skipping any already present by List.Contains equality,
 * and returns that same list.
 */
using System.Collections.Generic;

namespace InstallerNetLib.Helpers
{
    public static class ListHelper
    {
        /// <summary>
        /// Duplicates within itemsToAdd are dropped too, because each one is checked after the
        /// earlier ones were added: {1,2} merged with {2,3,3} gives {1,2,3}.
        /// </summary>
        public static List<T> MergeLists<T>(List<T> accumulatedItems, List<T> itemsToAdd)
        {
            foreach (T item in itemsToAdd)
            {
                if (!accumulatedItems.Contains(item))
                {
                    accumulatedItems.Add(item);
                }
            }

            return accumulatedItems;
        }


        public static List<T> AddToAccumulatedList<T>(List<T> accumulatedItems, T itemToAdd)
        {
            if (!accumulatedItems.Contains(itemToAdd))
            {
                accumulatedItems.Add(itemToAdd);
            }

            return accumulatedItems;
        }
    }
}
