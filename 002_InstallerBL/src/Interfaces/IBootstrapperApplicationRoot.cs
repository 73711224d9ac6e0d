/*
 * Exposes only whether the application runs as a product bootstrapper.
 */
namespace InstallerBL.Interfaces
{
    public interface IBootstrapperApplicationRoot
    {
        bool IsProductBootstrapper { get; }
    }
}
