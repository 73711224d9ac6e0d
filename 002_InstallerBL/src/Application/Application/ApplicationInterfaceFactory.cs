/*
 * Keeps a single ApplicationInterface per process behind a lock. The first
 * CreateApplicationInterface call builds it. Later calls return the same object and only swap its
 * engine controller when given a non-null one.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Interfaces;

namespace InstallerBL.Application.Application
{
    /// <summary>
    /// Hands out the one application interface of the process, so the command line and the
    /// bootstrapper manager work on the same instance.
    /// </summary>
    public static class ApplicationInterfaceFactory
    {
        private static readonly object Lock = new object();
        private static ApplicationInterface _applicationInterface;

        public static IApplicationInterface CreateApplicationInterface(IErrorManagerEvents errorManagerEvents,
            IInstallerEngineController engineController, IBootstrapperMetaReader bootstrapperMetaReader)
        {
            lock (Lock)
            {
                if (_applicationInterface == null)
                {
                    // The error manager events of the first call are kept; this argument is
                    // ignored on every later call.
                    _applicationInterface = new ApplicationInterface(errorManagerEvents);
                }

                if (engineController != null)
                {
                    _applicationInterface.EngineController = engineController;
                }

                return _applicationInterface;
            }
        }

        public static void SetBootstrapperManager(IBootstrapperManager bootstrapperManager)
        {
            lock (Lock)
            {
                // A bootstrapper manager passed before any CreateApplicationInterface call is
                // dropped, not stored for later.
                _applicationInterface?.SetBootstrapperManager(bootstrapperManager);
            }
        }
    }
}
