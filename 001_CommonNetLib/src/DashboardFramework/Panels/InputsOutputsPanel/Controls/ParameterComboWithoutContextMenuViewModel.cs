using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Controls
{
    /// <summary>
    /// Defines a parameter drop down without the default choose value button.
    /// </summary>
    public class ParameterComboWithoutContextMenuViewModel : ParameterComboViewModel
    {
        #region Fields

        /// Field for <c>ResetAllFunctionalities</c>
        private ICommand _resetAllFunctionalities;
        /// Field for <c>RowSelectionCommand</c>
        private ICommand _rowSelectionCommand;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets ResetAllFunctionalitiesAction.
        /// </summary>
        public Action<RoutedEventArgs> ResetAllFunctionalitiesAction
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the command for the <c>ParameterComboWithoutContextMenuViewModel</c>.
        /// </summary>
        public ICommand ResetAllFunctionalities
        {
            get
            {
                // The command is created once and can always execute; if no action is assigned,
                // executing it does nothing.
                return _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(OnResetAllFunctionalities, e => true));
            }
        }

        /// <summary>
        /// Gets RowSelectionCommand.
        /// </summary>
        public ICommand RowSelectionCommand
        {
            get
            {
                return _rowSelectionCommand ?? (_rowSelectionCommand = new DelegateCommand<RoutedEventArgs>(OnRowSelectionChanged, e => true));
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Invokes the action resetting all functionalities.
        /// </summary>
        /// <param name="e">Routed Event Arguments</param>
        private void OnResetAllFunctionalities(RoutedEventArgs e)
        {
            if (ResetAllFunctionalitiesAction != null)
            {
                // The routed event args pass through unchanged, so the handler can inspect or mark
                // them handled.
                ResetAllFunctionalitiesAction(e);
            }
        }

        /// <summary>
        /// Called when the list box item is clicked. Set the list box selected.
        /// </summary>
        /// <param name="e">Event args</param>
        protected void OnRowSelectionChanged(RoutedEventArgs e)
        {
            if (e != null)
            {
                DependencyObject dep = e.OriginalSource as DependencyObject;
                // The loop walks up the visual tree from the clicked element to the nearest
                // ListBoxItem and selects it, so clicking a child control still selects its row.
                // If there is none, nothing changes.
                while (dep != null)
                {
                    ListBoxItem lbi = dep as ListBoxItem;
                    if (lbi != null)
                    {
                        lbi.IsSelected = true;
                        return;
                    }
                    dep = VisualTreeHelper.GetParent(dep);
                }
            }
        }

        /// <summary>
        /// Called when SelectionChanged.
        /// </summary>
        /// <param name="e">SelectionChangedEventArgs event</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e != null)
            {
                // The base handling runs before the drop-down is closed.
                base.OnSelectionChanged(e);

                // The double cast yields null unless the original source is a ComboBox, so
                // selection events bubbling from nested controls do not close anything.
                var combo = e.OriginalSource as DependencyObject as ComboBox;

                if (combo != null)
                {
                    combo.IsDropDownOpen = false;
                }
            }
        }
        #endregion Methods
    }
}
