/*
 * Coordinates the recorder panel's channel settings by splitting state between two lazily created
 * child models. The variable model holds the selected channel index and the channel rows. The
 * scaling model holds the selected label and the scale, offset and min/max values. A new variable
 * choice goes through OnRecorderVariableChanged, which updates both children, the panel's series
 * and axes, and then the parent settings model. AddChannel builds a row for each channel proxy and
 * loads scaling into the scaling model only for the selected channel; the remaining public methods
 * forward to one child.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.Common;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels
{
    public class ChannelSelectionViewModel : UiElementViewModel
    {
        #region Private variables

        /// <summary>
        /// Created on the first read of VariableViewModel or ScalingViewModel; whichever is read
        /// first creates both.
        /// </summary>
        private ChannelSelectionVariableViewModel _variableViewModel;
        private ChannelSelectionScalingViewModel _scalingViewModel;

        #endregion

        #region Constructor

        public ChannelSelectionViewModel(RecorderPanelViewModel recorderPanelViewModel, int priority)
        : base("ChannelSelectionViewModel", priority)
        {
            RecorderPanelViewModel = recorderPanelViewModel;
        }

        #endregion

        #region Properties

        public RecorderPanelViewModel RecorderPanelViewModel { get; }

        public ChannelSelectionVariableViewModel VariableViewModel
        {
            get
            {
                // The two lazy getters reference each other, so each stores its field before
                // linking the other, and both models end up linked to the same instances.
                if (_variableViewModel == null)
                {
                    _variableViewModel = new ChannelSelectionVariableViewModel {RecorderPanelViewModel = RecorderPanelViewModel, ChannelSelectionViewModel = this};
                    _variableViewModel.ScalingViewModel = ScalingViewModel;
                }
                return _variableViewModel;
            }
        }

        public ChannelSelectionScalingViewModel ScalingViewModel
        {
            get
            {
                if (_scalingViewModel == null)
                {
                    // The scaling model gets the panel and the variable model but, unlike the
                    // variable model, no back reference to this instance.
                    _scalingViewModel = new ChannelSelectionScalingViewModel {RecorderPanelViewModel = RecorderPanelViewModel};
                    _scalingViewModel.VariableViewModel = VariableViewModel;
                }
                return _scalingViewModel;
            }
        }

        /// <summary>
        /// The index and the label of the selection live in different children, so reading or
        /// writing either one here also forces both children into existence.
        /// </summary>
        private uint SelectedChannelIndex
        {
            get { return VariableViewModel.SelectedChannelIndex; }
            set { VariableViewModel.SelectedChannelIndex = value; }
        }

        private string SelectedChannelLabel
        {
            get { return ScalingViewModel.SelectedChannelLabel; }
            set { ScalingViewModel.SelectedChannelLabel = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Acts only when the channel or the label differs from the current selection. Example:
        /// with channel 2 showing "A", an event for channel 2 with "B" first removes series 2, then
        /// selects "B". An event for channel 3 with "A" skips the removal and just moves the
        /// selection to 3.
        /// </summary>
        public void OnRecorderVariableChanged(uint channelIndex, RecorderVariableViewModel recorderVariableViewModel)
        {
            if (SelectedChannelIndex != channelIndex || SelectedChannelLabel != recorderVariableViewModel.Label)
            {
                if (SelectedChannelIndex == channelIndex && SelectedChannelLabel != recorderVariableViewModel.Label)
                {
                    RecorderPanelViewModel.RemoveChannelSeries(channelIndex);
                }
                SelectedChannelIndex = channelIndex;
                SelectedChannelLabel = recorderVariableViewModel.Label;
                // A channel set to the none label is stored but not shown.
                if (!ScalingViewModel.IsLabelNone())
                    RecorderPanelViewModel.OnShowChannel(true, channelIndex);
                UpdateChannelParameters(channelIndex);
                // Without a SettingsViewModel parent, both the settings notification and the
                // footer's start flag update are skipped.
                var settingsViewModel = Parent as SettingsViewModel;
                if (settingsViewModel != null)
                {
                    settingsViewModel.OnRecorderVariableChanged(new GenericEventArgs<RecorderVariableViewModel>(recorderVariableViewModel));
                    // Start availability is recomputed after the parent has seen the new variable.
                    RecorderPanelViewModel.FooterViewModel.StartSupported = settingsViewModel.CanSamplingBeStarted();
                }
            }
        }

        /// <summary>
        /// True when the variable model reports a non-none channel; otherwise falls back to whether
        /// the scaling model's selected channel is not none.
        /// </summary>
        public bool IsAnyChannelsNotNone()
        {
            var res = VariableViewModel.IsAnyChannelsNotNone();
            if (!res)
            {
                res = !ScalingViewModel.IsSelectedChannelNone();
            }
            return res;
        }

        /// <summary>
        /// Returns false for a null proxy, a null series, a channel other than the selected one, or
        /// a proxy with no active variable. Otherwise it returns what the min/max scaling update
        /// reports.
        /// </summary>
        public bool AddChannel(DataRecorderChannelProxy channelProxy, FixDivLineSeries serie)
        {
            var result = false;

            if (channelProxy != null)
            {
                var channelViewModel = new RecorderChannelsViewModel(RecorderPanelViewModel, this,
                    channelProxy, serie);

                VariableViewModel.AddChannel(channelViewModel);

                // Only the currently selected channel loads its scaling values into
                // the scaling view.
                if (serie != null && SelectedChannelIndex == channelProxy.ChannelIndex)
                {
                    SelectedChannelIndex = channelProxy.ChannelIndex;
                    SelectedChannelLabel = serie.Title;

                    // Order: scale, offset and autoscale first, then min/max (only with an active
                    // variable), then the axis refresh, and change tracking last.
                    ScalingViewModel.UpdateChannelScaleParameter(channelProxy.ChannelIndex);
                    ScalingViewModel.UpdateChannelOffsetParameter(channelProxy.ChannelIndex);
                    ScalingViewModel.UpdateChannelAutoscale(channelProxy.ChannelIndex);
                    if (channelProxy.ActiveVariable != null)
                        result = ScalingViewModel.UpdateChannelMinMaxScaling(channelProxy.ChannelIndex);

                    RecorderPanelViewModel.UpdateLineSerieMinMaxAxisValues(channelProxy.ChannelIndex, false);

                    ScalingViewModel.TrackScalingOffsetScaleChanges(channelProxy.ChannelIndex);
                }
            }
            return result;
        }

        public void ReleaseAllChannels()
        {
            VariableViewModel.ReleaseAllChannels();
        }
        
        public void DeleteAllChannels()
        {
            VariableViewModel.DeleteAllChannels();
        }

        public bool AreChannelsInitialized()
        {
            return VariableViewModel.AreChannelsInitialized();
        }

        public void EnableChannelsSelection(bool enable)
        {
            VariableViewModel.EnableChannelsSelection(enable);
        }

        public void ResetActiveVariables()
        {
            VariableViewModel.ResetActiveVariables();
        }

        public void UpdateChannel(uint channelIndex)
        {
            ScalingViewModel.UpdateChannel(channelIndex);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called after a selection change; refreshes the scaling model for the channel, then the
        /// panel's axis values with the flag set to true, unlike the false used in AddChannel.
        /// </summary>
        private void UpdateChannelParameters(uint channelIndex)
        {
            UpdateChannel(channelIndex);

            RecorderPanelViewModel?.UpdateLineSerieMinMaxAxisValues(channelIndex, true);
        }

        #endregion
    }
}
