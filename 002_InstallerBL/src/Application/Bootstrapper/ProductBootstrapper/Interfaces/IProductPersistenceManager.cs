/*
 * Adds to the general persistence contract read/write pairs for the shared program path and for
 * per-product program paths keyed by a unique id. Each read returns a bool and delivers the path
 * through an out parameter.
 */
using InstallerBL.Interfaces;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
    public interface IProductPersistenceManager : IPersistenceManager
    {
        bool ReadProgramSharedPath(out string programSharedLocationPath);
        void WriteProgramSharedPath(string programSharedLocationPath);

        bool ReadProgramPath(string productUniqueId, out string programLocationPath);
        void WriteProgramPath(string productUniqueId, string programLocationPath);
    }
}
