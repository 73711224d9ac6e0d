/*
 * Backs a panel that lists an axis's analog outputs as row view models, one per analog output
 * item, with at most one selected row. Initialize in Maximized mode rebuilds the rows from the
 * axis's inputs/outputs, numbering them from 0, and sets IsSupported when at least one row exists.
 * Release in Maximized mode tears the rows down. Show shows and then refreshes every row before
 * the base panel. IsEnabled follows the axis's communication state events, and each row gets the
 * panel's reset-all handler so it can clear the functionality of every row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    public class AnalogOutputsPanelViewModel : UiElementViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Set only by InitRows when the axis has an inputs/outputs proxy: true for one or more
        /// output rows, false for none. Otherwise it keeps its previous value.
        /// </summary>
        private bool _isSupported;
        private bool _isEnabled;
        #region Properties
        private List<AnalogOutputRowViewModel> _rowViewModelList;
        #endregion
        private AnalogOutputRowViewModel _selectedRow;
        #region Life cycle

        /// <summary>
        /// axisProxy must not be null, because InitEvents subscribes to its event directly. Rows
        /// are not created here but in Initialize.
        /// </summary>
        public AnalogOutputsPanelViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager) : base("AnalogOutputPanel")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 13, 2, 0);
            InitEvents();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Raises the change notification on every set, even for an unchanged value; IsEnabled does
        /// the same.
        /// </summary>
        public bool IsSupported
        {
            get { return _isSupported; }
            set
            {
                _isSupported = value;
                OnPropertyChanged("IsSupported");
            }
        }
        public List<AnalogOutputRowViewModel> RowViewModelsList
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

        

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Moves the IsSelected flag from the old row to the new one, so at most one row carries
        /// it. Setting null only clears the old row's flag.
        /// </summary>
        public AnalogOutputRowViewModel SelectedRow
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
        #endregion

        #region Ui element functions

        /// <summary>
        /// InitRows succeeds whenever the axis has an inputs/outputs proxy, even with zero outputs.
        /// So base.Initialize is skipped in Maximized mode only when that proxy is null.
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
        /// Rows are released before the base class, and only in Maximized mode, which matches where
        /// Initialize builds them.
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
        /// Each row is shown and then refreshed before the base panel is shown.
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
        /// Releases the old rows, then builds the new list locally and publishes it through the
        /// setter, so one notification follows construction. Index counts in enumeration order:
        /// with three outputs the rows get 0, 1 and 2. If InputsOutputs is null, it returns false
        /// and RowViewModelsList stays null from the release.
        /// </summary>
        private bool InitRows(object source, UiElementInitializeMode mode)
        {
            var result = false;

            if (UiElementInitializeMode.Maximized == mode)
            {
                ReleaseRows(source, mode);

                var rowViewModelList = new List<AnalogOutputRowViewModel>();
                InputsOutputsProxy inputsOutputsProxy = _axisProxy?.InputsOutputs;
                if (inputsOutputsProxy != null)
                {
                    int index = 0;
                    foreach (AnalogOutputProxy analogOutputProxy in inputsOutputsProxy.AnalogOutputItems)
                    {
                        var rowViewModel = new AnalogOutputRowViewModel(_axisProxy, _statusManager, _connectionManager, analogOutputProxy){Index = index++};
                        rowViewModel.InitParent(this, false);
                        rowViewModel.Initialize(source, mode);
                        rowViewModel.ResetAllFunctionalitiesAction = OnButtonResetAllFunctionalitiesClicked;
                        rowViewModelList.Add(rowViewModel);
                    }

                    RowViewModelsList = rowViewModelList;
                    IsSupported = RowViewModelsList.Count > 0;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Repeatedly removes the first row from the list, then releases it and detaches its
        /// parent, until the list is empty. Setting the property to null afterwards raises the
        /// change notification so the view drops its rows.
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
        /// Selects the first newly added item if it is an output row and ignores anything else. No
        /// invalid values are reset here.
        /// </summary>
        private void OnChangedSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            if (e != null && e.AddedItems.Count > 0)
            {
                var analogOutputRowViewModel = e.AddedItems[0] as AnalogOutputRowViewModel;
                if (analogOutputRowViewModel != null)
                {
                    SelectedRow = analogOutputRowViewModel;
                }
            }
        }


        /// <summary>
        /// Selects a row when focus lands on a ContentControl whose Content is that row, keeping
        /// focus and selection in step.
        /// </summary>
        private void OnGotFocusCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                var originalSource = e.OriginalSource as ContentControl;
                if (originalSource != null)
                {
                    var focusedElement = originalSource.Content as AnalogOutputRowViewModel;
                    if (focusedElement != null)
                    {
                        SelectedRow = focusedElement;
                    }
                }
            }
        }




        /// <summary>
        /// Clears the functionality of every current row. The same handler is given to each row as
        /// ResetAllFunctionalitiesAction, so a single row can reset all rows.
        /// </summary>
        private void OnButtonResetAllFunctionalitiesClicked(RoutedEventArgs e)
        {
            foreach (var analogOutputRowViewModel in RowViewModelsList)
            {
                analogOutputRowViewModel.SetNoFunctionality();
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
        /// Unknown, Paused and Offline disable the panel. Every other status enables it.
        /// IsEnabled starts false until the first state-change event.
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
