/*
 * View model for one channel column in the recorder channel settings. It keeps almost no state of
 * its own: selection, label, index and checked flags live in the shared RecorderChannelsViewModel,
 * and that model's PropertyChanged events are re-raised here so bindings on the column update.
 * View commands drive the work. A selection change sets the channel's checked state. A chosen
 * variable is mapped to an index and label, written to the channel proxy as the active variable,
 * and forwarded to the variable view model. A change request moves focus and selection to the
 * enclosing DataGrid cell. Subclasses supply the search model, the index mapping and a hook for
 * index changes.
 */
using CommonNetLib.Common;
using CommonNetLib.Controls.SearchCtrl;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses
{
   public class RecorderChannelColumnViewModel : ViewModelBase
   {
      private ICommand _variableSelectionChangedCommand;
      public ICommand VariableSelectionChangedCommand
      {
         get
         {
            // Each command is built on first read and cached, and its can-execute predicate always
            // returns true.
            return _variableSelectionChangedCommand ??
               (_variableSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(
                  OnVariableSelectionChangedCommand, (e) => { return true; }));
         }
      }

      private ICommand _variableSelectedCommand;
      public ICommand VariableSelectedCommand
      {
         get
         {
            return _variableSelectedCommand ??
               (_variableSelectedCommand = new DelegateCommand<RoutedEventArgs>(
                  OnVariableSelectedCommand, (e) => { return true; }));
         }
      }

      private ICommand _changeVariableCommand;
      public ICommand ChangeVariableCommand
      {
         get
         {
            return _changeVariableCommand ??
               (_changeVariableCommand = new DelegateCommand<RoutedEventArgs>(
                  OnChangeVariableCommand, (e) => { return true; }));
         }
      }

      /// <summary>
      /// Both references are assigned only by the constructor. The shared channel model must not be
      /// null, because the constructor subscribes to it.
      /// </summary>
      public ChannelSelectionVariableViewModel VariableViewModel { get; private set; }
      public RecorderChannelsViewModel RecorderChannelsViewModel { get; private set; }

      private SearchViewModel _searchViewModel;
      public SearchViewModel SearchViewModel
      {
         get
         {
            // The base factory returns null, so without an override this stays null and the
            // factory runs again on every read.
            if (_searchViewModel == null)
            {
               _searchViewModel = CreateSearchViewModel();
            }

            return _searchViewModel;
         }
      }

      private DataRecorderChannelProxy ChannelProxy
      {
         // Reads through the shared model, so it always reflects that model's current proxy.
         get { return RecorderChannelsViewModel.ChannelProxy; }
      }

      public uint ChannelIndex
      {
         // This property and the ones below are pass-throughs. A write lands on the shared model,
         // and its change notification comes back through
         // OnRecorderChannelsViewModelPropertyChanged.
         get { return RecorderChannelsViewModel.ChannelIndex; }
         set { RecorderChannelsViewModel.ChannelIndex = value; }
      }

      public ObservableCollection<RecorderVariableViewModel> RecorderVariables
      {
         get { return RecorderChannelsViewModel.RecorderVariables; }
      }

      public int SelectedRecorderVariableIndex
      {
         get { return RecorderChannelsViewModel.SelectedRecorderVariableIndex; }
         set
         {
            // Writes only when the value actually differs.
            if (RecorderChannelsViewModel.SelectedRecorderVariableIndex != value)
            {
               RecorderChannelsViewModel.SelectedRecorderVariableIndex = value;
            }
         }
      }

      public string SelectedRecorderVariableLabel
      {
         get { return RecorderChannelsViewModel.SelectedRecorderVariableLabel; }
         set { RecorderChannelsViewModel.SelectedRecorderVariableLabel = value; }
      }

      public bool IsChannelSelected
      {
         get { return RecorderChannelsViewModel.IsChannelSelected; }
         set { RecorderChannelsViewModel.IsChannelSelected = value; }
      }

      public bool IsSelectionEnabled
      {
         get { return RecorderChannelsViewModel.IsSelectionEnabled; }
         set { RecorderChannelsViewModel.IsSelectionEnabled = value; }
      }

      public RecorderChannelColumnViewModel(ChannelSelectionVariableViewModel variableViewModel, 
         RecorderChannelsViewModel recorderChannelsViewModel)
      {
         // Hold the references
         VariableViewModel = variableViewModel;
         RecorderChannelsViewModel = recorderChannelsViewModel;

         // Subscribe to the PropertyChanged event to update properties
         RecorderChannelsViewModel.PropertyChanged += OnRecorderChannelsViewModelPropertyChanged;
      }

      private void OnRecorderChannelsViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Only property names accepted by IsPropertyNameValid are relayed. All others from the
         // shared model are ignored here.
         if (IsPropertyNameValid(e.PropertyName))
         {
            // The hook runs before the notification is re-raised, so a subclass can resync its own
            // state before bindings read the new index.
            if ("SelectedRecorderVariableIndex" == e.PropertyName)
            {
               OnHandleSelectedRecorderVariableIndexChanged();
            }
            OnPropertyChanged(e.PropertyName);
         }
      }

      /// <summary>
      /// No-op in the base class. Overrides react to index changes coming from the shared model.
      /// </summary>
      protected virtual void OnHandleSelectedRecorderVariableIndexChanged()
      {
      }

      private void OnVariableSelectionChangedCommand(System.Windows.Controls.SelectionChangedEventArgs e)
      {
         // Only the first added item counts. Events that only remove items are ignored.
         if ((e != null) && (e.AddedItems.Count > 0))
         {
            SetChannelChecked(e.AddedItems[0] as RecorderVariableViewModel);
         }
      }

      private void OnVariableSelectedCommand(RoutedEventArgs e)
      {
         // The event source must be a Selector. A selected item that is not a
         // RecorderVariableViewModel becomes null, and SetSelectedVariable then ignores it.
         if (e?.Source is System.Windows.Controls.Primitives.Selector variableContainer)
         {
            SetSelectedVariable(variableContainer.SelectedItem as RecorderVariableViewModel);
         }
      }


      private void OnChangeVariableCommand(RoutedEventArgs e)
      {
         if (e != null)
         {
            // Eventually forward the keyboard focus to the datagrid cell
            FrameworkElement element = e.Source as FrameworkElement;
            // Walks up the visual tree until a DataGridCell is found. The walk stops at the root,
            // or earlier when a parent is not a FrameworkElement, and then element ends as null.
            while (!(element is System.Windows.Controls.DataGridCell) && element != null)
            {
               element = VisualTreeHelper.GetParent(element) as FrameworkElement;
            }

            System.Windows.Controls.DataGridCell cell = element as System.Windows.Controls.DataGridCell;
            // Only a cell that is neither editing nor read-only is focused or selected.
            if ((cell != null) && (!cell.IsEditing) && (!cell.IsReadOnly))
            {
               // If the visual cell has not already the keyboard focus, set it
               if (cell.IsFocused == false)
               {
                  cell.Focus();
               }

               // If the cell is not selected and the Datagrid is not in FullRow selection mode, set it
               System.Windows.Controls.DataGrid dataGrid = GenericUtils.FindVisualParent<System.Windows.Controls.DataGrid>(cell);
               if (dataGrid != null)
               {
                  // In Cell or CellOrRowHeader mode, the cell itself is selected. In FullRow mode,
                  // its row is selected instead.
                  if (dataGrid.SelectionUnit != System.Windows.Controls.DataGridSelectionUnit.FullRow)
                  {
                     if (cell.IsSelected == false)
                     {
                        cell.IsSelected = true;
                     }
                  }
                  else
                  {
                     System.Windows.Controls.DataGridRow row = GenericUtils.FindVisualParent<System.Windows.Controls.DataGridRow>(cell);
                     if ((row != null) && (!row.IsSelected))
                     {
                        row.IsSelected = true;
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// The order matters. First the index is resolved, and only on a match are the label and the
      /// proxy's active variable updated. The variable view model is told only if the active
      /// variable really changed.
      /// </summary>
      protected void SetSelectedVariable(RecorderVariableViewModel recorderVariableViewModel)
      {
         if (recorderVariableViewModel != null)
         {
            if (UpdateVariableSelectionIndex(recorderVariableViewModel))
            {
               SelectedRecorderVariableLabel = recorderVariableViewModel.Label;

               bool activeVariableChanged;
               UpdateChannelActiveVariable(recorderVariableViewModel, out activeVariableChanged);

               if (activeVariableChanged == true)
               {
                  UpdateSelectedVariable(recorderVariableViewModel);
               }
            }
         }
      }

      private void UpdateSelectedVariable(RecorderVariableViewModel recorderVariableViewModel)
      {
         // Forward the selected variable of this channel to the variable view model
         if (RecorderChannelsViewModel != null)
         {
            // The channel index tells the variable view model which channel's selection is being
            // set.
            VariableViewModel?.SetSelectedVariable(RecorderChannelsViewModel.ChannelIndex, recorderVariableViewModel);
         }
      }

      private void UpdateChannelActiveVariable(RecorderVariableViewModel recorderVariableViewModel, out bool activeVariableChanged)
      {
         // Determine the ActiveVariable state change
         activeVariableChanged = false;
         // A variable of null stands for the "none" entry. It clears the active variable and
         // always reports a change, even if the proxy already held null.
         if (recorderVariableViewModel.Variable != null)
         {
            if (ChannelProxy.ActiveVariable != recorderVariableViewModel.Variable)
            {
               ChannelProxy.ActiveVariable = recorderVariableViewModel.Variable;
               activeVariableChanged = true;
            }
         }
         else
         {
            ChannelProxy.ActiveVariable = null;
            activeVariableChanged = true;
         }
      }

      /// <summary>
      /// The base mapping is 1-based, with 0 reserved for none. For a list [A, B, C], selecting C
      /// walks A=1, B=2, C=3 and stores 3. A variable not in the list sets the index to 0 and the
      /// label to empty, and returns false, so the caller skips the label and proxy updates.
      /// </summary>
      protected virtual bool UpdateVariableSelectionIndex(RecorderVariableViewModel recorderVariableViewModel)
      {
         int localIndex = 1;
         bool variableIndexFound = false;

         // Find the recorderVariable in the RecorderChannelsViewModel and set the associated index at the channel
         if (RecorderChannelsViewModel != null)
         {
            foreach (var item in RecorderChannelsViewModel.RecorderVariables)
            {
               if (item == recorderVariableViewModel)
               {
                  // Update the SelectionIndex and the GridSelectedIndex
                  SelectedRecorderVariableIndex = localIndex;
                  variableIndexFound = true;
                  break;
               }

               localIndex++;
            }

            // Reset the Index to None, if the recorderVariable could not be explicitly allocated
            if (variableIndexFound == false)
            {
               SelectedRecorderVariableIndex = 0;
               SelectedRecorderVariableLabel = string.Empty;
            }
         }

         return variableIndexFound;
      }

      protected void SetChannelChecked(RecorderVariableViewModel recorderVariableViewModel)
      {
         if (recorderVariableViewModel != null)
         {
            // Block the handling of the PropertyChange Event, since the SelectedIndex is already up to date
            VariableViewModel.InternalUpdate = true;

            // Update the Channel IsChecked State
            RecorderChannelsViewModel.IsChecked = (recorderVariableViewModel.Variable != null);

            // Update the DivLineSeries if one has been reserved
            if (RecorderChannelsViewModel.FixDivLineSeries != null)
            {
               // Reads IsChecked back after the assignment above, so the reserved div line is
               // shown exactly when the channel is checked.
               RecorderChannelsViewModel.FixDivLineSeries.IsVisible = RecorderChannelsViewModel.IsChecked;
            }

            // Re-enables the property change handling in the variable view model once both updates
            // are done.
            VariableViewModel.InternalUpdate = false;
         }
      }

      /// <summary>
      /// Overridable factory for the search model that SearchViewModel creates lazily. The base
      /// returns null.
      /// </summary>
      protected virtual SearchViewModel CreateSearchViewModel()
      {
         return null;
      }
   }
}
