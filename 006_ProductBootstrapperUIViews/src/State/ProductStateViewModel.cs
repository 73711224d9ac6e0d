/*
 * Holds what the products page binds to: the installed and available product lists and the
 * installation pane that is open, if any. Each setter raises change notification, so bindings pick
 * up a list or pane that ProductsViewModel replaces.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Interfaces;
using ProductBootstrapperUI.Views.BaseClasses;
using ProductBootstrapperUI.Views.ProductInstallation;

namespace ProductBootstrapperUI.Views.State
{
    /// <summary>
    /// Products page: the installed and the available products with their states, and the
    /// installation of the product being set up.
    /// </summary>
    public class ProductStateViewModel : InstallerPageViewModel
    {
        private List<UiProduct> _installedProducts;
        private List<UiProduct> _availableProducts;
        private ProductInstallationViewModel _productInstallationViewModel;

        public ProductStateViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ILanguageManager languageManager)
            : base(errorManagerEvents, bootstrapperManager, languageManager)
        {
        }

        public List<UiProduct> InstalledProducts
        {
            // Never returns null: an unset or null list reads as a new empty list, which
            // ProductsViewModel's search and ForEach rely on; that replacement raises no
            // notification.
            get => _installedProducts ??= new List<UiProduct>();
            set
            {
                _installedProducts = value;
                OnPropertyChanged(nameof(InstalledProducts));
            }
        }

        public List<UiProduct> AvailableProducts
        {
            // Same rule as InstalledProducts: a null list reads as a new empty one.
            get => _availableProducts ??= new List<UiProduct>();
            set
            {
                _availableProducts = value;
                OnPropertyChanged(nameof(AvailableProducts));
            }
        }

        /// <summary>
        /// Null while no installation is open; ProductsViewModel assigns it after opening the
        /// installation and clears it when the installation starts.
        /// </summary>
        public ProductInstallationViewModel ProductInstallationViewModel
        {
            get => _productInstallationViewModel;
            set
            {
                _productInstallationViewModel = value;
                OnPropertyChanged(nameof(ProductInstallationViewModel));
            }
        }
    }
}
