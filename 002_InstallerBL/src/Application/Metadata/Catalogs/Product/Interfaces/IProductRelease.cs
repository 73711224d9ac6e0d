/*
 * Exposes a product release through three views: its use-case tree, its use cases and its
 * packages.
 */
using InstallerBL.Application.Metadata.Catalogs.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.Interfaces
{
    public interface IProductRelease
    {
        IUseCaseTree IUseCaseTree { get; }
        IUseCases IUseCases { get; }
        UseCases.Interfaces.IPackages IPackages { get; }

    }
}
