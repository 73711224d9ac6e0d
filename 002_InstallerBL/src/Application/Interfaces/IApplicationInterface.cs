/*
 * Declares the application-facing surface over the installer. It holds a settable engine
 * controller, is initialized with a bootstrapper installer and gets its bootstrapper manager
 * through SetBootstrapperManager. Products are exchanged as ProductSerializer objects: they are
 * listed, searched by unique id, and installed or uninstalled either as a given list or through
 * the parameterless overloads.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Interfaces
{
    public interface IApplicationInterface
    {
        IInstallerEngineController EngineController { get; set; }
        string WixBundleOriginalSourceFolder { get; }

        void Layout();
        void Initialize(InstallerBL.Interfaces.Bootstrapper.IBootstrapperInstaller products);
        void UpdateProductLists();
        void SetBootstrapperManager(IBootstrapperManager bootstrapperManager);
        List<ProductSerializer> GetProducts();
        ProductSerializer SearchUseCaseProduct(string productUniqueId);
        void Install(List<ProductSerializer> products);
        void Install();
        void Uninstall(List<ProductSerializer> products);
        void Uninstall();
    }
}
