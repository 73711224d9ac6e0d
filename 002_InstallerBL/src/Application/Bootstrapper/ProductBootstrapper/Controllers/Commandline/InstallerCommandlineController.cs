/*
 * Wires the bootstrapper's command-line mode together. It builds a console output and a
 * CommandLineHandler, subscribes the handler's error endpoint to engine errors, and drives
 * parsing, admin-mode setup and execution through the handler. Initialize has to run first,
 * because the other public methods use the handler it creates. After execution, it raises
 * ShutdownRequested with the engine's final result in admin mode or for Layout. Missing
 * dependencies and a missing shutdown subscriber are reported through the error manager events.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline
{
    using System;
    using System.Reflection;
    using System.Windows;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Handler;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interfaces;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
    using InstallerBL.Application.Common.Helpers;
    using InstallerBL.Application.Interfaces;
    using InstallerBL.Application.Interfaces.Bootstrapper;
    using InstallerBL.Interfaces.Bootstrapper;
    using InstallerNetLib.Helpers;
    using InstallerNetLib.Logging;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class InstallerCommandlineController : IInstallerCommandlineController
    {
        private readonly IInstallerEngineController _engineController;
        private readonly IInstallerMediaController _installerMediaController;
        private readonly IBootstrapperInstaller _bootstrapperInstaller;
        /// <summary>
        /// Null until Initialize. IsInstallerAction and StartCommandLineProcessing guard against
        /// that, but the other public methods dereference it directly.
        /// </summary>
        private ICommandLineHandler _commandLineHandler;
        /// <summary>
        /// Has to exist before the handler is created, because the handler keeps the reference it
        /// receives at construction.
        /// </summary>
        private CommandLineConsoleOutput _commandLineConsoleOutput;

        /// <summary>
        /// Exceptions are logged and swallowed, so a failure part-way through leaves the later
        /// fields unset while the object is still returned. A null engineController, for example,
        /// throws when its BootstrapperInstaller is read.
        /// </summary>
        public InstallerCommandlineController(IErrorManagerEvents errorManagerEvents, ICommandLineInterpreter commandLineInterpreter, IApplicationInterface applicationInterface, IInstallerEngineController engineController, IInstallerMediaController installerMediaController)
        {
            try
            {
                LogMessageInstallerCommandlineControllerConstructor(MethodBase.GetCurrentMethod()?.Name);
                this.ErrorManagerEvents = errorManagerEvents;
                this.CommandLineInterpreter = commandLineInterpreter;
                this.ApplicationInterface = applicationInterface;
                this._engineController = engineController;
                this._installerMediaController = installerMediaController;
                this._bootstrapperInstaller = engineController.BootstrapperInstaller;
                // Initializes the application interface at construction time, using the engine
                // controller's bootstrapper installer.
                this.InitApplicationInterface();
                WixLogger.Debug(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), " constructor finished.");
            }
            catch (Exception e)
            {
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), e);
            }
        }
        
        private ICommandLineInterpreter CommandLineInterpreter { get; }

        private IApplicationInterface ApplicationInterface { get; }
        
        private IErrorManagerEvents ErrorManagerEvents { get; }

        /// <summary>
        /// False before Initialize. Afterwards it is false only when the engine's launch action is
        /// Help.
        /// </summary>
        public bool IsInstallerAction
        {
            get
            {
                bool isInstallerAction = false;
                if (_commandLineHandler != null)
                {
                    isInstallerAction = _commandLineHandler.NeedsInstallEngine();
                }

                return isInstallerAction;
            }
        }
        /// <summary>
        /// Stays null until ParseCommandLine reads the first product unique ID through the handler.
        /// </summary>
        public string SelectedProductUid { get; private set; }

        public event EventHandler<int> ShutdownRequested;

        /// <summary>
        /// With no subscriber, the exit code is not delivered and an error event is raised instead.
        /// </summary>
        private void OnShutdownRequested(int exitCode)
        {
            if (ShutdownRequested != null)
            {
                ShutdownRequested(this, exitCode);
                return;
            }
            InvokeShutdownRequestedEventHandlerNotInitializedErrorEvent(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// The console output must come before the handler so that the handler and its error
        /// endpoint capture it. The subscription then routes engine error messages to the console.
        /// </summary>
        public void Initialize()
        {
            this.CreateConsoleOutput(this.ApplicationInterface);
            this.CreateModel();
            _engineController.SubscribeToErrorMessages(_commandLineHandler.ErrorMessageEndPoint);
        }

        private void CreateModel()
        {
            _commandLineHandler = CreateCommandLineHandler();
        }

        private ICommandLineHandler CreateCommandLineHandler()
        {
            LogMessageCreateCommandLineHandler(MethodBase.GetCurrentMethod()?.Name);
            return new CommandLineHandler(
                _commandLineConsoleOutput,
                _engineController,
                this.ApplicationInterface,
                OnProductSetupInformationArrival, CommandLineInterpreter);
        }

        /// <summary>
        /// Passed to the handler as the product setup callback. It returns false and raises an
        /// error event when there is no media controller.
        /// </summary>
        private bool OnProductSetupInformationArrival(string pathAndFilename)
        {
            bool handled = false;
            if (_installerMediaController != null)
            {
                handled = _installerMediaController.OnProductSetupInformationArrival(pathAndFilename);
            }
            else
            {
                InvokeInstallerMediaControllerNotInitializedErrorEvent(MethodBase.GetCurrentMethod()?.Name,
                    pathAndFilename);
            }

            return handled;
        }

        /// <summary>
        /// Registers the command completion callback, then records which product the command line
        /// names first.
        /// </summary>
        public void ParseCommandLine()
        {
            _commandLineHandler.Prepare();
            SelectedProductUid = _commandLineHandler.GetFirstProductUniqueId();
        }

        private void CreateConsoleOutput(IApplicationInterface applicationInterface)
        {
            _commandLineConsoleOutput = new CommandLineConsoleOutput
            {
                Interface = applicationInterface
            };
        }

        /// <summary>
        /// Returns false and raises an error event naming the missing dependency instead of setting
        /// admin mode.
        /// </summary>
        private bool StartCommandLineProcessing(bool isAdminMode)
        {
            bool success = false;
            if (_commandLineHandler != null &&
                _engineController != null)
            {
                _commandLineHandler.IsAdminMode = isAdminMode;
                success = true;
            }
            else
            {
                InvokeMissingInitializationErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }

            return success;
        }

        /// <summary>
        /// Shutdown with the engine's final result as exit code is requested only in admin mode or
        /// for Layout. Otherwise the process stays running after the commands finish.
        /// </summary>
        public void ExecuteCommandLine()
        {
            LogMessageBeforeExecute(MethodBase.GetCurrentMethod()?.Name);
            _commandLineHandler.Execute();
            if (_commandLineHandler.IsAdminMode ||
                _engineController.CommandAction == LaunchAction.Layout)
            {
                LogMessageReadyToQuit(MethodBase.GetCurrentMethod()?.Name);
                OnShutdownRequested(_engineController.FinalResult);
            }
            else
            {
                LogMessageCommandsExecutedNotQuitting(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void InitApplicationInterface()
        {
            ApplicationInterface.Initialize(_bootstrapperInstaller);
        }

        /// <summary>
        /// Runs only the launch action. Commands are not executed and no execution states are
        /// published.
        /// </summary>
        public void ProcessNonInstallerActions()
        {
            _commandLineHandler.ExecuteAction();
        }

        /// <summary>
        /// Uses the same console output as error messages; the message is dropped before
        /// Initialize.
        /// </summary>
        public void NotifyUser(string message)
        {
            _commandLineConsoleOutput?.WriteToConsoleFile(message, true);
        }
        /// <summary>
        /// Always returns true. It performs the same registration as ParseCommandLine but does not
        /// read the product ID.
        /// </summary>
        public bool Prepare()
        {
            _commandLineHandler.Prepare();
            return true;
        }

        /// <summary>
        /// Only records admin mode on the handler; the commands run later in ExecuteCommandLine.
        /// The log entry includes the current stack trace collapsed onto one line.
        /// </summary>
        public bool Process(bool isAdminMode)
        {
            LogMessageCallingProcessExecute(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), isAdminMode);
            return StartCommandLineProcessing(isAdminMode);
        }
        
        private void InvokeShutdownRequestedEventHandlerNotInitializedErrorEvent(string methodName)
        {
            string info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(
                this,
                DaltelixErrors.ShutdownRequestedEventHandlerNotInitialized,
                info + " - Handling ShutdownRequested event failed, ShutdownRequested null"
                );
        }
        private void InvokeInstallerMediaControllerNotInitializedErrorEvent(string methodName, string pathAndFilename)
        {
            string info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(
                this,
                DaltelixErrors.InstallerMediaControllerNotInitialized,
                info + ": product setup path = " + pathAndFilename
            );
        }
        /// <summary>
        /// The message states which of the two dependencies exists, so the log shows which one was
        /// missing.
        /// </summary>
        private void InvokeMissingInitializationErrorEvent(string methodName)
        {
            string info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(            
                this,
                DaltelixErrors.MissingInitialisation,
                string.Format("{0} - cannot start command line processing, command line handler exists = {1}, engine controller exists = {2}", 
                    info, 
                    _commandLineHandler != null, 
                    _engineController != null)
                    );                   
        }        

        private void LogMessageInstallerCommandlineControllerConstructor(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), " constructor.");
        }
        private void LogMessageCreateCommandLineHandler(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Create commandLineHandler");
        }
        private void LogMessageCallingProcessExecute(string methodName, bool isAdminMode)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), string.Format("Before Execute. {0}\r\nStackTrace: {1}", isAdminMode, WixLogger.GetStringAsOneLineString(Environment.StackTrace)));
        }
        private void LogMessageBeforeExecute(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Before Execute.");
        }
        private void LogMessageReadyToQuit(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Action has been executed. Ready to quit.");
        }
        private void LogMessageCommandsExecutedNotQuitting(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Action has been executed. Is not quitting.");
        }
               
        /// <summary>
        /// Builds the class-and-method prefix used in every log entry and error text of this
        /// controller.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
