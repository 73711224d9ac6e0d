/*
 * Bootstrapper manager for the installer side that adds no behaviour of its own to
 * BootstrapperManager. Its constructor takes the eight collaborators (application root, error
 * manager, engine wrapper, dispatcher, metadata reader, command-line interpreter, persistence
 * manager and media reader). It hands them unchanged and in the same order to the base
 * constructor, so all work is done by the base class.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Application.Bootstrapper.InstallerBootstrapper
{
    public class InstallerBootstrapperManager : BootstrapperManager
    {
        public InstallerBootstrapperManager(
            IBootstrapperApplicationRoot bootstrapperApplicationRoot,
            IErrorManager errorManager,
            IInstallEngineWrapper installEngineWrapper,
            ApplicationDispatcher applicationDispatcher,
            IBootstrapperMetaReader bootstrapperMetaReader,
            ICommandLineInterpreter commandLineInterpreter,
            IPersistenceManager persistenceManager,
            IMediaReader mediaReader
        ) : base(
            bootstrapperApplicationRoot, 
            errorManager,
            installEngineWrapper,
            applicationDispatcher,
            bootstrapperMetaReader,
            commandLineInterpreter,
            persistenceManager, 
            mediaReader)
        {
        }
    }
}
