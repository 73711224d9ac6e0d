/*
 * Keeps the bundle's product installers in two lists, installed and available, and routes each
 * launch action to one of four workflow controllers that all share one engine. The constructor
 * subscribes to the engine's ProductsDetected, so the lists are rebuilt before this class raises
 * its own ProductsDetected. It also re-raises the install controller's InstallationStarting.
 * Initialize must run first so the engine builds its installer list. After that,
 * UpdateProductLists rebuilds both lists from the engine's current products, and AllProducts and
 * SearchProduct read the result.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper
{
    /// <summary>
    /// The bundle as a whole: its product lists and the install, modify, uninstall and layout
    /// workflows.
    /// </summary>
    public class BootstrapperInstaller : IBootstrapperInstaller
    {
        private readonly IInstallerEngineController _engine;
        private readonly IInstallBootstrapperWorkflowController _install;
        private readonly IModifyBootstrapperWorkflowController _modify;
        private readonly IUninstallBootstrapperWorkflowController _uninstall;
        private readonly ILayoutBootstrapperWorkflowController _layout;
        /// <summary>
        /// Neither list is ever null, because the property setters below replace null with an empty
        /// list.
        /// </summary>
        private List<IProductInstaller> _installedProducts = new List<IProductInstaller>();
        private List<IProductInstaller> _availableProducts = new List<IProductInstaller>();

        public BootstrapperInstaller(IErrorManagerEvents errorManagerEvents, IInstallerEngineController engine, IMediaReader mediaReader)
        {
            _engine = engine;
            _install = new InstallBootstrapperWorkflowController(engine);
            _modify = new ModifyBootstrapperWorkflowController(engine);
            _uninstall = new UninstallBootstrapperWorkflowController(errorManagerEvents, engine);
            _layout = new LayoutBootstrapperWorkflowController(engine, mediaReader);
            // The event is re-raised with this installer as sender, so subscribers never see the
            // inner controller.
            _install.InstallationStarting += (sender, e) => InstallationStarting?.Invoke(this, e);
            _engine.ProductsDetected += (sender, e) =>
            {
                // The lists are refreshed first, so ProductsDetected handlers already read the new
                // split.
                UpdateProductLists();
                ProductsDetected?.Invoke(this, e);
            };
        }

        public event EventHandler InstallationStarting;

        public event EventHandler ProductsDetected;

        public List<IProductInstaller> InstalledProducts
        {
            get => _installedProducts;
            set => _installedProducts = value ?? new List<IProductInstaller>();
        }

        public List<IProductInstaller> AvailableProducts
        {
            get => _availableProducts;
            set => _availableProducts = value ?? new List<IProductInstaller>();
        }

        public List<IProductInstaller> AllProducts
        {
            get
            {
                // Builds a fresh list on each read, with installed products first and then
                // available ones. Adding to it changes neither source list.
                var all = new List<IProductInstaller>(InstalledProducts);
                all.AddRange(AvailableProducts);
                return all;
            }
        }

        public void Plan(LaunchAction launchAction)
        {
            // Install is the fallback: every launch action not named here, Install included, plans
            // through the install controller.
            switch (launchAction)
            {
                case LaunchAction.Modify:
                    _modify.Plan();
                    break;
                case LaunchAction.Uninstall:
                    _uninstall.Plan();
                    break;
                case LaunchAction.Layout:
                    _layout.Plan();
                    break;
                default:
                    _install.Plan();
                    break;
            }
        }

        public bool Install() => _install.Install();

        public bool Uninstall() => _uninstall.Uninstall();

        public bool UninstallDeprecatedProductBootstrapper(out int result) => _uninstall.UninstallDeprecatedProductBootstrapper(out result);

        public bool Layout() => _layout.Layout();

        public void Initialize()
        {
            // The engine's installer list must exist before UpdateProductLists looks installers up
            // in it.
            _engine.BuildProductInstallerList();
            UpdateProductLists();
        }

        /// <summary>
        /// Sorts the engine's product installers into installed and available ones.
        /// </summary>
        public void UpdateProductLists()
        {
            var installed = new List<IProductInstaller>();
            var available = new List<IProductInstaller>();
            // A product the engine has no installer for is skipped, so it appears in neither list.
            foreach (var product in _engine.Products)
            {
                var productInstaller = _engine.FindProductInstaller(product);
                if (productInstaller != null)
                {
                    // The installer is refreshed before IsProductInstalled is read, so the split
                    // uses its current state.
                    productInstaller.Update(false);
                    (productInstaller.IsProductInstalled ? installed : available).Add(productInstaller);
                }
            }

            // New lists replace the old ones, so a list a caller took earlier keeps its old
            // contents.
            InstalledProducts = installed;
            AvailableProducts = available;
        }

        public void MarkAllComponentsAsUninstalled()
        {
            // Only installers in the installed list are changed; available ones keep their
            // component marks.
            foreach (var productInstaller in InstalledProducts)
            {
                productInstaller.MarkAllComponentsAsUninstalled();
            }
        }

        public IProductInstaller SearchProduct(string productUniqueId)
        {
            // Installed products are searched before available ones, and the first match by
            // ordinal string equality is returned, or null when none matches.
            return AllProducts.Find(p => p.ProductUniqueId == productUniqueId);
        }
    }
}
