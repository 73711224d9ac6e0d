/*
 * Orders parameter rows in a tree grid by running the base sorter first and breaking only its ties
 * by index, sub-index and bit offset. CompareAncestors skips ancestor ordering unless a row is in
 * tree view mode. CompareItems uses the tree-mode tie-break when both rows are in tree view mode
 * and the flat one otherwise. In tree mode, rows with different indexes are ordered only when
 * their ancestor lists have the same length; otherwise they stay tied.
 */
using System;
using System.Collections;
using CommonNetLib.Common;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.Controls.TreeGridCtrl.Classes;

namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    /// <summary>
    /// this class provides a sorter for the tree view
    /// </summary>
    public class ParameterRowSorter : TreeGridDataRowSorter
    {
        protected override int CompareAncestors(object x, object y)
        {
            var returnValue = 0;
            var xx = x as TreeGridRowModel;
            var yy = y as TreeGridRowModel;
            // Ancestor comparison runs when either row is in tree view mode; in a flat list, or
            // when neither argument is a TreeGridRowModel, the result stays 0 and only item
            // comparison decides.
            if ((xx != null && xx.TreeViewMode) || (yy != null && yy.TreeViewMode))
            {
                returnValue = base.CompareAncestors(x, y);
            }

            return returnValue;
        }

        protected override int CompareItems(object x, object y)
        {
            var returnValue = base.CompareItems(x, y);
            // The tie-break applies only when the base comparison finds the rows equal and both
            // are parameter entries; any other row type keeps the base result.
            if (returnValue == 0)
            {
                var xx = x as ParameterEntryRowModel;
                var yy = y as ParameterEntryRowModel;
                if (xx != null && yy != null)
                {
                    if (xx.TreeViewMode && yy.TreeViewMode)
                    {
                        returnValue = CompareIndexSubIndexInTreeViewMode(xx, yy);
                    }
                    else
                    {
                        returnValue = CompareIndexSubIndex(xx, yy);
                    }
                }
            }
            return returnValue;
        }

        private int CompareIndexSubIndex(ParameterEntryRowModel xx, ParameterEntryRowModel yy)
        {
            var returnValue = 0;
            // Rows with the same index and numeric sub-indexes are ordered by sub-index; the same
            // index with a non-numeric sub-index returns 0.
            if (xx.Index == yy.Index && xx.SubIndex.IsNumeric() &&
                                       yy.SubIndex.IsNumeric())
            {
                returnValue = CompareSubIndex(xx, yy);
            }
            else if (xx.Index != yy.Index)
            {
                returnValue = CompareIndex(xx, yy);
            }
            return returnValue;
        }

        private int CompareIndexSubIndexInTreeViewMode(ParameterEntryRowModel xx, ParameterEntryRowModel yy)
        {
            var returnValue = 0;

            if (xx.Index == yy.Index && xx.SubIndex.IsNumeric() &&
                                       yy.SubIndex.IsNumeric())
            {
                returnValue = CompareSubIndex(xx, yy);
            }
            else if (xx.Index != yy.Index)
            {
                var x1 = new ArrayList();
                var y1 = new ArrayList();
                // The ancestor lists are gathered only to compare their lengths, which acts as a
                // depth check between the two rows.
                xx.GetAncestors(ref x1);
                yy.GetAncestors(ref y1);
                // Lists of unequal length leave the result at 0, so rows at different tree levels
                // are not reordered by index.
                if (x1.Count == y1.Count)
                {
                    returnValue = CompareIndex(xx, yy);
                }
            }
            return returnValue;
        }

        private int CompareIndex(ParameterEntryRowModel xx, ParameterEntryRowModel yy)
        {
            int returnValue;

            // A plain three-way comparison, so Index 3 against 5 returns -1 and 5 against 3
            // returns 1.
            if (xx.Index < yy.Index)
            {
                returnValue = -1;
            }
            else if (xx.Index > yy.Index)
            {
                returnValue = 1;
            }
            else
            {
                returnValue = 0;
            }
            return returnValue;
        }

        private int CompareSubIndex(ParameterEntryRowModel xx, ParameterEntryRowModel yy)
        {
            int returnValue;

            // Sub-index decides first, and bit offset only breaks exact sub-index ties, so equal
            // sub-indexes with bit offsets 0 and 8 return -1.
            if (xx.SubIndex < yy.SubIndex)
            {
                returnValue = -1;
            }
            else if (xx.SubIndex > yy.SubIndex)
            {
                returnValue = 1;
            }else if (xx.BitOffset < yy.BitOffset)
            {
                returnValue = -1;
            }
            else if (xx.BitOffset > yy.BitOffset)
            {
                returnValue = 1;
            }
            else
            {
                returnValue = 0;
            }
            return returnValue;
        }
    }
}
