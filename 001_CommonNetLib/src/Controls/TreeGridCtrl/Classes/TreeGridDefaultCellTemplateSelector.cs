/*
 * Chooses the display template for an ordinary tree grid cell. Strings and values accepted by
 * GenericUtils.IsNumeric get TextColumnDataTemplate, and anything else gets null.
 * TreeGridDataColumn uses this selector's TreeColumnDataTemplate directly for tree column cells.
 */
using CommonNetLib.Common;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGridDefaultCellTemplateSelector
    {
        #region Properties
        
        public DataTemplate TreeColumnDataTemplate { get; set; }
        public DataTemplate TextColumnDataTemplate { get; set; }

        #endregion Properties

        #region Methods

        public DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;

            if (item is string || GenericUtils.IsNumeric(item))
            {
                template = TextColumnDataTemplate;
            }

            return template;
        }

        #endregion Methods
    }
}
