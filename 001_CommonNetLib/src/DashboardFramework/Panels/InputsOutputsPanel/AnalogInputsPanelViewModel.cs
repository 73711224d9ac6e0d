/*
 * Backs a panel that lists an axis's analog inputs as row view models and keeps at most one
 * selected row. When initialized in Maximized mode, it discards any previous rows and builds new
 * ones. It prefers one row per analog input item from the axis's inputs/outputs. If there are
 * none, it falls back to a row count read from a drive parameter and creates rows without an input
 * item. Show shows and then refreshes every row before the base class. Release in Maximized mode
 * tears the rows down, and communication state events from the axis set IsEnabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using System;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    public class AnalogInputsPanelViewModel : UiElementViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private bool _isEnabled;

        #region Properties
        /// <summary>
        /// InitRows assigns this field directly and then raises the change notification itself. It
        /// is null after ReleaseRows.
        /// </summary>
        private List<AnalogInputRowViewModel> _rowViewModelList;
        private AnalogInputRowViewModel _selectedRow;
        /// <summary>
        /// Starts true and keeps its last value when the axis exposes no analog input item
        /// collection at all.
        /// </summary>
        private bool _isFunctionalityVisible = true;
        #endregion

        #region Life cycle
        /// <summary>
        /// axisProxy must not be null, because InitEvents subscribes to its event directly. Rows
        /// are not created here but in Initialize.
        /// </summary>
        public AnalogInputsPanelViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager) : base("AnalogInputPanel")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 13, 1, 0);
            InitEvents();
        }
        #endregion

        #region Properties
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        public List<AnalogInputRowViewModel> RowViewModelsList
        {
            get { return _rowViewModelList; }
            set
            {
                if(_rowViewModelList != value)
                {
                    _rowViewModelList = value;
                    OnPropertyChanged("RowViewModelsList");
                }
            }
        }

        /// <summary>
        /// Moves the IsSelected flag from the previous row to the new one, so at most one row
        /// carries it. Setting the same row again does nothing, and setting null only clears the
        /// old row's flag.
        /// </summary>
        public AnalogInputRowViewModel SelectedRow
        {
            get { return _selectedRow; }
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
        /// Raises the change notification on every set, even when the value is unchanged; IsEnabled
        /// below does the same.
        /// </summary>
        public bool IsFunctionalityVisible
        {
            get { return _isFunctionalityVisible; }
            set
            {
                _isFunctionalityVisible = value;
                OnPropertyChanged("IsFunctionalityVisible");
            }
        }

        
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        #endregion
        
        #region UiElement functions
        /// <summary>
        /// Rows are built only in Maximized mode, and base.Initialize runs only if that succeeded.
        /// For example, with no analog input items and a parameter count of 0, no rows are made,
        /// InitRows returns false and base initialization is skipped.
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
        /// Rows are released before the base class and, as in Initialize, only in Maximized mode.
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
        /// Rows are shown before they are refreshed, and both happen before the base panel is
        /// shown. With no rows, only base.Show runs.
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
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        #endregion

        #region Functions
        /// <summary>
        /// Old rows are cleared first, so a repeated Initialize does not leave orphaned rows. The
        /// new list goes straight into the field, skipping the property setter, so the notification
        /// is raised explicitly after both strategies have run. If the item-based build adds
        /// nothing, the fallback appends to the same empty list. Outside Maximized mode it returns
        /// false without touching rows.
        /// </summary>
        private bool InitRows(object source, UiElementInitializeMode mode)
        {
            var result = false;

            if (UiElementInitializeMode.Maximized == mode)
            {
                ReleaseRows(source, mode);
                UpdateFunctionalityVisible();

                _rowViewModelList = new List<AnalogInputRowViewModel>();

                result = InitRowsWithFunctionality(source, mode, ref  _rowViewModelList);
                if (result == false)
                {
                    result = InitRows(source, mode, ref _rowViewModelList);
                }

                OnPropertyChanged("RowViewModelsList");
            }
            return result;
        }

        /// <summary>
        /// Creates one row per analog input item and wires each to this panel as parent and to the
        /// panel-wide reset handler. It returns true once at least one row was added, so a null or
        /// empty item collection yields false and triggers the count-based fallback.
        /// </summary>
        private bool InitRowsWithFunctionality(object source, UiElementInitializeMode mode, ref List<AnalogInputRowViewModel> rowViewModelList)
        {
            bool result = false;
            IEnumerable<AnalogInputProxy> analogInputItems = _axisProxy?.InputsOutputs?.AnalogInputItems;
            if (analogInputItems != null)
            {
                foreach (var inputItem in analogInputItems)
                {
                    var rowViewModel = new AnalogInputRowViewModel(_axisProxy, _statusManager, _connectionManager,inputItem);
                    rowViewModel.InitParent(this, false);
                    rowViewModel.Initialize(source, mode);
                    rowViewModel.ResetAllFunctionalitiesAction = OnButtonResetAllFunctionalitiesClicked;
                    rowViewModelList.Add(rowViewModel);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Fallback that creates GetNumberOfAnalogInputs rows with no input item and no reset-all
        /// action. For a count of 3 it makes three rows and returns true; a count of 0 or less
        /// makes none and returns false.
        /// </summary>
        private bool InitRows(object source, UiElementInitializeMode mode, ref List<AnalogInputRowViewModel> rowViewModelList)
        {
            var result = false;
            var numberOfAnalogInputs = GetNumberOfAnalogInputs();
            for (long analogInputIndex = 0; analogInputIndex < numberOfAnalogInputs; analogInputIndex++)
            {
                var rowViewModel = new AnalogInputRowViewModel(_axisProxy, _statusManager, _connectionManager,null);
                rowViewModel.InitParent(this, false);
                rowViewModel.Initialize(source, mode);
                rowViewModelList.Add(rowViewModel);
                result = true;
            } return result;
        }

        /// <summary>
        /// The functionality parts are shown only if the axis has at least one analog input item.
        /// When the collection itself is null, the flag is left as it was.
        /// </summary>
        private void UpdateFunctionalityVisible()
        {
            IEnumerable<AnalogInputProxy> analogInputItems = _axisProxy?.InputsOutputs?.AnalogInputItems;
            if (analogInputItems != null)
            {
                var any = analogInputItems.Any();
                if (any)
                {
                    IsFunctionalityVisible = true;
                }
                else
                {
                    IsFunctionalityVisible = false;
                }
            }


        }

        /// <summary>
        /// Reads the analog input count from the drive parameter addressed by the
        /// AnalogInputProperties index and sub-index of AxisInfo.DcsDeviceDrive. It returns 0 when
        /// there is no connection manager, the connection fails or the value cannot be read.
        /// </summary>
        private long GetNumberOfAnalogInputs()
        {
            long result = 0;

            if (_connectionManager != null)
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
                ViewConnectedParameterProxy viewConnectedParameterProxy;
                if (_connectionManager.ConnectParameter(dcsDeviceDrive.AnalogInputProperties.Index, dcsDeviceDrive.AnalogInputProperties.SubIndex, out viewConnectedParameterProxy))
                {
                    long numberOfAnalogInputs = 0;
                    string destination = string.Empty;
                    if (viewConnectedParameterProxy.GetValue<long>(ref numberOfAnalogInputs, ref destination))
                    {
                        result = numberOfAnalogInputs;
                    }
                    // Disconnects after every successful connect, whether or not the read
                    // succeeded.
                    _connectionManager.DisconnectParameter(viewConnectedParameterProxy);
                }
            }
            return result;
        }

        /// <summary>
        /// Repeatedly takes the first row, removes it from the list, then releases it and detaches
        /// its parent, until the list is empty. Afterwards the property is set to null through the
        /// setter, which raises the change notification so the view drops its rows.
        /// </summary>
        private void ReleaseRows(object source, UiElementInitializeMode mode)
        {
            if (_rowViewModelList != null)
            {
                if (_rowViewModelList.Count > 0)
                {
                    var rowViewModel = _rowViewModelList[0];
                    while (rowViewModel != null)
                    {
                        _rowViewModelList.Remove(rowViewModel);
                        rowViewModel.Release(source, mode);
                        rowViewModel.ResetParent();
                        if (_rowViewModelList.Count > 0)
                        {
                            rowViewModel = _rowViewModelList[0];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                RowViewModelsList = null;
            }
        }

        private void ShowRows()
        {
            if (_rowViewModelList != null)
            {
                foreach (var rowViewModel in _rowViewModelList)
                {
                    rowViewModel.Show();
                }
            }
        }

        private void RefreshRows()
        {
            if (_rowViewModelList != null)
            {
                foreach (var rowViewModel in _rowViewModelList)
                {
                    rowViewModel.Refresh();
                }
            }
        }

        /// <summary>
        /// Called after each selection change so every row clears its invalid values.
        /// </summary>
        private void ResetInvalidValuesOnAllRows()
        {
            if (_rowViewModelList != null)
            {
                foreach (var rowViewModel in _rowViewModelList)
                {
                    rowViewModel.ResetInvalidValues();

                }
            }
        }
        #endregion
        #region Commands
        private ICommand _selectionChangedCommand;
        private ICommand _gotFocusCommand;
        private ICommand _resetAllFunctionalitiesCommand;

        /// <summary>
        /// Each command is created lazily on first access and can always execute.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get { return _selectionChangedCommand ?? (_selectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnChangedSelectionChangedCommand, e => true)); }
        }
        public ICommand GotFocusCommand
        {
            get { return _gotFocusCommand ?? (_gotFocusCommand = new DelegateCommand<RoutedEventArgs>(OnGotFocusCommand, e => true)); }
        }
        public ICommand ResetAllFunctionalitiesCommand
        {
            get { return _resetAllFunctionalitiesCommand ?? (_resetAllFunctionalitiesCommand = new DelegateCommand<RoutedEventArgs>(OnButtonResetAllFunctionalitiesClicked, e => true)); }
        }



        /// <summary>
        /// Takes the first newly added item as the selected row and ignores items of other types.
        /// Invalid values are reset on all rows even when nothing was added or the arguments are
        /// null.
        /// </summary>
        private void OnChangedSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            if (e != null && e.AddedItems.Count > 0)
            {
                var analogInputRowViewModel = e.AddedItems[0] as AnalogInputRowViewModel;
                if (analogInputRowViewModel != null)
                {
                    SelectedRow = analogInputRowViewModel;
                }
            }
            ResetInvalidValuesOnAllRows();
        }


        /// <summary>
        /// Selects a row when focus lands on a ContentControl whose Content is that row, so focus
        /// and selection stay in step.
        /// </summary>
        private void OnGotFocusCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                var originalSource = e.OriginalSource as ContentControl;
                if (originalSource != null)
                {
                    var focusedElement = originalSource.Content as AnalogInputRowViewModel;
                    if (focusedElement != null)
                    {
                        SelectedRow = focusedElement;
                    }
                }
            }
        }




        /// <summary>
        /// Clears the functionality of every current row. Besides backing the command, this handler
        /// is given to each item-backed row as ResetAllFunctionalitiesAction, so a single row can
        /// reset all of them.
        /// </summary>
        private void OnButtonResetAllFunctionalitiesClicked(RoutedEventArgs e)
        {
            foreach (var analogInputRowViewModel in RowViewModelsList)
            {
                analogInputRowViewModel.SetNoFunctionality();
            }
        }

        #endregion
        #region Event handler

        /// <summary>
        /// Passes only the new status on to UpdateControl.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControl(args.NewStatus);
        }
        /// <summary>
        /// Unknown, Paused and Offline disable the panel. Every other status enables it. Until
        /// the first event arrives, IsEnabled stays false.
        /// </summary>
        private void UpdateControl(CommunicationStatus communicationStatus)
        {
            switch (communicationStatus)
            {
                case CommunicationStatus.Unknown:
                case CommunicationStatus.Paused:
                case CommunicationStatus.Offline:
                    IsEnabled = false;
                    break;
                default:
                    IsEnabled = true;
                    break;
            }
        }
        #endregion
    }
}
