/*
 * Product variant of the bootstrapper manager: it passes its eight dependencies unchanged to
 * BootstrapperManager and adds no behaviour of its own.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper
{
    public class ProductBootstrapperManager : BootstrapperManager
    {
        #region Constructors

        /// <summary>
        /// The parameters are forwarded in the same order they are declared, so any change to the
        /// base constructor's signature must be matched here.
        /// </summary>
        public ProductBootstrapperManager(IBootstrapperApplicationRoot bootstrapperApplicationRoot,
            IErrorManager errorManager, IInstallEngineWrapper installEngineWrapper, ApplicationDispatcher applicationDispatcher,
            IBootstrapperMetaReader bootstrapperMetaReader, ICommandLineInterpreter commandLineInterpreter, IPersistenceManager persistenceManager, IMediaReader mediaReader)
          : base (bootstrapperApplicationRoot, errorManager, installEngineWrapper, applicationDispatcher,
                bootstrapperMetaReader, commandLineInterpreter, persistenceManager, mediaReader)
        {
        }

        #endregion Constructors
    }
}
