using System.Collections;

namespace CommonNetLib.Common
{
    public static class ListHelper
    {
        /// <summary>
        /// Moves the item by offset places (-1 up, +1 down). Returns false, leaving the list as it
        /// is, when the item is not in the list or the new place lies outside it.
        /// </summary>
        public static bool Move(IList list, object item, int offset)
        {
            int index = list.IndexOf(item);
            int newIndex = index + offset;
            if (index < 0 || newIndex < 0 || newIndex >= list.Count)
            {
                return false;
            }

            list.RemoveAt(index);
            list.Insert(newIndex, item);
            return true;
        }
    }
}
