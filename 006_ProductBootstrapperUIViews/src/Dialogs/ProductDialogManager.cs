/*
 * Supplies the product bootstrapper's dialog manager: on top of the base DialogManager it builds
 * the splash screen view and, lazily, the main installer view and its view model, then switches
 * from the splash screen to the main window. The view model is created on the first read of
 * InstallerViewModel and kept. The view, ChangeView, UpdateModel and ExecutePostGuiStartActions
 * all use that same instance. ChangeView initializes the view model before it hides the splash
 * screen and shows the main view, and it attaches the caller's handler to the view's Loaded event.
 * Building either view registers ProductInstallerDialogViewModelMappings as the window/view-model
 * mapping singleton in the service locator.
 */
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Interfaces;
using InstallerBL.Views.Dialogs;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
// ReSharper disable LocalizableElement


namespace ProductBootstrapperUI.Views.Dialogs
{
    public class ProductDialogManager: DialogManager
    {
        /// <summary>
        /// Backing fields are filled on the first read of the matching property and stay null until
        /// then.
        /// </summary>
        private InstallerView _installerView;
        private InstallerViewModel _installerViewModel;

        /// <summary>
        /// Passes the shared arguments to the base manager and keeps the language manager and
        /// bundle helper only to build the installer view model.
        /// </summary>
        public ProductDialogManager(IErrorManager errorManager, IErrorManagerEvents errorManagerEvents, ApplicationDispatcher applicationDispatcher, IBootstrapperManager bootstrapperManager, string infoString, string name, LaunchAction action, string version, string bootstrapperShortName, 
            ILanguageManager languageManager, BundleHelper bundleHelper) : base(errorManager, errorManagerEvents, applicationDispatcher, bootstrapperManager, infoString,name, action, version, bootstrapperShortName)
        {
            this.LanguageManager = languageManager;
            this.BundleHelper = bundleHelper;
        }

        private InstallerViewModel InstallerViewModel
        {
            // Built on the first read and reused after that, so the view and every later call work
            // with the same instance.
            get => this._installerViewModel ??= this.CreateInstallerViewModel();
        }

        private InstallerView InstallerView
        {
            // The first read builds the view, and building it reads InstallerViewModel, which
            // creates the view model if nothing has yet.
            get => this._installerView ??= this.CreateInstallerView();
        }

        private ILanguageManager LanguageManager { get; }

        private BundleHelper BundleHelper { get; }

        protected override SplashScreenView CreateSplashScreenView()
        {
            SplashScreenView splashScreenView = new SplashScreenView(this.SplashScreenViewModel);
            // The mapping singleton is registered right after the splash view is built, and
            // CreateInstallerView registers the same mapping.
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, ProductInstallerDialogViewModelMappings>();

            return splashScreenView;
        }

        /// <summary>
        /// Virtual, so a derived manager can supply its own view model; before constructing it, the
        /// method logs the calling method, the thread and a one-line stack trace.
        /// </summary>
        protected virtual InstallerViewModel CreateInstallerViewModel()
        {
            this.LogMessageCreateInstallerViewModel(MethodBase.GetCurrentMethod()?.Name);

            return new InstallerViewModel(this.ErrorManagerEvents, this.BootstrapperManager, this.LanguageManager, this.BundleHelper); ;
        }

        protected virtual InstallerView CreateInstallerView()
        {
            InstallerView view = new InstallerView(InstallerViewModel);
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, ProductInstallerDialogViewModelMappings>();

            return view;
        }

        public override void ChangeView(RoutedEventHandler onViewLoaded)
        {
            this.LogMessageChangeView(MethodBase.GetCurrentMethod()?.Name);
            // The view model is initialized before the window is shown; if no earlier call created
            // it, this first read does.
            this.InstallerViewModel.InitializeView();

            this.UpdateSplashScreen(false);
            this.HideSplashScreen();

            // The main window is shown only after the splash screen has been updated and hidden.
            this.ShowMainView(onViewLoaded);
        }

        private void ShowMainView(RoutedEventHandler onViewLoaded)
        {
            this.MainView = this.InstallerView;
            // The handler is attached before Show so it is in place when the window loads; each
            // call adds it again to the same cached view.
            this.InstallerView.Loaded += onViewLoaded;
            this.InstallerView.Show();
        }

        public override void UpdateModel()
        {
            this.InstallerViewModel.UpdateModel();
        }

        public override void ExecutePostGuiStartActions()
        {
            this.InstallerViewModel.ExecutePostGuiStartActions();
        }
 
        private void LogMessageCreateInstallerViewModel(string methodName)
        {
            string message1 = this.GetClassMethodInfo(methodName);
            // Environment.StackTrace spans many lines, so it is collapsed into one to keep the log
            // entry on a single line next to the thread id and name.
            string stackTrace = WixLogger.GetStringAsOneLineString(Environment.StackTrace);
            string message = $"Instantiate root view model InstallerViewModel via thread #{Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}' StackTrace: {stackTrace}";
            WixLogger.Info(message1, message);
        }

        private void LogMessageChangeView(string methodName)
        {
            string message = ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
            WixLogger.Info(message, "ChangeView Called");
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
        }
    }
}
