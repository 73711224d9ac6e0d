/*
 * DataGrid column for the tree grid that builds every cell as a ContentControl whose template is
 * chosen cell by cell. An ordinary cell binds to its row item through the column's Binding path,
 * using TextColumnConverter with DisplayFormat as the converter parameter. Its template comes from
 * the custom selector first and the default selector second, with separate selector pairs for
 * display and editing. A tree column cell instead shows the whole TreeGridRowModel through the
 * default selector's TreeColumnDataTemplate, and the ordinary element is also built and stored on
 * the row model as TreeColumnItem. Template choice depends on the value of the row property named
 * by the column's Name.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGridDataColumn : DataGridBoundColumn
    {
        #region Fields

        private TreeGridDefaultCellTemplateSelector _defaultCellTemplateSelector;
        private DataTemplateSelector _cellTemplateSelector;
        private TreeGridDefaultCellEditingTemplateSelector _defaultCellEditingTemplateSelector;
        private DataTemplateSelector _cellEditingTemplateSelector;

        #endregion Fields


        #region Properties

        public TreeGridDefaultCellTemplateSelector DefaultCellTemplateSelector
        {
            get => _defaultCellTemplateSelector;
            set => _defaultCellTemplateSelector = value;
        }

        public DataTemplateSelector CellTemplateSelector
        {
            get => _cellTemplateSelector;
            set => _cellTemplateSelector = value;
        }

        public TreeGridDefaultCellEditingTemplateSelector DefaultCellEditingTemplateSelector
        {
            get => _defaultCellEditingTemplateSelector;
            set => _defaultCellEditingTemplateSelector = value;
        }

        public DataTemplateSelector CellEditingTemplateSelector
        {
            get => _cellEditingTemplateSelector;
            set => _cellEditingTemplateSelector = value;
        }

        public DataGridLength OriginalWidth { get; set; }
        public bool IsTreeColumn { get; set; }
        /// <summary>
        /// Name selects the row-model property whose value is passed to the template selectors. It
        /// is matched case-insensitively and is separate from the Binding path used to fill the
        /// cell.
        /// </summary>
        public string Name { get; set; }
        public string DisplayFormat { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }


        #endregion Properties


        #region Methods

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement frameworkElement;

            if (IsTreeColumn)
            {
                frameworkElement = GenerateTreeColumnElement(cell, dataItem);
            }
            else
            {
                frameworkElement = GenerateColumnElement(cell, dataItem);
            }

            return frameworkElement;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Editing always builds an ordinary element, even in the tree column, and uses the
            // editing selectors.
            return GenerateColumnElement(cell, dataItem, true);
        }

        private FrameworkElement GenerateColumnElement(DataGridCell cell, object dataItem, bool editing = false)
        {
            // Only a plain Binding is handled; any other BindingBase, or none at all, makes this
            // method return null.
            Binding currentBinding = base.Binding as Binding;

            if (currentBinding != null)
            {
                // A new binding is built from the path alone, with Source set directly to the row
                // item. Other settings on the column's binding, such as Mode, converter or
                // StringFormat, are not carried over.
                Binding asyncBinding = new Binding(currentBinding.Path.Path)
                    { Source = dataItem, Converter = new TextColumnConverter(), ConverterParameter = DisplayFormat };

                // The template is chosen once, when the element is generated, from the property
                // value at that moment; later changes to the value do not switch the template.
                ContentControl ctl = new ContentControl
                    { ContentTemplate = SelectTemplate(cell, dataItem, editing) };

                ctl.SetBinding(ContentControl.ContentProperty, asyncBinding);

                ctl.HorizontalAlignment = HorizontalAlignment;
                ctl.VerticalAlignment = VerticalAlignment;

                return ctl;
            }

            return null;
        }

        private FrameworkElement GenerateTreeColumnElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement frameworkElement = null;

            // All three conditions must hold: a cell, a TreeGridRowModel row, and a default
            // selector. Otherwise the method returns null.
            if (cell != null && dataItem is TreeGridRowModel rowModel && DefaultCellTemplateSelector != null)
            {
                var dataTemplate = DefaultCellTemplateSelector.TreeColumnDataTemplate;

                if (dataTemplate != null)
                {
                    // IsLoaded becomes true only when the ordinary element was built, meaning the
                    // column's Binding is a plain Binding.
                    rowModel.TreeColumnItem = GenerateColumnElement(cell, dataItem);
                    rowModel.IsLoaded = rowModel.TreeColumnItem != null;

                    // dataItem is an instance of TreeGridRowModel,
                    // we can bind the content of our control to it
                    Binding asyncBinding = new Binding { Source = dataItem };

                    ContentControl ctl = new ContentControl
                        { ContentTemplate = dataTemplate };

                    ctl.SetBinding(ContentControl.ContentProperty, asyncBinding);

                    // Only vertical alignment is applied to the tree cell; HorizontalAlignment is
                    // set on ordinary cells only.
                    ctl.VerticalAlignment = VerticalAlignment;
                    frameworkElement = ctl;
                }
            }

            return frameworkElement;
        }

        private object GetPropertyObject(DataGridCell cell, object dataItem)
        {
            object propertyObject = null;

            // The result is null when the cell, its column or the item is null, when the column is
            // not a TreeGridDataColumn, when Name is null, when the item is not a
            // TreeGridRowModel, or when there is no matching public instance property. In every
            // one of these cases the selectors receive null.
            if (cell != null && cell.Column != null && dataItem != null)
            {
                TreeGridDataColumn treeColumn = cell.Column as TreeGridDataColumn;

                if (treeColumn != null)
                {
                    var propertyName = treeColumn.Name;

                    if (propertyName != null && dataItem is TreeGridRowModel rowModel)
                    {
                        var propertyInfo = rowModel.GetType().GetProperty(propertyName,
                            BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

                        if (propertyInfo != null)
                        {
                            propertyObject = propertyInfo.GetValue(rowModel, null);
                        }
                    }
                }
            }

            return propertyObject;
        }

        private DataTemplate SelectTemplate(DataGridCell cell, object dataItem, bool editing = false)
        {
            var propertyValue = GetPropertyObject(cell, dataItem);

            return SelectTemplate(propertyValue, cell, editing);
        }

        /// <summary>
        /// The custom selector is asked first, and the default selector only when the custom one is
        /// missing or returns null. Example: for the value "abc", a custom selector returning null
        /// leads to the default selector's TextColumnDataTemplate.
        /// </summary>
        private DataTemplate SelectTemplate(object item, DependencyObject containter, bool editing = false)
        {
            DataTemplate template = null;

            if (!editing)
            {
                if (CellTemplateSelector != null)
                {
                    template = CellTemplateSelector.SelectTemplate(item, containter);
                }

                if (DefaultCellTemplateSelector != null && template == null)
                {
                    template = DefaultCellTemplateSelector.SelectTemplate(item, containter);
                }
            }
            else
            {
                if (CellEditingTemplateSelector != null)
                {
                    template = CellEditingTemplateSelector.SelectTemplate(item, containter);
                }

                if (DefaultCellEditingTemplateSelector != null && template == null)
                {
                    template = DefaultCellEditingTemplateSelector.SelectTemplate(item, containter);
                }
            }

            return template;
        }

        #endregion Methods
    }
}
