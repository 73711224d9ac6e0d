/*
 * View-model base for a checkbox-like boolean cell in the CAN wizard's data grids. IsChecked and
 * IsWritable are stored values that raise PropertyChanged on every set. EditRequestCommand is
 * created on first access and can always execute. It takes the routed event of the clicked element
 * and walks up the visual tree to the enclosing DataGridCell. It then focuses and selects that
 * cell or its row.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.MvvmFramework.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.BaseClasses
{
    public class BooleanViewModel : UiElementViewModel
    {
        #region  ===== Implicit Local Data

        private bool _isChecked;
        private ICommand _editRequestCommand;

        #endregion
        
        #region  ===== life cycle management

        public BooleanViewModel() : base("BooleanViewModel")
        {

        }

        #endregion

        #region  ===== interface

        public ICommand EditRequestCommand
        {
            get { return _editRequestCommand ?? (_editRequestCommand = new DelegateCommand<RoutedEventArgs>(OnEditRequestCommand, (e) => true)); }
        }

        private bool _isWritable = true;
        public bool IsWritable
        {
            get
            {
                return _isWritable;
            }
            set
            {
                _isWritable = value;
                OnPropertyChanged("IsWritable");
            }
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private void OnEditRequestCommand(RoutedEventArgs e)
        {
            if(e != null)
            {
                // A source that is not a FrameworkElement leaves f null, and the method then does
                // nothing.
                FrameworkElement f = e.Source as FrameworkElement;

                // Climbs parent by parent until a DataGridCell is found or the tree ends; outside
                // a grid f ends as null.
                while((f is DataGridCell) == false && f != null)
                {
                    f = VisualTreeHelper.GetParent(f) as FrameworkElement;
                }

                DataGridCell cell = f as DataGridCell;

                // Cells already in edit mode or marked read-only are left alone.
                if(cell != null && cell.IsEditing == false && cell.IsReadOnly == false)
                {
                    if(!cell.IsFocused)
                    {
                        cell.Focus();
                    }

                    DataGrid dataGrid = GenericUtils.FindVisualParent<DataGrid>(cell);

                    if(dataGrid != null)
                    {
                        // With the Cell or CellOrRowHeader selection unit the cell itself is
                        // selected. With FullRow the enclosing row is selected instead.
                        if(dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            if(!cell.IsSelected)
                            {
                                cell.IsSelected = true;
                            }
                        }
                        else
                        {
                            DataGridRow row = GenericUtils.FindVisualParent<DataGridRow>(cell);

                            if (row != null && !row.IsSelected)
                            {
                                row.IsSelected = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
