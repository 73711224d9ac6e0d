using System;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;
using CommonNetLib.Views.BaseClasses.ViewModelMapping;

namespace CommonNetLib.Views.BaseClasses.Tool
{
    /// <summary>
    /// Base of the tool views; their view model is their DataContext. The host's window has no
    /// application resources, so the view merges the library's Generic.xaml for the templates,
    /// styles and strings its panels name; it registers the dialog services before the panels'
    /// view models, which resolve them, are bound.
    /// </summary>
    public class ToolView : UserControl
    {
        public ToolView()
        {
            ServiceLocator.RegisterSingleton<IDialogService, DialogService>();
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, WindowViewModelMappings>();
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.Relative) });
        }
    }
}
