/*
 * Stores a visible/hidden flag for each column name, and any column that was never set counts as
 * visible. Init copies another instance's flags over this one's, so a copy can be changed without
 * touching its source.
 */
using System.Collections.Generic;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class ColumnVisibilityInfo
    {
        private Dictionary<string, bool> VisibilityDictionary { get; } = new Dictionary<string, bool>();

        public void Init(ColumnVisibilityInfo columnVisibilityInfo)
        {
            if (columnVisibilityInfo != null)
            {
                foreach (var visibility in columnVisibilityInfo.VisibilityDictionary)
                {
                    VisibilityDictionary[visibility.Key] = visibility.Value;
                }
            }
        }

        public void SetVisibility(string columnName, bool visible)
        {
            VisibilityDictionary[columnName] = visible;
        }

        public bool IsVisible(string columnName)
        {
            // Defaults to true, so a name never passed to SetVisibility is reported as visible.
            bool result = true;

            if (VisibilityDictionary.ContainsKey(columnName))
            {
                result = VisibilityDictionary[columnName];
            }

            return result;
        }

    }
}
