/*
 * Code-behind for a WPF view that derives from ToolView and adds no logic beyond loading its
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.CommandAnalyzer
{
    /// <summary>
    /// Interaction logic for CommandAnalyzerView.xaml
    /// </summary>
    public partial class CommandAnalyzerView : ToolView
    {
        public CommandAnalyzerView()
        {
            // Builds the element tree declared in the paired XAML, so any x:Name fields are null
            // until this call completes.
            InitializeComponent();
        }
    }
}
