/*
 * Chooses the editing template for a tree grid cell from the cell's property value. Strings and
 * values that GenericUtils.IsNumeric accepts get TextColumnDataTemplate, and anything else gets
 * null. SelectTemplate ignores the container and TreeColumnDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Common;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGridDefaultCellEditingTemplateSelector
    {
        #region Properties

        public DataTemplate TreeColumnDataTemplate { get; set; }
        public DataTemplate TextColumnDataTemplate { get; set; }

        #endregion Properties

        #region Methods

        public DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;

            if ((item is string) || GenericUtils.IsNumeric(item))
            {
                template = TextColumnDataTemplate;
            }

            return template;
        }

        #endregion Methods
    }
}
