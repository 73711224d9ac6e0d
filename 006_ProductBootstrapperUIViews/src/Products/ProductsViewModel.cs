/*
 * Switches the installer window between its products page and its progress page. Initialize
 * subscribes to the engine's apply-complete and shows the products page. UpdateProductViewModels
 * wraps the installer's installed and available products as UiProducts, whose install, uninstall
 * and update requests open the installation pane, the uninstall dialog or the update dialog. These
 * paths end in Execute, or for a system uninstall in a full uninstall on a worker thread, and both
 * switch to the progress page. When apply completes, the lists are refreshed on the dispatcher and
 * the products page returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductBootstrapperUI.Views.BaseClasses;
using ProductBootstrapperUI.Views.Common.Helpers;
using ProductBootstrapperUI.Views.Dialogs;
using ProductBootstrapperUI.Views.ProductInstallation;
using ProductBootstrapperUI.Views.Products.Events;
using ProductBootstrapperUI.Views.Progress;
using ProductBootstrapperUI.Views.State;

namespace ProductBootstrapperUI.Views.Products
{
    /// <summary>
    /// Hosts the pages of the installer window: the products page, where a product is installed,
    /// changed, updated or removed, and the progress page while the engine applies.
    /// </summary>
    public class ProductsViewModel : InstallerViewViewModel
    {
        /// <summary>
        /// Page on display; null until Initialize first assigns CurrentPage.
        /// </summary>
        private InstallerPageViewModel _currentPage;
        /// <summary>
        /// Created on the first read of ProductProgressViewModel and reused after that.
        /// </summary>
        private ProductProgressViewModel _productProgressViewModel;

        public ProductsViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ILanguageManager languageManager,
            LaunchAction launchAction, string selectedUid, BundleHelper bundleHelper) : base(errorManagerEvents, bootstrapperManager, languageManager)
        {
            LaunchAction = launchAction;
            SelectedUid = selectedUid;
            ProductStateViewModel = new ProductStateViewModel(errorManagerEvents, bootstrapperManager, languageManager);
        }

        public event EventHandler<InstallationActionExecutedEventArgs> InstallationActionExecuted;

        private LaunchAction LaunchAction { get; }

        private string SelectedUid { get; }

        public ProductStateViewModel ProductStateViewModel { get; }

        /// <summary>
        /// Because ??= creates it lazily, every switch to progress reuses one instance, which keeps
        /// the InstallAction set by the last ShowProgress.
        /// </summary>
        public ProductProgressViewModel ProductProgressViewModel =>
            _productProgressViewModel ??= new ProductProgressViewModel(ErrorManagerEvents, BootstrapperManager, LanguageManager);

        public InstallerPageViewModel CurrentPage
        {
            get => _currentPage;
            private set
            {
                // Null-conditional because the first assignment has no page to hide; the new value
                // must not be null, since Show is called on it.
                _currentPage?.Hide();
                _currentPage = value;
                _currentPage.Show();
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        public void Initialize()
        {
            // Initialize is meant to run once: a second call would attach OnApplyComplete twice
            // and so refresh twice per apply.
            BootstrapperManager.RegisterApplyCompleteEvent(true);
            BootstrapperManager.ApplyComplete += OnApplyComplete;
            CurrentPage = ProductStateViewModel;
        }

        public void UpdateProductViewModels()
        {
            IBootstrapperInstaller installer = BootstrapperManager.BootstrapperInstaller;
            // The lists are rebuilt from new UiProduct objects each time, so the handlers wired in
            // CreateUiProducts belong to the new objects, and the setters notify the page.
            ProductStateViewModel.InstalledProducts = CreateUiProducts(installer.InstalledProducts);
            ProductStateViewModel.AvailableProducts = CreateUiProducts(installer.AvailableProducts);
        }

        /// <summary>
        /// An uninstall started from the system asks to remove the installed products; a product
        /// named on the command line opens its installation.
        /// </summary>
        public void ExecutePostGuiStartActions()
        {
            // Only an uninstall launch asks to remove everything; any other launch action looks
            // for the product named by SelectedUid.
            if (LaunchAction == LaunchAction.Uninstall)
            {
                ConfirmUninstallList();
            }
            else
            {
                // Installed products are searched first, so an id found in both lists resolves to
                // the installed entry; an id that matches nothing opens nothing.
                UiProduct selected = ProductStateViewModel.InstalledProducts.Concat(ProductStateViewModel.AvailableProducts)
                    .FirstOrDefault(product => product.Product.UniqueId == SelectedUid);
                if (selected != null)
                {
                    OpenInstallation(selected.Product);
                }
            }
        }

        private List<UiProduct> CreateUiProducts(List<IProductInstaller> productInstallers)
        {
            var products = new List<UiProduct>();
            // A null list is treated as empty, giving an empty page list instead of an exception.
            foreach (IProductInstaller productInstaller in productInstallers ?? new List<IProductInstaller>())
            {
                var product = new UiProduct(ErrorManagerEvents, productInstaller.UseCaseProduct);
                // The lambdas capture product, which is declared inside the loop body, so each
                // UiProduct's requests act on its own product.
                product.InstallRequested += (sender, e) => OpenInstallation(product.Product);
                product.UninstallRequested += (sender, e) => ConfirmUninstall(product.Product);
                product.UpdateRequested += (sender, e) => ShowUpdate(product.Product);
                products.Add(product);
            }

            return products;
        }

        private void OpenInstallation(UseCaseProduct product)
        {
            // An installed product opens as Modify, any other as Install; the same value is later
            // handed to Execute when the installation starts.
            InstallActions installAction = product.Installed ? InstallActions.Modify : InstallActions.Install;
            var installation = new ProductInstallationViewModel(ErrorManagerEvents, BootstrapperManager, product, installAction, LanguageManager);
            // When the installation signals its start, its pane is closed and removed from the
            // products page before Execute switches to progress, so a later return to the products
            // page shows no stale pane.
            installation.InstallationStarting += (sender, e) =>
            {
                installation.CloseCommand.Execute(null);
                ProductStateViewModel.ProductInstallationViewModel = null;
                Execute(product, installAction);
            };
            installation.OpenCommand.Execute(null);
            ProductStateViewModel.ProductInstallationViewModel = installation;
        }

        private void ConfirmUninstall(UseCaseProduct product)
        {
            var dialog = new UninstallConfirmationDialogViewModel(ErrorManagerEvents, BootstrapperManager) { Title = product.DisplayName };
            // Only the dialog's Uninstall event is handled here; it removes just this product.
            dialog.Uninstall += (sender, e) => Execute(product, InstallActions.Remove);
            ShowDialog(dialog);
        }

        private void ConfirmUninstallList()
        {
            var dialog = new UninstallListConfirmationDialogViewModel(ErrorManagerEvents, BootstrapperManager);
            ProductStateViewModel.InstalledProducts.ForEach(dialog.AddProduct);
            dialog.Uninstall += (sender, e) =>
            {
                // The progress page is shown on the calling thread first; the full uninstall then
                // runs on a pool thread, so the dialog handler returns at once.
                ShowProgress(InstallActions.Remove);
                ThreadPool.QueueUserWorkItem(state => BootstrapperManager.Uninstall());
            };
            // Cancelling asks the manager to shut down instead of returning to the products page.
            dialog.Cancel += (sender, e) => BootstrapperManager.InvokeShutdown();
            ShowDialog(dialog);
        }

        private void ShowUpdate(UseCaseProduct product)
        {
            var dialog = new UpdateDialogViewModel(ErrorManagerEvents, BootstrapperManager, product);
            dialog.Update += (sender, e) => ConfirmUpdate(product, e);
            ShowDialog(dialog);
        }

        /// <summary>
        /// The update waits until the product's applications are closed; then the chosen release
        /// is installed over the product.
        /// </summary>
        private void ConfirmUpdate(UseCaseProduct product, UpdateConfirmationEventArgs e)
        {
            // While a process of the product runs, a dialog is shown, and either of its answers
            // re-enters ConfirmUpdate with the dialog's event args; the check repeats until no
            // process is found or the dialog closes without continuing.
            if (product.IsProcessRunning())
            {
                var dialog = new UpdateConfirmationDialogViewModel(ErrorManagerEvents, BootstrapperManager, product, e);
                dialog.Initialize();
                dialog.CloseAndContinueUpdate += (sender, next) =>
                {
                    // Processes are closed before the recursive call, so the repeated check
                    // normally takes the install branch; if one is still running, the dialog
                    // appears again.
                    product.CloseRunningProcesses();
                    ConfirmUpdate(product, next);
                };
                dialog.ContinueUpdate += (sender, next) => ConfirmUpdate(product, next);
                ShowDialog(dialog);
            }
            else
            {
                // Without a selected release, the product keeps its current ActiveRelease.
                if (e.SelectedRelease != null)
                {
                    product.ActiveRelease = e.SelectedRelease;
                }

                // An update is applied as Modify, the same action as changing an installed
                // product.
                Execute(product, InstallActions.Modify);
            }
        }

        /// <summary>
        /// The product is made active first, so the progress page shows it.
        /// </summary>
        private void Execute(UseCaseProduct product, InstallActions installAction)
        {
            BootstrapperManager.SetActiveProduct(product);
            ShowProgress(installAction);
            // Only Remove uninstalls; Install and Modify both go to InstallProduct.
            if (installAction == InstallActions.Remove)
            {
                BootstrapperManager.UninstallProduct(product, false);
            }
            else
            {
                BootstrapperManager.InstallProduct(product, false);
            }
        }

        private void ShowProgress(InstallActions installAction)
        {
            // Set before the page switch, so the progress page already has the action when the
            // CurrentPage setter calls its Show.
            ProductProgressViewModel.InstallAction = installAction;
            CurrentPage = ProductProgressViewModel;
            // Raised after the switch, for every action including the full uninstall.
            InstallationActionExecuted?.Invoke(this, new InstallationActionExecutedEventArgs(installAction));
        }

        private void ShowDialog(object dialogViewModel)
        {
            // The dialog service is resolved on each call, with this view model passed as owner.
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialogViewModel);
        }

        /// <summary>
        /// After the engine has applied, the products page comes back with the new product states.
        /// </summary>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // The work runs through SafeExecutionSync on the application dispatcher; nothing
            // happens when ApplicationDispatcher is null.
            BootstrapperManager.ApplicationDispatcher?.SafeExecutionSync(() =>
            {
                // The manager's lists are updated first, because UpdateProductViewModels reads
                // InstalledProducts and AvailableProducts from its BootstrapperInstaller.
                BootstrapperManager.UpdateProductLists();
                UpdateProductViewModels();
                CurrentPage = ProductStateViewModel;
            });
        }
    }
}
