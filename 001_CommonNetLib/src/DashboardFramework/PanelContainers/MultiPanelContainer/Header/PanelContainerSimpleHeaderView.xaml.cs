/*
 * Code-behind for a plain WPF header control with no logic of its own; its constructor only loads
 * the paired XAML.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header
{
    public partial class PanelContainerSimpleHeaderView : UserControl
    {
        public PanelContainerSimpleHeaderView()
        {
            InitializeComponent();
        }                            
    }
}
