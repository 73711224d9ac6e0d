/*
 * Builds and manages the rows of a digital-input panel, one row view model per digital input item
 * in the axis's inputs/outputs configuration. Rows are built in Initialize and dropped in Release,
 * both only in Maximized mode. Show shows and then refreshes each row before the base class shows
 * the panel. Selection comes from the view through SelectionChangedCommand and GotFocusCommand,
 * and both go through SelectedRow, which moves the IsSelected flag from the previous row to the
 * new one. IsEnabled follows the axis communication state through an event subscribed in the
 * constructor.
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
    public class DigitalInputsPanelViewModel : UiElementViewModel
    {
        #region Private members
        
        /// <summary>
        /// These proxies are kept mainly to pass to each row built in InitRows; the axis proxy also
        /// supplies the inputs/outputs configuration and the communication event.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Starts false and changes only through UpdateControl, so the panel stays disabled until
        /// the axis reports a communication state change.
        /// </summary>
        private bool _isEnabled;
        
        /// <summary>
        /// Null before the first Maximized Initialize and again after ReleaseRows; otherwise it
        /// holds one row per digital input item.
        /// </summary>
        private List<DigitalInputRowViewModel> _rowViewModelList;
        private DigitalInputRowViewModel _selectedRow;
        
        /// <summary>
        /// Each command is created on the first read of its property and then reused.
        /// </summary>
        private ICommand _selectionChangedCommand;
        private ICommand _gotFocusCommand;
        private ICommand _resetAllDigitalInputFunctionalitiesCommand;

        #endregion
        
        #region Construction
         
        /// <summary>
        /// InitEvents dereferences the axis proxy, so it must be non-null at construction.
        /// </summary>
        public DigitalInputsPanelViewModel(AxisProxy axisProxy, 
            AxisStatusManagerProxy statusManager, 
            ParameterViewConnectionManagerProxy connectionManager) 
            : base("DigitalInputPanel")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            
            // Maximized is also the only mode in which Initialize and Release build and drop rows.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 13, 3, 0);

            // Init events.
            InitEvents();
        }

        #endregion
        
        #region Public properties

        /// <summary>
        /// List does not override Equals, so this compares references: assigning a new list raises
        /// the change, but changing the current list in place raises nothing.
        /// </summary>
        public List<DigitalInputRowViewModel> RowViewModelsList
        {
            get
            {
                return _rowViewModelList; 
            } 
            set
            {
                if (!Equals(_rowViewModelList, value))
                {
                    _rowViewModelList = value;
                    OnPropertyChanged("RowViewModelsList");
                }
            }
        }
        
        /// <summary>
        /// Switching from row A to row B clears A.IsSelected and then sets B.IsSelected; assigning
        /// null only clears A, and assigning the current row does nothing.
        /// </summary>
        public DigitalInputRowViewModel SelectedRow
        {
            get
            {
                return _selectedRow;
            } 
            set
            {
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

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        #endregion
        
        #region UI element members

        /// <summary>
        /// When InitRows returns false because the axis proxy or its inputs/outputs configuration
        /// is missing, base.Initialize is skipped and false is returned; other modes go straight to
        /// the base.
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
        /// Rows are dropped only in Maximized mode, matching Initialize, and the base result is
        /// returned either way.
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
        /// With no rows, both row steps do nothing.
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
        /// Old rows are released first so that a repeated Initialize does not keep stale rows.
        /// Returns true whenever the configuration exists, even with no digital inputs, which gives
        /// an empty list; otherwise it returns false and the list stays null after the release.
        /// </summary>
        private bool InitRows(object source, UiElementInitializeMode mode)
        {
            var result = false;
            if (UiElementInitializeMode.Maximized == mode)
            {
                ReleaseRows(source, mode);

                var list = new List<DigitalInputRowViewModel>();
                if (_axisProxy != null)
                {
                    InputsOutputsProxy inputOutputFile = _axisProxy.InputsOutputs;
                    if (inputOutputFile != null)
                    {
                        foreach (DigitalInputProxy item in inputOutputFile.DigitalInputItems)
                        {
                            var row = new DigitalInputRowViewModel(_axisProxy, _statusManager, _connectionManager, item);
                            row.InitParent(this, false);
                            row.Initialize(source, mode);
                            // Lets a row trigger the same reset of all rows that the panel's own
                            // command performs.
                            row.ResetAllFunctionalitiesAction = OnButtonResetAllFunctionalitiesClicked;
                            list.Add(row);
                        }
                        
                        // The list is assigned only after every row is built, so the view gets one
                        // change with the complete list.
                        RowViewModelsList = list;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the head of the list each time: with rows r0, r1 and r2 it removes, releases and
        /// detaches r0, then r1, then r2, and stops when the count reaches zero.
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

                // Setting null raises a change so the view drops the list; this also happens when
                // the list was already empty.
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
        /// The can-execute predicate always returns true.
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
        
        public ICommand ButtonResetAllDigitalInputFunctionalities
        {
            get
            {
                return _resetAllDigitalInputFunctionalitiesCommand ?? (
                           _resetAllDigitalInputFunctionalitiesCommand = new DelegateCommand<RoutedEventArgs>(
                               OnButtonResetAllFunctionalitiesClicked, e => true));
            }
        }

        /// <summary>
        /// Only the first added item counts, so an event with no added items, such as a plain
        /// deselection, leaves SelectedRow unchanged.
        /// </summary>
        private void OnChangedSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            DigitalInputRowViewModel selectedRow = null;
            if (e != null)
            {
                if (e.AddedItems.Count > 0)
                {
                    selectedRow = e.AddedItems[0] as DigitalInputRowViewModel;
                    if (selectedRow != null)
                    {
                        SelectedRow = selectedRow;
                    }
                }
            }
        }

        /// <summary>
        /// Focus landing on a ContentControl whose Content is a row selects that row without any
        /// selection change event; any other focus source is ignored.
        /// </summary>
        private void OnGotFocusCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                var control = e.OriginalSource as ContentControl;
                if (control != null)
                {
                    var row = control.Content as DigitalInputRowViewModel;
                    if (row != null)
                    {
                        SelectedRow = row;
                    }
                }
            }
        }

        /// <summary>
        /// The event argument is unused, so a call from the panel command and a call through a
        /// row's ResetAllFunctionalitiesAction do the same thing.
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
        /// Unknown, Paused and Offline disable the panel; any other status enables it.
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
