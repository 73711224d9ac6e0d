/*
 * Models one recorder channel row: it wraps a channel proxy and its optional chart line series,
 * and offers the proxy's variables as a list whose first entry is a none placeholder. The
 * constructor stores the references and subscribes to the proxy's DataChanged so that data changes
 * refresh the channel's axis range. It then copies the series visibility and the proxy's index,
 * and builds the variable list with the active variable preselected. Only after that does it
 * listen to its own PropertyChanged, which copies later label changes into the series title. A
 * null proxy leaves index 0, no variable list and a null label.
 */
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.MvvmFramework.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels
{
    public class RecorderChannelsViewModel : ModelBase
    {
        #region Private variables

        /// <summary>
        /// Fields backing the notifying properties below; each setter raises PropertyChanged only
        /// when the value actually changes.
        /// </summary>
        private bool _isChannelSelected;
        private bool _isChannelChecked;
        private uint _channelIndex;
        private int _selectedRecorderVariableIndex;
        private string _selectedRecorderVariableLabel;
        private bool _isSelectionEnabled;
        /// <summary>
        /// Set only in the constructor, and only from a non-null argument.
        /// </summary>
        private readonly DataRecorderChannelProxy _channelProxy;
        private FixDivLineSeries _fixDivLineSeries;
        #endregion

        #region Constructor

        public RecorderChannelsViewModel(RecorderPanelViewModel recorderPanelViewModel, ChannelSelectionViewModel channelSelectionViewModel,
            DataRecorderChannelProxy channelProxy, FixDivLineSeries series)
        {
            if (recorderPanelViewModel != null)
            {
                RecorderPanelViewModel = recorderPanelViewModel;
            }

            if (channelSelectionViewModel != null)
            {
                ChannelSelectionViewModel = channelSelectionViewModel;
            }

            if (channelProxy != null)
            {
                _channelProxy = channelProxy;
                _channelProxy.DataChanged += OnChannelProxyOnDataChanged;
            }

            // Order matters: the variable list is built before PropertyChanged is subscribed, so
            // its initial label write does not overwrite the series title.
            InitChannelCheckedFlag(series);
            InitChannel();
            InitRecorderVariableList();
            PropertyChanged += RecorderChannelsViewModel_PropertyChanged;
        }

        #endregion

        #region Properties

        public uint ChannelIndex
        {
            get { return _channelIndex; }
            set
            {
                if (value != _channelIndex)
                {
                    _channelIndex = value;
                    OnPropertyChanged();
                }
            }
        }

        public int SelectedRecorderVariableIndex
        {
            get { return _selectedRecorderVariableIndex; }
            set
            {
                if (value != _selectedRecorderVariableIndex)
                {
                    _selectedRecorderVariableIndex = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SelectedRecorderVariableLabel
        {
            get { return _selectedRecorderVariableLabel; }
            set
            {
                if (value != _selectedRecorderVariableLabel)
                {
                    _selectedRecorderVariableLabel = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChannelChecked; }
            set
            {
                if (value != _isChannelChecked)
                {
                    _isChannelChecked = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsChannelSelected
        {
            get { return _isChannelSelected; }
            set
            {
                if (value != _isChannelSelected)
                {
                    _isChannelSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSelectionEnabled
        {
            get { return _isSelectionEnabled; }
            set
            {
                if (value != _isSelectionEnabled)
                {
                    _isSelectionEnabled = value;
                    OnPropertyChanged();
                }
            }
        }

        public ChannelSelectionViewModel ChannelSelectionViewModel { get; private set; }

        public RecorderPanelViewModel RecorderPanelViewModel { get; private set; }

        public ObservableCollection<RecorderVariableViewModel> RecorderVariables { get; set; }

        public DataRecorderChannelProxy ChannelProxy
        {
            get { return _channelProxy; }
        }

        public FixDivLineSeries FixDivLineSeries
        {
            get { return _fixDivLineSeries; }
        }

        /// <summary>
        /// Looked up in the shared resource dictionary; null when the key is missing, in which case
        /// the placeholder row and an unmatched channel both carry a null label.
        /// </summary>
        public string LabelNone
        {
            get
            {
                return ResourceDictionary.Contains(ResourceKeys.LabelNoneKey)
                    ? (string)ResourceDictionary[ResourceKeys.LabelNoneKey]
                    : null;
            }
        }

        
        #endregion

        #region Private methods

        /// <summary>
        /// Raised by the proxy; refreshes the axis min/max for this channel with the flag false,
        /// and does nothing without a panel.
        /// </summary>
        private void OnChannelProxyOnDataChanged(object o, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.UpdateLineSerieMinMaxAxisValues(ChannelIndex, false);
        }

        /// <summary>
        /// Keeps the series title equal to the chosen variable label once construction is over;
        /// does nothing for a channel without a series.
        /// </summary>
        private void RecorderChannelsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRecorderVariableLabel" && FixDivLineSeries != null)
            {
                FixDivLineSeries.Title = SelectedRecorderVariableLabel;
            }
        }
        
        /// <summary>
        /// Channel 0 starts selected; every other channel starts unselected.
        /// </summary>
        private void InitChannel()
        {
            if (_channelProxy != null)
            {
                IsChannelSelected = _channelProxy.ChannelIndex == 0;
                ChannelIndex = _channelProxy.ChannelIndex;
            }
        }

        private void InitRecorderVariableList()
        {
            if (_channelProxy != null)
            {
                InitRecorderVariableList(_channelProxy.Variables);
            }
        }

        private void InitRecorderVariableList(IEnumerable<DataRecorderChannelVariableProxy> variables)
        {
            if (_channelProxy != null)
            {
                // Variables are matched against the proxy's active variable with ==, and a null
                // active variable matches nothing.
                var currActiveVariable = _channelProxy.ActiveVariable;
                // Starts at 1 because position 0 holds the none placeholder. Example: variables X
                // and Y with Y active give [none, X, Y], so the selected index becomes 2 and the
                // label "Y".
                var index = 1;
                // The placeholder is marked selected even when a real variable is active, so two
                // entries can carry IsSelected at once.
                RecorderVariables = new ObservableCollection<RecorderVariableViewModel>{new RecorderVariableViewModel{Label = LabelNone, IsSelected = true}};
                foreach (var variable in variables)
                {
                    var currVariableIsActive = currActiveVariable != null && variable == currActiveVariable;
                    RecorderVariables.Add(new RecorderVariableViewModel
                    {
                        Label = variable.Label,
                        IsSelected = currVariableIsActive,
                        Variable = variable
                    });
                    if (currVariableIsActive)
                    {
                        SelectedRecorderVariableIndex = index;
                        SelectedRecorderVariableLabel = variable.Label;
                    }
                    index++;
                }
                // Still 0 means no variable matched, so the label falls back to the none text.
                if (SelectedRecorderVariableIndex == 0)
                {
                    SelectedRecorderVariableLabel = LabelNone;
                }
            }
        }

        /// <summary>
        /// Without a series the checked flag stays false and FixDivLineSeries stays null.
        /// </summary>
        private void InitChannelCheckedFlag(FixDivLineSeries series)
        {
            if (series != null)
            {
                _fixDivLineSeries = series;
                this.IsChecked = series.IsVisible;
            }
        }
        #endregion
        /// <summary>
        /// Finds the entry by label, not by index. The first entry with an equal label wins, and
        /// null comes back when the list was never built or nothing matches. With a null none text,
        /// a null selected label matches the placeholder.
        /// </summary>
        public RecorderVariableViewModel GetSelectedVariable()
        {
            RecorderVariableViewModel result = null;
            if (RecorderVariables == null)
            {
                return result;
            }
            foreach (var recorderVariable in RecorderVariables)
            {
                if (recorderVariable.Label == SelectedRecorderVariableLabel)
                {
                    result = recorderVariable;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears only the proxy's active variable; the variable list and the selected index and
        /// label here are left as they are.
        /// </summary>
        public void ResetActiveVariable()
        {
            if (_channelProxy != null)
                _channelProxy.ActiveVariable = null;
        }
    }
}
