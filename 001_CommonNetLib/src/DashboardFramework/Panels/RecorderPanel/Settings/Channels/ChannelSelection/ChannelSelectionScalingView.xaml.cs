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
   }
}
