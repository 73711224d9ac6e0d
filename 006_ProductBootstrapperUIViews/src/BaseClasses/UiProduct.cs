/*
 * Presents one UseCaseProduct on the products page. Its text and state properties read through to
 * the product on each get, so they show the product's current values. Its three commands only
 * raise events, and whoever subscribes carries out the install, uninstall or update.
 */
using System;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;

namespace ProductBootstrapperUI.Views.BaseClasses
{
    /// <summary>
    /// One product of the products page with its state; its buttons raise the install, uninstall
    /// and update requests.
    /// </summary>
    public class UiProduct : BaseViewModel
    {
        public UiProduct(IErrorManagerEvents errorManagerEvents, UseCaseProduct product) : base(errorManagerEvents)
        {
            Product = product;
        }

        public event EventHandler InstallRequested;
        public event EventHandler UninstallRequested;
        public event EventHandler UpdateRequested;

        public UseCaseProduct Product { get; }

        public string Name => Product.DisplayName;

        public string Version => Product.Version;

        public string Description => Product.Description;

        /// <summary>
        /// Null when the product has no ProductImage.
        /// </summary>
        public string Image => Product.ProductImage?.Content;

        public ReleaseStatus ReleaseStatus => Product.ReleaseStatus;

        public bool IsInstalled => Product.Installed;

        /// <summary>
        /// An update is offered only for an installed product: Installed false with
        /// IsUpgradeAvailable true gives false.
        /// </summary>
        public bool IsUpdateAvailable => Product.Installed && Product.IsUpgradeAvailable;

        /// <summary>
        /// Each get builds a new DelegateCommand; with no subscriber, executing it does nothing.
        /// </summary>
        public ICommand InstallCommand => new DelegateCommand(() => InstallRequested?.Invoke(this, EventArgs.Empty));

        public ICommand UninstallCommand => new DelegateCommand(() => UninstallRequested?.Invoke(this, EventArgs.Empty));

        public ICommand UpdateCommand => new DelegateCommand(() => UpdateRequested?.Invoke(this, EventArgs.Empty));
    }
}
