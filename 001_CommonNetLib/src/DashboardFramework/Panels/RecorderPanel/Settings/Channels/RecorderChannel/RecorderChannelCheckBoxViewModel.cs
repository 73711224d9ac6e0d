/*
 * Check box column of one recorder channel whose checked state lives in the shared
 * RecorderChannelsViewModel. IsChecked reads and writes that state. Each PropertyChanged for
 * IsChecked from that view model is forwarded to the variable view model with this column's
 * ChannelIndex.
 */
using System.ComponentModel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   /// <summary>
   /// Check box of a channel: checking it shows the channel's curve, unchecking hides it (through
   /// ChannelSelectionVariableViewModel.SetChannelChecked, which skips internal updates).
   /// </summary>
   public class RecorderChannelCheckBoxViewModel : RecorderChannelColumnViewModel
   {
      public RecorderChannelCheckBoxViewModel(ChannelSelectionVariableViewModel variableViewModel, RecorderChannelsViewModel recorderChannelsViewModel)
         : base(variableViewModel, recorderChannelsViewModel)
      {
         recorderChannelsViewModel.PropertyChanged += OnRecorderChannelPropertyChanged;
      }

      public bool IsChecked
      {
         get { return RecorderChannelsViewModel.IsChecked; }
         set { RecorderChannelsViewModel.IsChecked = value; }
      }

      private void OnRecorderChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // nameof(IsChecked) matches the name of RecorderChannelsViewModel's own IsChecked
         // property, so only changes to the checked state are forwarded.
         if (e.PropertyName == nameof(IsChecked))
         {
            VariableViewModel.SetChannelChecked(ChannelIndex, IsChecked);
         }
      }
   }
}
