using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection
{
   public partial class ChannelSelectionScalingView : UserControl
   {
      #region construction and destruction --------------------------------------------------------------

      public ChannelSelectionScalingView()
      {
         // MinMaxGrid is null until this runs, so use it only afterwards.
         this.InitializeComponent();
      }

      #endregion

      // Hands the click on to the command in the sender's Tag (the autoscale command reads the check box from e.Source).
      private void OnCommandClick(object sender, RoutedEventArgs e)
      {
         PanelTemplates.ExecuteTagCommand(sender, e);
      }
   }
}
