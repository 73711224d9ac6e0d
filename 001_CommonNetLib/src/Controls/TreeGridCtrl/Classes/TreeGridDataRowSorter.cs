/*
 * IComparer for tree grid rows that keeps each branch of the tree together while ordering by one
 * property. Compare first finds where the two rows' ancestor lists stop matching and compares the
 * nodes at that point; only when that gives 0 are the rows themselves compared. Values are read by
 * reflection from PropertyName, descending into a ViewModelBase value to use its first simple
 * property. They are then compared either as numbers or as case-insensitive strings. Sort
 * direction is stored per property name, so each property keeps its own direction, and an empty
 * PropertyName is filled from the first row compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using CommonNetLib.Common;
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGridDataRowSorter : IComparer
    {
        #region Fields

        /// <summary>
        /// Holds one direction per property name. A name that is missing gets Ascending the first
        /// time SortDirection is read for it.
        /// </summary>
        private readonly Dictionary<string, ListSortDirection?> _sortDirectionDictionary =
            new Dictionary<string, ListSortDirection?>();
        
        private string _propertyName = string.Empty;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Reading this property can write to the dictionary: a missing key is stored as Ascending
        /// and then returned. A null PropertyName makes the indexer throw ArgumentNullException,
        /// which this catch does not handle.
        /// </summary>
        public ListSortDirection? SortDirection
        {
            get
            {
                try
                {
                    return _sortDirectionDictionary[_propertyName];
                }
                catch (KeyNotFoundException)
                {
                    SortDirection = ListSortDirection.Ascending;
                    return _sortDirectionDictionary[_propertyName];
                }
            }
            set => _sortDirectionDictionary[_propertyName] = value;
        }

        public string PropertyName
        {
            get => _propertyName;
            set => _propertyName = value;
        }

        #endregion Properties

        #region Methods

        public int Compare(object x, object y)
        {
            // Only x is used to choose a default property; if x is null and PropertyName is empty,
            // the name stays empty.
            InitPropertyName(x);

            // Example: ancestor lists [R, A, X] and [R, B, Y] match at index 0, so A is compared
            // with B. Lists [R, A] and [R, A, C] compare null with C, giving -1, so a parent sorts
            // before its child whatever the direction. If either row's list cannot be built, the
            // result here is 0.
            int result = CompareAncestors(x, y);

            if (result == 0)
            {
                // no difference in ancestors
                result = CompareItems(x, y);
            }

            return result;
        }

        protected virtual int CompareAncestors(object x, object y)
        {
            int result = 0;
            object ancestor = null;
            object ancestorXChild = null;
            object ancestorYChild = null;

            if (GetCommonAncestors(x, y, ref ancestor, ref ancestorXChild, ref ancestorYChild))
            {
                result = CompareItems(ancestorXChild, ancestorYChild);
            }

            return result;
        }

        protected virtual int CompareItems(object x, object y)
        {
            int result;

            // Nulls are ordered before non-nulls, and this is not reversed for Descending.
            if (x == null && y == null)
            {
                result = 0;
            }
            else if (x == null)
            {
                result = -1;
            }
            else if (y == null)
            {
                result = 1;
            }
            else
            {
                // Only x's property decides whether the comparison is numeric. A value that fails
                // to parse counts as 0, so "10" sorts after "9" here, while as strings it would
                // sort first.
                if (IsNumeric(x, PropertyName))
                {
                    double value1, value2;

                    double.TryParse(GetPropertyValue(x, PropertyName), out value1);
                    double.TryParse(GetPropertyValue(y, PropertyName), out value2);
                    
                    if (value1 < value2)
                    {
                        result = -1;
                    }
                    else if (value1 > value2)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    if (SortDirection == ListSortDirection.Descending)
                    {
                        result = result * -1;
                    }
                }
                else
                {
                    string item1 = GetPropertyValue(x, PropertyName);
                    string item2 = GetPropertyValue(y, PropertyName);

                    // The string result is reduced to -1, 0 or 1 before the Descending flip.
                    result = string.Compare(item1, item2, StringComparison.OrdinalIgnoreCase);

                    if (result > 0)
                    {
                        result = 1;
                    }

                    if (result < 0)
                    {
                        result = -1;
                    }

                    if (SortDirection == ListSortDirection.Descending)
                    {
                        result = result * -1;
                    }
                }
            }

            return result;
        }

        private bool GetCommonAncestors(object x, object y, ref object ancestor, ref object ancestorXChild,
            ref object ancestorYChild)
        {
            bool isSuccessful = false;
            ArrayList listOfXAncestors = new ArrayList();
            ArrayList listOfYAncestors = new ArrayList();

            if (GetAncestorList(x, ref listOfXAncestors))
            {
                if (GetAncestorList(y, ref listOfYAncestors))
                {
                    int lowestMaxValue = listOfXAncestors.Count;

                    if (listOfYAncestors.Count < lowestMaxValue)
                    {
                        lowestMaxValue = listOfYAncestors.Count;
                    }

                    int desiredAncestorArrayIndex = 0;
                    ancestor = null;
                    ancestorXChild = null;
                    ancestorYChild = null;
                    
                    for (int index = 0; index < lowestMaxValue; index++)
                    {
                        // The != operator on object compares references, so the lists match only
                        // where they hold the same instances.
                        if (listOfXAncestors[index] != listOfYAncestors[index])
                        {
                            break;
                        }
                        else
                        {
                            desiredAncestorArrayIndex = index;
                            ancestor = listOfXAncestors[desiredAncestorArrayIndex];
                        }
                    }

                    // Nothing matched, even at index 0, so the first entries of the two lists are
                    // compared instead.
                    if (ancestor == null)
                    {
                        // no common ancestors at all, in other words no common tree
                        if (listOfXAncestors.Count > 0)
                        {
                            ancestorXChild = listOfXAncestors[0];
                        }

                        if (listOfYAncestors.Count > 0)
                        {
                            ancestorYChild = listOfYAncestors[0];
                        }

                        isSuccessful = true;
                    }
                    else
                    {
                        // common ancestors, but both x and y may be ancestors of the other
                        int desiredDescendantArrayIndex = desiredAncestorArrayIndex + 1;
                        if (listOfXAncestors.Count > desiredDescendantArrayIndex)
                        {
                            ancestorXChild = listOfXAncestors[desiredDescendantArrayIndex];
                        }

                        if (listOfYAncestors.Count > desiredDescendantArrayIndex)
                        {
                            ancestorYChild = listOfYAncestors[desiredDescendantArrayIndex];
                        }

                        isSuccessful = true;
                    }
                }
            }

            return isSuccessful;
        }
        
        /// <summary>
        /// Succeeds only for a TreeGridRowModel whose GetAncestors returns true, and then appends
        /// the row itself as the last entry. Any other object makes GetCommonAncestors fail.
        /// </summary>
        private bool GetAncestorList(object x, ref ArrayList ancestorList)
        {
            bool isSuccessful = false;

            if (ancestorList != null)
            {
                if (x is TreeGridRowModel rowModel)
                {
                    if (rowModel.GetAncestors(ref ancestorList))
                    {
                        ancestorList.Add(rowModel);
                        isSuccessful = true;
                    }
                }
            }

            return isSuccessful;
        }

        private string GetPropertyValue(object item, string propertyName)
        {
            string itemString = string.Empty;
                 
            if (item != null)
            {
                // The property name is matched case-sensitively here, unlike the column's Name
                // lookup. A missing property gives the empty string.
                var pi = item.GetType().GetProperty(propertyName);
                
                if (pi != null)
                {
                    // it will be an viewmodel, ask it for its properties, GetProperties,
                    // and then what do you want (string value) from this viewmodel?...easy, the first one.
                    ViewModelBase viewModelBase = pi.GetValue(item, null) as ViewModelBase;

                    if (viewModelBase != null)
                    {
                        string viewModelBasePropertyName = GetFirstPropertyName(viewModelBase);
                        itemString = GetPropertyValue(viewModelBase, viewModelBasePropertyName);
                    }
                    // it is a property of a viewmodel, ask it for its value...easy
                    else if (pi.PropertyType.IsValueType || pi.PropertyType == typeof(string))
                    {
                        var value = pi.GetValue(item, null);
                        if (value != null)
                        {
                            itemString = value.ToString();
                        }
                    }
                }
            }

            return itemString;
        }

        /// <summary>
        /// Returns the first property, in Type.GetProperties order, that either holds a
        /// ViewModelBase or has a value or string type; when none qualifies it returns the empty
        /// string. It reads every property it checks.
        /// </summary>
        private string GetFirstPropertyName(object item)
        {
            string itemString = string.Empty;
            
            if (item != null)
            {
                PropertyInfo[] properties = item.GetType().GetProperties();

                foreach (PropertyInfo pi in properties)
                {
                    if (pi.GetValue(item, null) is ViewModelBase)
                    {
                        itemString = pi.Name;
                        break;
                    }
                    
                    // it is a property of a viewmodel, ask it for its value...easy
                    if (pi.PropertyType.IsValueType || pi.PropertyType == typeof(string))
                    {
                        itemString = pi.Name;
                        break;
                    }
                }
            }

            return itemString;
        }

        protected virtual void InitPropertyName(object x)
        {
            if (x != null)
            {
                // The name is filled only while it is empty, and that name's direction is then set
                // to Ascending. After that it stays fixed until a caller changes PropertyName.
                if (string.IsNullOrEmpty(PropertyName))
                {
                    PropertyName = GetFirstPropertyName(x);
                    SortDirection = ListSortDirection.Ascending;
                }
            }
        }

        /// <summary>
        /// Follows the same path as GetPropertyValue but tests the property's declared type with
        /// GenericUtils.IsNumericType instead of its value.
        /// </summary>
        public bool IsNumeric(object item, string propertyName)
        {
            bool isNumeric = false;

            if (item != null)
            {
                var pi = item.GetType().GetProperty(propertyName);

                if (pi != null)
                {
                    // it will be a viewmodel, ask it for its properties, GetProperties,
                    // and then what do you want from this viewmodel?...easy, the first one.
                    ViewModelBase viewModelBase = pi.GetValue(item, null) as ViewModelBase;

                    if (viewModelBase != null)
                    {
                        string viewModelBasePropertyName = GetFirstPropertyName(viewModelBase);
                        isNumeric = IsNumeric(viewModelBase, viewModelBasePropertyName);
                    }
                    // it is a property of a viewmodel, ask it for its value...easy
                    else if (pi.PropertyType.IsValueType || pi.PropertyType == typeof(string))
                    {
                        isNumeric = GenericUtils.IsNumericType(pi.PropertyType);
                    }
                }
            }

            return isNumeric;
        }

        internal void ToggleSortDirection()
        {
            // This changes only the current PropertyName's entry; a stored null becomes Ascending.
            SortDirection = SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        }

        #endregion Methods
    }
}
