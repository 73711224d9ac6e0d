/*
 * Code-behind for the main installer window. The constructor registers the dialog service, builds
 * the XAML, matches the maximize and restore buttons to the window state, binds the view model and
 * connects window lifetime events to it. Closing lets the view model cancel the close, Closed runs
 * its CloseCommand, and Loaded calls its Show. Title-bar clicks and state changes go to window
 * extension methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerNetLib.Views.Common;

namespace ProductBootstrapperUI.Views
{
    public partial class InstallerView
    {
        #region Constructors - Destruction

        public InstallerView(InstallerViewModel viewModel)
        {
            ServiceLocator.RegisterSingleton<IDialogService, DialogService>();

            InitializeComponent();

            // Done once here so the buttons match the starting state; Window_StateChanged keeps
            // them in step afterwards.
            this.RefreshMaximizeRestoreButton(MaximizeButton, RestoreButton);

            DataContext = viewModel;

            Closing += (sender, e) => { viewModel.AppCloseRequested(sender, e); };
            // After the window has closed, the view model's CloseCommand runs with this window as
            // parameter; its handler invokes shutdown on the bootstrapper manager.
            Closed += (e, o) => Close(viewModel);
            Loaded += (sender, e) => { viewModel.Show(); };
        }
        #endregion

        #region Closing

        private void Close(InstallerViewModel viewModel)
        {
            viewModel.CloseCommand.Execute(this);
        }

        #endregion

        #region Core events handling

        private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            this.MinimizeWindow();
        }

        private void OnMaximizeRestoreButtonClick(object sender, RoutedEventArgs e)
        {
            this.ToggleWindowState();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        #endregion

        #region State processing

        private void Window_StateChanged(object sender, EventArgs e)
        {
            this.RefreshMaximizeRestoreButton(MaximizeButton, RestoreButton);
        }

        #endregion

        #region Additional methods

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Runs after the base call, at the point where WPF has created the window's native
            // source.
            this.InitializeSource(e);
        }

        #endregion
    }
}
