/*
 * Label column view model for one recorder channel that defines no members of its own, so
 * everything it does is inherited from the shared column base class.
 */
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   public class RecorderChannelLabelViewModel : RecorderChannelColumnViewModel
   {
      #region construction and destruction --------------------------------------------------------------

      /// <summary>
      /// Passes the selected variable's view model and the owning channels view model straight to
      /// the base constructor without keeping any extra state here.
      /// </summary>
      public RecorderChannelLabelViewModel(ChannelSelectionVariableViewModel variableViewModel, RecorderChannelsViewModel recorderChannelsViewModel)
         : base(variableViewModel, recorderChannelsViewModel)
      {
      }

      #endregion
   }
}
