/*
 * Code-behind for a WPF view derived from ToolView; it only loads the content defined in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.CyclicSyncVelocityMode
{
    /// <summary>
    /// Interaction logic for CyclicSyncVelocityModeView.xaml
    /// </summary>
    public partial class CyclicSyncVelocityModeView : ToolView
    {
        public CyclicSyncVelocityModeView()
        {
            // Creates the controls from the paired XAML and sets any x:Name fields, which stay
            // null before this call.
            InitializeComponent();
        }
    }
}
