/*
 * Code-behind for a WPF view derived from ToolView, whose only behaviour is loading its layout
 * from the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.CyclicSyncTorqueMode
{
    /// <summary>
    /// Interaction logic for CyclicSyncTorqueModeView.xaml
    /// </summary>
    public partial class CyclicSyncTorqueModeView : ToolView
    {
        public CyclicSyncTorqueModeView()
        {
            // Loads and connects the XAML-declared elements; code touching named elements before
            // this call would find them null.
            InitializeComponent();
        }
    }
}
