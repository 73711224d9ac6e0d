/*
 * A WPF user control that hosts a tree grid and hands its user interactions to commands on a
 * TreeGridViewModel taken from DataContext. Each event handler passes its own event args as the
 * command parameter through Execute, which checks CanExecute first. If DataContext is not a
 * TreeGridViewModel, every event is dropped. Four dependency properties expose the template
 * selectors, the grid style and column resizing to markup, and the constructor falls back to a
 * resource style when none is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.TreeGridCtrl.Classes;

namespace CommonNetLib.Controls.TreeGridCtrl
{
    /// <summary>
    /// Interaction logic for TreeGridView.xaml
    /// </summary>
    public partial class TreeGridView : UserControl
    {
        public TreeGridView()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so the merged resources are loaded before the
            // lookup. Attribute values from the consuming markup are applied after construction,
            // so they replace this default.
            if (TreeGridStyle == null)
            {
                // The default style comes from the dictionary this control's own resources merge,
                // since the control has no parent yet.
                TreeGridStyle = (Style)this.FindResource("DefaultTreeGridStyle");
            }
        }

        // The grid's events go to the commands of the view model, which take the event args.
        private void Execute(ICommand command, object e)
        {
            // The same args go to CanExecute and Execute. A null command, such as when there is no
            // view model, is skipped without error.
            if (command != null && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }

        /// <summary>
        /// The as cast gives null for any other DataContext type, and that null flows through the
        /// ?. in every handler below.
        /// </summary>
        private TreeGridViewModel ViewModel => DataContext as TreeGridViewModel;

        /// <summary>
        /// The args reach the command unchanged, so setting e.Handled there stops the grid's
        /// built-in sort.
        /// </summary>
        private void OnSorting(object sender, DataGridSortingEventArgs e) => Execute(ViewModel?.SortingCommand, e);
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e) => Execute(ViewModel?.SelectionChangedCommand, e);
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e) => Execute(ViewModel?.MouseDoubleClickCommand, e);
        /// <summary>
        /// Preview events tunnel before their bubbling pair, so this command runs before
        /// MouseDoubleClickCommand for the same click.
        /// </summary>
        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) => Execute(ViewModel?.PreviewMouseDoubleClickCommand, e);
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) => Execute(ViewModel?.PreviewMouseLeftButtonDownCommand, e);
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) => Execute(ViewModel?.PreviewMouseRightButtonDownCommand, e);
        /// <summary>
        /// These fire as rows are created or recycled while scrolling, not just once per item.
        /// </summary>
        private void OnLoadingRow(object sender, DataGridRowEventArgs e) => Execute(ViewModel?.LoadingRowCommand, e);
        private void OnUnloadingRow(object sender, DataGridRowEventArgs e) => Execute(ViewModel?.UnloadingRowCommand, e);
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) => Execute(ViewModel?.PreviewKeyDownCommand, e);

        public DataTemplateSelector CellTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); }
            set { SetValue(CellTemplateSelectorProperty, value); }
        }

        public DataTemplateSelector CellEditingTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(CellEditingTemplateSelectorProperty); }
            set { SetValue(CellEditingTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// The backing field is named StyleTreeGridProperty, but it is registered as
        /// "TreeGridStyle", and that registered name is what markup and bindings use.
        /// </summary>
        public Style TreeGridStyle
        {
            get { return (Style)GetValue(StyleTreeGridProperty); }
            set { SetValue(StyleTreeGridProperty, value); }
        }

        public bool CanUserResizeColumns
        {
            get { return (bool)GetValue(CanUserResizeColumnsProperty); }
            set { SetValue(CanUserResizeColumnsProperty, value); }
        }

        /// <summary>
        /// A null default means no selector is supplied unless the user of the control sets one.
        /// </summary>
        public static readonly DependencyProperty CellTemplateSelectorProperty =
            DependencyProperty.Register("CellTemplateSelector",
                                         typeof(DataTemplateSelector),
                                         typeof(TreeGridView),
                                         new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CellEditingTemplateSelectorProperty =
            DependencyProperty.Register("CellEditingTemplateSelector",
                                         typeof(DataTemplateSelector),
                                         typeof(TreeGridView),
                                         new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty StyleTreeGridProperty =
            DependencyProperty.Register("TreeGridStyle",
                                         typeof(Style),
                                         typeof(TreeGridView),
                                         new FrameworkPropertyMetadata(null));
        /// <summary>
        /// The default must be a boxed bool, not null, because the property type is a value type.
        /// With true, columns stay resizable unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty CanUserResizeColumnsProperty =
            DependencyProperty.Register("CanUserResizeColumns",
                                         typeof(bool),
                                         typeof(TreeGridView),
                                         new FrameworkPropertyMetadata(true));
    }
}
