/*
 * Builds the installer window model on a started install bundle with no UI level, then runs
 * InitializeView and UpdateModel in that order. It checks the products page: nothing installed,
 * and exactly one available product that is not installed. The Collection attribute keeps this
 * test from running in parallel with other tests in the same collection.
 */
using InstallerBL.Application.Application.Culture;
using InstallerBL.Application.Language;
using InstallerBL.Tests.Engine;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductBootstrapperUI.Views;
using Xunit;

namespace ProductBootstrapperUI.Tests.Products
{
    /// <summary>
    /// The product manager's window model on the test bundle (product "Studio" in package PKG_Core),
    /// built and filled as the dialog manager does.
    /// </summary>
    [Collection("Catalog files")]
    public class ProductsViewModelTests
    {
        [Fact]
        public void ProductsPageListsTheProductsWithTheirStates()
        {
            using (var bundle = new TestBundle(LaunchAction.Install, WixBundleUILevel.None))
            {
                bundle.Start();
                var languageManager = new LanguageManager(new UiCulture(), bundle.Manager.PersistenceManager);
                var window = new InstallerViewModel(bundle.ErrorManager.ErrorManagerEvents, bundle.Manager, languageManager, null);
                window.InitializeView();
                window.UpdateModel();
                var page = window.ProductsViewModel.ProductStateViewModel;
                Assert.Empty(page.InstalledProducts);
                // Assert.Single also returns the single element, whose IsInstalled is then
                // checked.
                Assert.False(Assert.Single(page.AvailableProducts).IsInstalled);
            }
        }
    }
}
