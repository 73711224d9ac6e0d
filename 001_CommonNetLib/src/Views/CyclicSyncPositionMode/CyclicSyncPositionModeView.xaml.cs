/*
 * Code-behind for a WPF view derived from ToolView; construction only loads the markup from the
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.CyclicSyncPositionMode
{
    /// <summary>
    /// Interaction logic for CyclicSyncPositionModeView.xaml
    /// </summary>
    public partial class CyclicSyncPositionModeView : ToolView
    {
        public CyclicSyncPositionModeView()
        {
            // Must run first in the constructor, because it creates the XAML-declared controls and
            // assigns any named element fields.
            InitializeComponent();
        }
    }
}
