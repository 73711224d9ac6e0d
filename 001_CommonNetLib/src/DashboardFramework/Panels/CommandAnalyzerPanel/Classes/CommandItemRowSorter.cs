using CommonNetLib.Controls.TreeGridCtrl.Classes;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Classes
{
    /// <summary>
    /// Sorts the command trace rows; rows of equal value keep the order of their trace index.
    /// </summary>
    public class CommandItemRowSorter : TreeGridDataRowSorter
    {
        protected override int CompareItems(object x, object y)
        {
            var result = base.CompareItems(x, y);
            if (result == 0 && x is CommandItemModel itemX && y is CommandItemModel itemY)
            {
                result = itemX.IndexValue.CompareTo(itemY.IndexValue);
            }
            return result;
        }
    }
}
