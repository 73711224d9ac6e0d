using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   /// <summary>
   /// Combo box column of a channel (ComboMode): the drop-down lists RecorderVariables and selects
   /// through VariableSelectionChangedCommand, all of it in RecorderChannelColumnViewModel.
   /// </summary>
   public class RecorderChannelComboViewModel : RecorderChannelColumnViewModel
   {
      public RecorderChannelComboViewModel(ChannelSelectionVariableViewModel variableViewModel, RecorderChannelsViewModel recorderChannelsViewModel)
         : base(variableViewModel, recorderChannelsViewModel)
      {
      }
   }
}
