/*
 * Registers IDialogService and IWindowViewModelMappings as singletons with the service locator and
 * then builds the tree view's XAML content.
 */
using System.Windows.Controls;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;
using CommonNetLib.Views.BaseClasses.ViewModelMapping;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel
{
    public partial class CommandAnalyzerPanelTreeView : UserControl
    {
        public CommandAnalyzerPanelTreeView()
        {
            // Registration runs before InitializeComponent, so it happens before any XAML-created
            // element is constructed.
            ServiceLocator.RegisterSingleton<IDialogService, DialogService>();
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, WindowViewModelMappings>();

            InitializeComponent();
        }
    }
}
