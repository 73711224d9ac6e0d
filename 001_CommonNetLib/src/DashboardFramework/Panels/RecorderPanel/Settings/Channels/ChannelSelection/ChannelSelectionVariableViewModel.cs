/*
 * Holds the per-channel lists that the recorder panel's channel selection view binds to, and
 * passes user actions on them to the panel and scaling view models. AddChannel appends each
 * channel to three collections: the channel item, a check box model and a column model whose type
 * depends on Mode. When the list box selection moves to a different channel, the index is stored
 * and the scaling view model and panel are refreshed for that channel. RecorderPanelViewModel,
 * ChannelSelectionViewModel and ScalingViewModel are assigned from outside and must be set before
 * the members that dereference them are used.
 */
using System;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection
{
    public class ChannelSelectionVariableViewModel : ViewModelBase
    {
        /// <summary>
        /// Mode always returns SearchMode, so IsReadOnly is true and AddChannel creates search
        /// column models.
        /// </summary>
        public ChannelSelectionMode Mode => ChannelSelectionMode.SearchMode;

        public bool IsReadOnly => Mode == ChannelSelectionMode.SearchMode;


        public RecorderPanelViewModel RecorderPanelViewModel { get; set; }

        public ChannelSelectionViewModel ChannelSelectionViewModel
        {
            get;
            set;
        }

        public ChannelSelectionScalingViewModel ScalingViewModel { get; set; }        

        /// <summary>
        /// Check Box Items
        /// </summary>
        public ObservableCollection<RecorderChannelCheckBoxViewModel> ChannelCheckBoxViewModels { get; set; }

        /// <summary>
        /// Column Items
        /// </summary>
        public ObservableCollection<RecorderChannelColumnViewModel> ChannelColumnViewModels { get; set; }

        /// <summary>
        /// Items of the list view of the channel selection
        /// </summary>
        public ObservableCollection<RecorderChannelsViewModel> ChannelItems { get; set; }

        /// <summary>
        /// Starts at 0, so if the first channel picked has index 0, OnChannelSelectedCommand sees
        /// no change and leaves the scaling controls as they are.
        /// </summary>
        private uint _selectedChannelIndex;
        /// <summary>
        /// Index of the selected channel
        /// </summary>
        public uint SelectedChannelIndex
        {
            get { return _selectedChannelIndex; }
            // Setting the index here raises no property change and does not refresh the scaling
            // parameters; only OnChannelSelectedCommand does that.
            set { _selectedChannelIndex = value; }
        }

        private ICommand _channelSelectedCommand;
        public ICommand ChannelSelectedCommand
        {
            get
            {
                // The command is created on first access and reused; its can-execute check always
                // returns true.
                return _channelSelectedCommand ??
                       (_channelSelectedCommand =
                           new DelegateCommand<RoutedEventArgs>(
                               OnChannelSelectedCommand, (e) => true));
            }
        }

        /// <summary>
        /// If the scaling values should be updated without raising the property changes
        /// </summary>
        public bool InternalUpdate
        {
            // Forwards to ScalingViewModel, so reading or writing this throws if ScalingViewModel
            // is not yet assigned.
            get { return ScalingViewModel.InternalUpdate; }
            set { ScalingViewModel.InternalUpdate = value; }
        }



        /// <summary>
        /// Only the three collections are created here; the three view model references stay null
        /// until set from outside.
        /// </summary>
        public ChannelSelectionVariableViewModel()
        {
            ChannelItems = new ObservableCollection<RecorderChannelsViewModel>();
            ChannelCheckBoxViewModels = new ObservableCollection<RecorderChannelCheckBoxViewModel>();
            ChannelColumnViewModels = new ObservableCollection<RecorderChannelColumnViewModel>();
        }

        /// <summary>
        /// Event handler if the selection of a channel in the list box is changed
        /// </summary>
        private void OnChannelSelectedCommand(RoutedEventArgs e)
        {
            // Events whose source is not a Selector, or whose selected item is not a column view
            // model, are ignored.
            if (e != null)
            {
                if (e.Source is Selector selector)
                {
                    if (selector.SelectedItem is RecorderChannelColumnViewModel channelViewModel)
                    {
                        // Reselecting the channel that is already selected does nothing, so its
                        // scaling values are not reloaded.
                        if (_selectedChannelIndex != channelViewModel.ChannelIndex)
                        {
                            // Update the setting controls for the channels
                            _selectedChannelIndex = channelViewModel.ChannelIndex;
                            // The label is set before the parameters are reloaded, so the scaling
                            // view names the channel whose values follow.
                            ScalingViewModel.SelectedChannelLabel = channelViewModel.SelectedRecorderVariableLabel;
                            UpdateSelectedChannelParameters();
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Reloads scale, offset, autoscale and min/max for the stored index, asks the panel to
        /// update that line series' axis values with false as the second argument, and begins
        /// tracking scaling and offset changes last.
        /// </summary>
        private void UpdateSelectedChannelParameters()
        {
            // Update scaling parameters
            ScalingViewModel.UpdateChannelScaleParameter(_selectedChannelIndex);
            ScalingViewModel.UpdateChannelOffsetParameter(_selectedChannelIndex);
            ScalingViewModel.UpdateChannelAutoscale(_selectedChannelIndex);
            ScalingViewModel.UpdateChannelMinMaxScaling(_selectedChannelIndex);
            RecorderPanelViewModel.UpdateLineSerieMinMaxAxisValues(_selectedChannelIndex, false);

            ScalingViewModel.TrackScalingOffsetScaleChanges(_selectedChannelIndex);
        }

        /// <summary>
        /// Each call appends one entry to every collection, so the nth check box and column model
        /// belong to the nth channel item; both models receive this view model.
        /// </summary>
        public void AddChannel(RecorderChannelsViewModel recorderChannelsViewModel)
        {
            // Add the list item
            ChannelItems.Add(recorderChannelsViewModel);
            // Add the GUI visualisation elements
            ChannelCheckBoxViewModels.Add(new RecorderChannelCheckBoxViewModel(this, recorderChannelsViewModel));
            if (Mode == ChannelSelectionMode.ComboMode)
            {
                ChannelColumnViewModels.Add(new RecorderChannelComboViewModel(this, recorderChannelsViewModel));
            }
            else if (Mode == ChannelSelectionMode.SearchMode)
            {
                ChannelColumnViewModels.Add(new RecorderChannelSearchViewModel(this, recorderChannelsViewModel));
            }
        }

        /// <summary>
        /// Unlike DeleteAllChannels, this keeps every channel and only resets each item's active
        /// variable.
        /// </summary>
        public void ReleaseAllChannels()
        {
            ResetActiveVariables();
        }

        /// <summary>
        /// Delete all channels 
        /// </summary>
        public void DeleteAllChannels()
        {
            // All three collections are cleared together, so they stay the same length for
            // AddChannel's position pairing; any exception is caught and ignored.
            try
            {
                ChannelItems.Clear();
                ChannelCheckBoxViewModels.Clear();
                ChannelColumnViewModels.Clear();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Checks if the control is initialized
        /// </summary>
        public bool AreChannelsInitialized()
        {
            // False when the list is null or empty; true once AddChannel has run at least once.
            bool result = false;

            if (ChannelItems != null)
            {
                result = ChannelItems.Count > 0;
            }

            return result;
        }

        /// <summary>
        /// Reset all active variable toggle button status
        /// </summary>
        public void ResetActiveVariables()
        {
            // Reset all Channel Check Box View Model Toggle Buttons
            if (ChannelItems != null)
            {
                foreach (RecorderChannelsViewModel channelItem in ChannelItems)
                {
                    channelItem.ResetActiveVariable();
                }
            }
        }

        public void EnableChannelsSelection(bool enable)
        {
            // Sets the same flag on every channel item, enabling or disabling selection for all of
            // them at once.
            foreach (RecorderChannelsViewModel channelItem in ChannelItems)
            {
                channelItem.IsSelectionEnabled = enable;
            }
        }

        public void SetChannelChecked(uint channelIndex, bool isChecked)
        {
            // While InternalUpdate is true, check changes are not passed to the panel; if
            // RecorderPanelViewModel is null, nothing happens.
            if (!InternalUpdate)
            {
                RecorderPanelViewModel?.OnShowChannel(isChecked, channelIndex);
            }

        }

        public void SetSelectedVariable(uint channelIndex, RecorderVariableViewModel variable)
        {
            // Passes the channel index and the chosen variable on to ChannelSelectionViewModel.
            ChannelSelectionViewModel.OnRecorderVariableChanged(channelIndex, variable);
        }


        /// <summary>
        /// Checks if any channel other than the selected one in the list box is not none
        /// </summary>
        public bool IsAnyChannelsNotNone()
        {
            // For channels 0, 1 and 2 with channel 1 selected, the result is true only if channel
            // 0 or 2 has a variable index other than 0; the selected channel's own variable is not
            // checked.
            bool result = false;

            if (ChannelItems != null)
            {
                foreach (RecorderChannelsViewModel channelItem in ChannelItems)
                {
                    // Is the list view not none (==0) and is the channel not the selected channel
                    if (channelItem.ChannelIndex != _selectedChannelIndex)
                    {
                        if (0 != channelItem.SelectedRecorderVariableIndex)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
    }
}
