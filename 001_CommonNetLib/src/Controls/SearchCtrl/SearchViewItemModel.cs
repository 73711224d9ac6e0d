/*
 * Base class for search list items whose display text is built by reflection from the subclass's
 * properties marked with SearchViewItemDataAttribute. KeyLabel is the value of the first marked
 * property. Label is all non-empty marked values joined with single spaces, and GetFilterText
 * returns Label, so filtering matches against it. Both values are computed on first read and
 * cached in fields. HighlightText is a plain property that raises change notification.
 */
using CommonNetLib.Common;
using CommonNetLib.Controls.SearchCtrl.Attributes;
using CommonNetLib.MvvmFramework.Models;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CommonNetLib.Controls.SearchCtrl
{
    public class SearchViewItemModel : ModelBase
    {
        #region Fields

        private string _highlightText;
        private string _keyLabel = string.Empty;
        private string _label = string.Empty;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// The cache is used only once it is non-empty, so an empty or null first value runs the
        /// reflection again on every read. A non-empty value is kept even if the underlying
        /// property changes later, and no notification is raised.
        /// </summary>
        public string KeyLabel
        {
            get
            {
                if (string.IsNullOrEmpty(_keyLabel))
                {
                    _keyLabel = GetFirstPropertyValue();
                }

                return _keyLabel;
            }
        }

        public string Label
        {
            get
            {
                // Example: marked values "Smith", "" and "John", in the order Type.GetProperties
                // returns them, give the Label "Smith John". As with KeyLabel, an empty result is
                // recomputed on every read.
                if (string.IsNullOrEmpty(_label))
                {
                    _label = FormatLabel();
                }
                
                return _label;
            }
        }

        public string HighlightText
        {
            get => _highlightText;
            set
            {
                if (_highlightText != value)
                {
                    _highlightText = value;
                    OnPropertyChanged("HighlightText");
                }
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// The search list is filtered on the Label.
        /// </summary>
        public override string GetFilterText()
        {
            return Label;
        }

        private string FormatLabel()
        {
            var result = string.Empty;
            List<string> propertyNames = GetPropertyNames();

            foreach (var propertyName in propertyNames)
            {
                var propertyValue = GetPropertyValue(propertyName);

                if (!string.IsNullOrEmpty(propertyValue))
                {
                    // Each value is followed by a space, and the trailing one is removed by Trim
                    // below. Trim also strips leading or trailing whitespace from the first and
                    // last values themselves.
                    result += propertyValue + " ";
                }
            }

            result = result.Trim();

            return result;
        }

        private string GetFirstPropertyValue()
        {
            var itemString = string.Empty;
            // If no property is marked, the name is empty and no property is found, so KeyLabel
            // stays empty.
            PropertyInfo pi = GetType().GetProperty(GetFirstPropertyName());

            if (pi != null)
            {
                // A null property value becomes the empty string rather than causing an exception.
                itemString = pi.GetValue(this, null)?.ToString() ?? string.Empty;
            }

            return itemString;
        }

        private string GetPropertyValue(string propertyName)
        {
            var itemString = string.Empty;
            PropertyInfo pi = GetType().GetProperty(propertyName);

            if (pi != null)
            {
                itemString = pi.GetValue(this, null)?.ToString() ?? string.Empty;
            }

            return itemString;
        }

        private string GetFirstPropertyName()
        {
            var itemString = string.Empty;
            List<PropertyInfo> propertyInfos = GetItemDataProperties();

            // GetItemDataProperties never returns null, so in practice this tests only whether the
            // list is non-empty.
            if (propertyInfos?.Count > 0)
            {
                itemString = propertyInfos[0].Name;
            }

            return itemString;
        }

        private List<string> GetPropertyNames()
        {
            List<string> result = new List<string>();
            List<PropertyInfo> propertyInfos = GetItemDataProperties();

            if (propertyInfos != null)
            {
                foreach (var pi in propertyInfos)
                {
                    result.Add(pi.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Type.GetProperties() returns public properties, both instance and static.
        /// Attribute.IsDefined also finds the attribute when it is inherited on an overridden
        /// property.
        /// </summary>
        private List<PropertyInfo> GetItemDataProperties()
        {
            List<PropertyInfo> result = new List<PropertyInfo>();
            var properties = GetType().GetProperties();
            
            foreach (PropertyInfo pi in properties)
            {
                if (Attribute.IsDefined(pi, typeof(SearchViewItemDataAttribute)))
                {
                    result.Add(pi);
                }
            }

            return result;
        }

        #endregion Methods
    }
}
