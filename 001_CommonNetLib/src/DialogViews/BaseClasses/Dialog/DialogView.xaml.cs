using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Globalization;
using System.Threading;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;
using CommonNetLib.Views.BaseClasses.ViewModelMapping;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.DialogViews.BaseClasses.Dialog;
using CommonNetLib.HelpFramework.Interfaces;

namespace CommonNetLib.DialogViews.BaseClasses.Dialog
{
    /// <summary>
    /// Provides base functionality for the xaml files included in coredlg.
    /// </summary>
    public class DialogView : UserControl, IHelpSinkProviderView
    {
        /// <summary>
        /// The host's window has no application resources, so the view merges the library's
        /// Generic.xaml for the templates, styles and strings its pages name.
        /// </summary>
        public DialogView()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.Relative) });
        }

        /// <summary>
        /// Gets or sets the parent window handle. Used for pveselements level wizards.
        /// </summary>
        public IntPtr ParentWindowHandle { get; set; }

        /// <summary>
        /// <see cref="IHelpSinkProviderView.ShowHelp"/>
        /// </summary>
        public void ShowHelp(uint helpId)
        {
            // A DataContext of another type throws InvalidCastException; only a null DataContext
            // is skipped.
            DialogViewModel viewModel = (DialogViewModel)this.DataContext;
            if (viewModel != null)
            {
                viewModel.ShowHelpCommand.Execute(helpId);
            }
        }

        /// <summary>
        /// <see cref="IHelpSinkProviderView.RefreshDynamicHelp"/>
        /// </summary>
        public void RefreshDynamicHelp(uint helpId)
        {
            DialogViewModel viewModel = (DialogViewModel)this.DataContext;
            if (viewModel != null)
            {
                viewModel.RefreshDynamicHelpCommand.Execute(helpId);
            }
        }
        /// <summary>
        /// Calls InitializeComponent() if this exists. This is needed due to the fact that 
        /// the WPF-based user control does not implements initialize component at design time and
        /// throws the system wide exception in the case a non existent init function is called
        /// from the code behind bytes - CLR initialize comp methods doesn't work.
        /// </summary>
        private void CallInitializeComponent()
        {
            MethodInfo mi = this.GetType().GetMethod("InitializeComponent", new Type[] { });
            if (mi != null)
            {
                mi.Invoke(this, null);
            }
        }

        /// <summary>
        /// Initializes the correct communicated language.
        /// </summary>
        public void InitializeComponent(string langCode)
        {
            CultureInfo culture = new CultureInfo(langCode);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            /// If this is not the first time that this object is called then its not an error condition
            ServiceLocator.RegisterSingleton<IDialogService, DialogService>();
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, WindowViewModelMappings>();

            CallInitializeComponent();
        }
    }
}
