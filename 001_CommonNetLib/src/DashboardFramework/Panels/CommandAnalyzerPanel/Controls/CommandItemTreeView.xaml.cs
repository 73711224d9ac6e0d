/*
 * WPF user control whose constructor loads the layout declared in its paired XAML.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls
{
    public partial class CommandItemTreeView : UserControl
    {
        public CommandItemTreeView()
        {
            // Without this call, none of the XAML-declared child elements are created.
            InitializeComponent();
        }
    }
}
