/*
 * Builds and manages the rows of a digital-output panel, one row view model per digital output
 * item in the axis's inputs/outputs configuration. Initialize and Release build and drop the rows,
 * but only in Maximized mode. Show shows and then refreshes the rows before the base class shows
 * the panel. The view's selection and focus commands both set SelectedRow, which keeps IsSelected
 * on the chosen row, and a selection from the list first resets that row's invalid values. A reset
 * command, also handed to each row, clears the functionality of every row, and IsEnabled tracks
 * the axis communication state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    public class DigitalOutputsPanelViewModel : UiElementViewModel
    {
        #region Private members
        
        /// <summary>
        /// These proxies are kept mainly for the rows; the axis proxy also supplies the output
        /// items and the communication event.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// False until the first communication state event reaches UpdateControl.
        /// </summary>
        private bool _isEnabled;
        
        /// <summary>
        /// Null before the first Maximized Initialize and after ReleaseRows.
        /// </summary>
        private List<DigitalOutputRowViewModel> _rowViewModelList;
        private DigitalOutputRowViewModel _selectedRow;
        
        /// <summary>
        /// Built lazily by the matching command properties and then cached.
        /// </summary>
        private ICommand _selectionChangedCommand;
        private ICommand _gotFocusCommand;
        private ICommand _resetAllDigitalOutputFunctionalitiesCommand;

        #endregion
        
        #region Construction
         
        /// <summary>
        /// InitEvents subscribes to an event on the axis proxy, so that proxy has to be non-null
        /// here.
        /// </summary>
        public DigitalOutputsPanelViewModel(AxisProxy axisProxy, 
            AxisStatusManagerProxy statusManager, 
            ParameterViewConnectionManagerProxy connectionManager)
            : base("DigitalOutputPanel")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 13, 4, 0);

            // Init events.
            InitEvents();
        }

        #endregion
        
        #region Public properties

        public List<DigitalOutputRowViewModel> RowViewModelsList
        {
            get
            {
                return _rowViewModelList; 
            } 
            set
            {
                // Equals falls back to reference equality for List, so only assigning a different
                // list object raises the change.
                if (!Equals(_rowViewModelList, value))
                {
                    _rowViewModelList = value;
                    OnPropertyChanged("RowViewModelsList");
                }
            }
        }
        
        public DigitalOutputRowViewModel SelectedRow
        {
            get
            {
                return _selectedRow;
            } 
            set
            {
                // Only the previous and the new row have their flags touched: switching from A to
                // B sets A false and B true, null clears A, and the same row is ignored.
                if (_selectedRow != value)
                {
                    if (_selectedRow != null)
                    {
                        _selectedRow.IsSelected = false; 
                    }

                    if (value != null)
                    {
                        value.IsSelected = true;
                    }

                    _selectedRow = value;
                    OnPropertyChanged("SelectedRow");
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // The change notification is raised even when the value does not change.
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        #endregion
        
        #region UI element members

        /// <summary>
        /// If InitRows fails in Maximized mode, base.Initialize never runs and false is returned.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = true;
            if (UiElementInitializeMode.Maximized == mode)
            {
                result = InitRows(source, mode);
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }
            return result;
        }

        /// <summary>
        /// Rows exist only after a Maximized Initialize, so only that mode releases them before the
        /// base call.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                ReleaseRows(source, mode);
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Refresh follows Show for each row, and the panel's own Show runs last.
        /// </summary>
        public override bool Show()
        {
            ShowRows();
            RefreshRows();
            return base.Show();
        }
        
        #endregion
        
        #region Events
        
        private void InitEvents()
        {
            // Connect to comunication state.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }
        
         #endregion
        
        #region Other methods
        
        /// <summary>
        /// Existing rows are released before the new ones are built. The result is true whenever
        /// the configuration is present, including an empty DigitalOutputItems that gives an empty
        /// list, and false when the axis proxy or its configuration is missing.
        /// </summary>
        private bool InitRows(object source, UiElementInitializeMode mode)
        {
            var result = false;
            if (UiElementInitializeMode.Maximized == mode)
            {
                ReleaseRows(source, mode);

                var list = new List<DigitalOutputRowViewModel>();
                if (_axisProxy != null)
                {
                    InputsOutputsProxy inputOutputFile = _axisProxy.InputsOutputs;
                    if (inputOutputFile != null)
                    {
                        foreach (DigitalOutputProxy item in inputOutputFile.DigitalOutputItems)
                        {
                            var row = new DigitalOutputRowViewModel(_axisProxy, _statusManager, _connectionManager, item);
                            // Each row gets this panel as parent and is initialised with the
                            // panel's source and mode before it is added.
                            row.InitParent(this, false);
                            row.Initialize(source, mode);
                            // A row can trigger the reset of every row through this callback.
                            row.ResetAllFunctionalitiesAction = OnButtonResetAllFunctionalitiesClicked;
                            list.Add(row);
                        }
                        
                        // The whole list is published at once, so the view sees one change.
                        RowViewModelsList = list;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the head of the list on each pass: three rows are removed, released and detached
        /// in order, and the loop stops once the count is zero.
        /// </summary>
        private void ReleaseRows(object source, UiElementInitializeMode mode)
        {
            if (_rowViewModelList != null)
            {
                if (_rowViewModelList.Count > 0)
                {
                    var item = _rowViewModelList[0];
                    while (item != null)
                    {
                        _rowViewModelList.Remove(item);
                        item.Release(source, mode);
                        item.ResetParent();

                        if (_rowViewModelList.Count <= 0)
                            break;
                        else
                            item = _rowViewModelList[0];
                    }
                }

                // Raises a change to null even when the list was already empty.
                RowViewModelsList = null;
            }
        }

        private void ShowRows()
        {
            if (_rowViewModelList != null)
            {
                foreach (var row in _rowViewModelList)
                {
                    row.Show();
                }
            }
        }

        private void RefreshRows()
        {
            if (_rowViewModelList != null)
            {
                foreach (var row in _rowViewModelList)
                {
                    row.Refresh();
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The can-execute predicate returns true for every argument.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                return _selectionChangedCommand ?? (
                           _selectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(
                               OnChangedSelectionChangedCommand, e => true));
            }
        }
        
        public ICommand GotFocusCommand
        {
            get
            {
                return _gotFocusCommand ?? (
                           _gotFocusCommand = new DelegateCommand<RoutedEventArgs>(
                               OnGotFocusCommand, e => true));
            }
        }
        
        public ICommand ButtonResetAllDigitalOutputFunctionalities
        {
            get
            {
                return _resetAllDigitalOutputFunctionalitiesCommand ?? (
                           _resetAllDigitalOutputFunctionalitiesCommand = new DelegateCommand<RoutedEventArgs>(
                               OnButtonResetAllFunctionalitiesClicked, e => true));
            }
        }

        /// <summary>
        /// Only the first added item is considered, and events without one leave the selection as
        /// it is.
        /// </summary>
        private void OnChangedSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            DigitalOutputRowViewModel selectedRow = null;
            if (e != null)
            {
                if (e.AddedItems.Count > 0)
                {
                    selectedRow = e.AddedItems[0] as DigitalOutputRowViewModel;
                    if (selectedRow != null)
                    {
                        // The row's invalid values are reset before it becomes SelectedRow;
                        // focus-driven selection in OnGotFocusCommand does not do this.
                        selectedRow.ResetInvalidValues();
                        SelectedRow = selectedRow;
                    }
                }
            }
        }

        /// <summary>
        /// A row is selected only when the focused element is a ContentControl holding that row as
        /// its Content.
        /// </summary>
        private void OnGotFocusCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                var control = e.OriginalSource as ContentControl;
                if (control != null)
                {
                    var row = control.Content as DigitalOutputRowViewModel;
                    if (row != null)
                    {
                        SelectedRow = row;
                    }
                }
            }
        }

        /// <summary>
        /// Every row is set to no functionality, whatever the event argument holds.
        /// </summary>
        private void OnButtonResetAllFunctionalitiesClicked(RoutedEventArgs e)
        {
            foreach (var row in RowViewModelsList)
            {
                row.SetNoFunctionality();
            }
        }

        #endregion
        
        #region Event handling methods
        
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControl(args.NewStatus);
        }

        #endregion
        
        #region Helper methods

        /// <summary>
        /// Any status other than Unknown, Paused or Offline enables the panel.
        /// </summary>
        private void UpdateControl(CommunicationStatus communicationStatus)
        {
            if (communicationStatus == CommunicationStatus.Unknown ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabled = false;
                return;
            }

            // Enable control.
            IsEnabled = true;
        }
        
        #endregion
    }
}
