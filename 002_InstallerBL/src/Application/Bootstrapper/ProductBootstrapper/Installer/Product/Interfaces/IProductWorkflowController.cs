using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product.Interfaces
{
    /// <summary>
    /// Plans and applies the install or removal of one product through the engine.
    /// </summary>
    public interface IProductWorkflowController
    {
        bool Install(UseCaseProduct product);

        bool Uninstall(UseCaseProduct product);

        bool CreateUninstallRequestFile(UseCaseProduct product);
    }
}
