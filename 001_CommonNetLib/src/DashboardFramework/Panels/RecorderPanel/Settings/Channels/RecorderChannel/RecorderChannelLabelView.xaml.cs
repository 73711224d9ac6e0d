/*
 * Code-behind for a user control whose layout and bindings live entirely in its XAML; the
 * constructor only loads that markup.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel
{
   public partial class RecorderChannelLabelView : UserControl
   {
      public RecorderChannelLabelView()
      {
         this.InitializeComponent();
      }
   }
}
