/*
 * Mirrors the chart's tracker visibility as two opposite flags stored in a two-element list, index
 * 0 for inactive and index 1 for active, so bindings can use either one. The on and off commands
 * only write IsTrackerVisible on the plot model. The flags follow only when the plot model reports
 * that property change. With the parameterless constructor or a null plot model, the commands do
 * nothing and the flags stay at inactive.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Cursor
{
    public class CursorViewModel : ModelBase
    {
        #region Private variables

        private ICommand _cursorOffClickedCommand;
        private ICommand _cursorOnClickedCommand;
        /// <summary>
        /// Both constructors start it as {true, false}, meaning the cursor is inactive.
        /// </summary>
        private ObservableCollection<bool> _cursorStateList;

        #endregion

        #region Constructor

        public CursorViewModel()
        {
            _cursorStateList = new ObservableCollection<bool> {true, false };
        }

        public CursorViewModel(FixDivPlotModel plotModel)
        {
            _cursorStateList = new ObservableCollection<bool> { true, false };
            if (plotModel != null)
            {
                PlotModel = plotModel;
                PlotModel.PropertyChanged += OnTrackerVisibilityChanged;
            }
        }

        #endregion

        #region Properties

        public FixDivPlotModel PlotModel { get; }

        /// <summary>
        /// The two setters write each other's opposite. Example: setting IsCursorActive to true
        /// stores true at index 1, then sets IsCursorInactive to false. That stores false at index
        /// 0 and calls back into IsCursorActive, where the value already matches and nothing
        /// happens. The inactive change is therefore announced before the active one.
        /// </summary>
        public bool IsCursorInactive
        {
            get { return _cursorStateList[0]; }
            set
            {
                if (_cursorStateList[0] != value)
                {
                    // Writing an element also raises the list's own CollectionChanged, so bindings
                    // to the list see the change too.
                    _cursorStateList[0] = value;
                    IsCursorActive = !value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsCursorActive
        {
            get { return _cursorStateList[1]; }
            set
            {
                if (_cursorStateList[1] != value)
                {
                    _cursorStateList[1] = value;
                    IsCursorInactive = !value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A replacement list must hold at least two entries, since both flags index into it, and
        /// they stay opposite only if the new list starts that way.
        /// </summary>
        public ObservableCollection<bool> CursorStateList
        {
            get { return _cursorStateList; }
            set
            {
                _cursorStateList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each command is created on first read and then reused; both can always execute.
        /// </summary>
        public ICommand CursorOffClickedCommand
        {
            get { return _cursorOffClickedCommand ?? (_cursorOffClickedCommand = new DelegateCommand(OnCursorOffClicked, () => true)); }
        }

        public ICommand CursorOnClickedCommand
        {
            get { return _cursorOnClickedCommand ?? (_cursorOnClickedCommand = new DelegateCommand(OnCursorOnClicked, () => true)); }
        }

        #endregion

        #region Private methods

        private void OnCursorOffClicked()
        {
            if (PlotModel != null)
            { 
                PlotModel.IsTrackerVisible = false;
            }
        }

        private void OnCursorOnClicked()
        {
            if (PlotModel != null)
            { 
                PlotModel.IsTrackerVisible = true;
            }
        }

        /// <summary>
        /// Receives every property change of the plot model but acts only on IsTrackerVisible.
        /// </summary>
        private void OnTrackerVisibilityChanged(object sender, EventArgs e)
        {
            var propertyChangedEventArgs = e as PropertyChangedEventArgs;
            if (propertyChangedEventArgs != null &&
                (propertyChangedEventArgs.PropertyName == nameof(PlotModel.IsTrackerVisible) && PlotModel != null))
            {
                IsCursorActive = PlotModel.IsTrackerVisible;
            }
        }

        #endregion
    }
}
