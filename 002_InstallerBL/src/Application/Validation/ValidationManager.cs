/*
 * Front end for the validation stage. It holds the engine wrapper, the error-event sink and the
 * log-level command, and hands them to a Prevalidator that is created on the first call to
 * Prevalidate. Later calls reuse that same instance and run all of its checks again, so any errors
 * can be raised again.
 */
using InstallerBL.Application.Validation.Prevalidation;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;

namespace InstallerBL.Application.Validation
{
    public class ValidationManager
    {
        private Prevalidator _prevalidator;

        public ValidationManager(IInstallEngineWrapper installEngineWrapper, 
                                 IErrorManagerEvents errorManagerEvents, LogLevelCommand logLevelCommand)

        {
            InstallEngineWrapper = installEngineWrapper;
            ErrorManagerEvents = errorManagerEvents;
            LogLevelCommand = logLevelCommand;
        }


        private IInstallEngineWrapper InstallEngineWrapper { get; }



        private IErrorManagerEvents ErrorManagerEvents { get; }


        private LogLevelCommand LogLevelCommand { get; }


        /// <summary>
        /// Built on first access from the constructor's dependencies, so these must be set before
        /// Prevalidate is called.
        /// </summary>
        private Prevalidator Prevalidator => _prevalidator ?? (_prevalidator = CreatePrevalidator());

        protected Prevalidator CreatePrevalidator()
        {
            return new Prevalidator(InstallEngineWrapper, ErrorManagerEvents, LogLevelCommand);
        }


        public void Prevalidate()
        {
            Prevalidator.Execute();
        }
    }
}
