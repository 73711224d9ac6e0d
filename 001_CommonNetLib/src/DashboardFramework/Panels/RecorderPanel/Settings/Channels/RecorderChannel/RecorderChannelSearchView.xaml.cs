/*
 * Code-behind for a search user control with no logic of its own; the constructor only loads the
 * XAML layout.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   public partial class RecorderChannelSearchView : UserControl
   {
      public RecorderChannelSearchView()
      {
         this.InitializeComponent();
      }
   }
}
