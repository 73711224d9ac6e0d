/*
 * Serves the command line's product operations by forwarding them to an engine controller and a
 * bootstrapper manager, both set after construction. Products go out wrapped in ProductSerializer
 * objects. They come back by unique id, which Install and Uninstall resolve to product installers
 * before passing each one's UseCaseProduct to the manager. A missing collaborator is bypassed
 * through null-conditional access, so the call then does nothing.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Application
{
    /// <summary>
    /// Installs, removes and lays out products on behalf of the command line; installs and
    /// removals go through the bootstrapper manager and wait for their result.
    /// </summary>
    public class ApplicationInterface : IApplicationInterface
    {
        /// <summary>
        /// Set only through Initialize; UpdateProductLists does nothing while it is null.
        /// </summary>
        private IBootstrapperInstaller _bootstrapperInstaller;
        private IBootstrapperManager _bootstrapperManager;

        public ApplicationInterface(IErrorManagerEvents errorManagerEvents)
        {
            ErrorManagerEvents = errorManagerEvents;
        }

        private IErrorManagerEvents ErrorManagerEvents { get; }

        public IInstallerEngineController EngineController { get; set; }

        public string WixBundleOriginalSourceFolder => EngineController?.WixBundleOriginalSourceFolder ?? string.Empty;

        public void Layout()
        {
            EngineController?.Layout();
        }

        public void Initialize(IBootstrapperInstaller products)
        {
            _bootstrapperInstaller = products;
        }

        public void UpdateProductLists()
        {
            _bootstrapperInstaller?.UpdateProductLists();
        }

        public void SetBootstrapperManager(IBootstrapperManager bootstrapperManager)
        {
            _bootstrapperManager = bootstrapperManager;
        }

        /// <summary>
        /// Returns an empty list when there is no engine controller or it has no products.
        /// </summary>
        public List<ProductSerializer> GetProducts()
        {
            var products = new List<ProductSerializer>();
            if (EngineController?.Products != null)
            {
                foreach (var product in EngineController.Products)
                {
                    products.Add(new ProductSerializer(ErrorManagerEvents, product));
                }
            }

            return products;
        }

        public ProductSerializer SearchUseCaseProduct(string productUniqueId)
        {
            // Ids match case-insensitively; null is returned when no product matches.
            return GetProducts().Find(p => string.Equals(p.UniqueId, productUniqueId, System.StringComparison.OrdinalIgnoreCase));
        }

        public void Install(List<ProductSerializer> products)
        {
            foreach (var product in products)
            {
                // FindProductInstaller compares ids with ==, not case-insensitively as
                // SearchUseCaseProduct does; products without an installer are skipped.
                var productInstaller = EngineController?.FindProductInstaller(product.UniqueId);
                if (productInstaller != null)
                {
                    // A null id array becomes an empty list, replacing any earlier selection on
                    // the installer.
                    productInstaller.CatalogItemUniqueIds = new List<string>(product.CatalogItemUniqueIds ?? new string[0]);
                    productInstaller.MarkAllComponentsAsToInstall(LaunchAction.Install);
                    _bootstrapperManager?.InstallProduct(productInstaller.UseCaseProduct, true);
                }
            }
        }

        public void Install()
        {
            EngineController?.Install();
        }

        public void Uninstall(List<ProductSerializer> products)
        {
            foreach (var product in products)
            {
                var productInstaller = EngineController?.FindProductInstaller(product.UniqueId);
                if (productInstaller != null)
                {
                    productInstaller.CatalogItemUniqueIds = new List<string>(product.CatalogItemUniqueIds ?? new string[0]);
                    _bootstrapperManager?.UninstallProduct(productInstaller.UseCaseProduct, true);
                }
            }
        }

        /// <summary>
        /// Goes through the bootstrapper manager, whereas the parameterless Install goes through
        /// the engine controller.
        /// </summary>
        public void Uninstall()
        {
            _bootstrapperManager?.Uninstall();
        }
    }
}
