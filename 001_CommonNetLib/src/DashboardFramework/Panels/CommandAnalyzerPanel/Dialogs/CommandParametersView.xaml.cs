/*
 * Code-behind for a WPF view deriving from CommandParametersWindowView; its constructor only loads
 * the XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs
{
    /// <summary>
    /// Interaction logic for CommandParametersView.xaml
    /// </summary>
    public partial class CommandParametersView : CommandParametersWindowView
    {
        public CommandParametersView()
        {
            // This builds the controls declared in the paired XAML, so any code using those
            // controls must run after this call.
            InitializeComponent();
        }
    }
}
