/*
 * View model behind the installer window. The constructor reads the launch action and selected
 * product from the bootstrapper manager, and a ProductsViewModel is built lazily from those
 * values. InitializeView must run before installation events are handled: it initializes the
 * products view model and subscribes to its installation-action event, which resets the error
 * manager. UpdateModel refreshes the manager's product lists before rebuilding product view
 * models. Closing depends on IsInstallerRunning: AppCloseRequested cancels a window close while an
 * installation runs, and CloseCommand invokes shutdown.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Common;
using InstallerBL.Interfaces.Events;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductBootstrapperUI.Views.BaseClasses;
using ProductBootstrapperUI.Views.Products;
using ProductBootstrapperUI.Views.Products.Events;

namespace ProductBootstrapperUI.Views
{
    public class InstallerViewModel : InstallerViewViewModel
    {
        #region Fields

        /// <summary>
        /// Created on first access of ProductsViewModel from the values captured in the
        /// constructor.
        /// </summary>
        private ProductsViewModel _productsViewModel;
        private ICommand _closeCommand;

        #endregion


        #region Constructors - Creation - Destruction

        public InstallerViewModel(IErrorManagerEvents errorManagerEvents,
                                            IBootstrapperManager bootstrapperManager,
                                            ILanguageManager languageManager,
                                            BundleHelper bundleHelper) : base(errorManagerEvents, bootstrapperManager, languageManager)
        {
#pragma warning disable CA2000 // Dispose objects before losing scope - bootstrapperManager is disposed on application exit
            // The launch action and product id are read once here, so the ProductsViewModel built
            // from them does not see later changes in the manager.
            LaunchAction = bootstrapperManager.LaunchAction;
#pragma warning restore CA2000 // Dispose objects before losing scope
            SelectedProductUid = bootstrapperManager.SelectedProductUid;
            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod()?.Name,
                           $" InstallerViewModel instantiating in thread #{Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}' SelectedProductUid = {SelectedProductUid}");

            BundleHelper = bundleHelper;
        }

        #endregion

        #region Properties

        private LaunchAction LaunchAction { get; }

        private string SelectedProductUid { get; }

        private BundleHelper BundleHelper { get; }

        public ICommand CloseCommand
        {
            get
            {
                // Created on first use and cached, so every caller shares one command and one
                // CanClose check.
                return _closeCommand ?? (_closeCommand = CreateCloseCommand());
            }
        }

        public ProductsViewModel ProductsViewModel
        {
            get
            {
                if (_productsViewModel == null)
                {
#pragma warning disable CA2000 // Dispose objects before losing scope - BootstrapperManager is disposed on application exit
                    // Built once; BundleHelper is already set at this point because the
                    // constructor assigns it and this getter is never reached during construction.
                    _productsViewModel = new ProductsViewModel(ErrorManagerEvents, BootstrapperManager, LanguageManager, LaunchAction, SelectedProductUid, BundleHelper);
#pragma warning restore CA2000 // Dispose objects before losing scope
                }

                return _productsViewModel;
            }
        }
        #endregion


        #region Model - Begin

        public void UpdateModel()
        {
            // The manager's lists are refreshed first so the product view models are rebuilt from
            // current data.
            BootstrapperManager.UpdateProductLists();

            ProductsViewModel.UpdateProductViewModels();
        }

        #endregion

        public void ExecutePostGuiStartActions()
        {
            ProductsViewModel.ExecutePostGuiStartActions();
        }

        #region Event handling

        private void OnInstallationActionExecuted(object sender, InstallationActionExecutedEventArgs e)
        {
            try
            {
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod()?.Name, $"{e.InstallAction} : (GUI) apply actions begin");

                // Each new installation action starts with a cleared error manager; any exception
                // is logged and not rethrown into the raising view model.
                ResetErrorManager();
            }
            catch (Exception ex)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodInfo.GetCurrentMethod()?.Name, ex);
            }
        }

        #endregion

        #region CloseCommand

        private DelegateCommand CreateCloseCommand()
        {
            return new DelegateCommand(OnClose, CanClose);
        }

        private void OnClose()
        {
            BootstrapperManager.InvokeShutdown();
        }

        private bool CanClose()
        {
            // Stays false when there is no bootstrapper manager, so closing is refused; otherwise
            // closing is allowed only while no installer is running.
            bool returnValue = false;

            if (BootstrapperManager != null)
            {
                returnValue = !BootstrapperManager.IsInstallerRunning;
            }

            return returnValue;
        }

        #endregion


        #region Implementation

        private void RegisterEvents()
        {
            // Each call of InitializeView adds one more subscription to this event.
            ProductsViewModel.InstallationActionExecuted += OnInstallationActionExecuted;
        }

        public override void Show()
        {
            base.Show();

            WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod()?.Name, nameof(Show) + " InstallerView");
        }

        public void InitializeView()
        {
            ProductsViewModel.Initialize();
            RegisterEvents();
        }

        public void AppCloseRequested(object sender, CancelEventArgs args)
        {
            if (!CanClose())
            {
                // Keeps the window open while an installation is running or the manager is
                // missing.
                args.Cancel = true;
            }
        }

        #endregion
    }
}
