using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using InstallerBL.Application.Application;
using InstallerBL.Application.Bootstrapper;
using InstallerBL.Application.Bootstrapper.Common.Persistence;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Definitions;
using InstallerBL.Application.Engine;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Language;
using InstallerBL.Application.Metadata;
using InstallerBL.Application.Metadata.Helpers;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Upgrade;
using InstallerBL.Application.Upgrade.Definitions;
using InstallerBL.Application.Upgrade.Events;
using InstallerBL.Application.Validation;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerInterfacesNetLib.Logger;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Commandline;
using InstallerNetLib.Common;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Helpers.Registry;
using InstallerNetLib.Logging;
using InstallerNetLib.PostProcessor;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application
{
    /// <summary>
    /// Abstract base for bootstrapper applications. RunBusinessLogic and ShowHelp call into
    /// DialogManager, and the base CreateDialogManager returns null, so a derived class has to
    /// supply a dialog manager. IsGuiNeeded, IsInstallerViewToBeShown, StartUiProcessing and
    /// ChangeView are also left for derived classes to fill in.
    /// </summary>
    public abstract class WixBootstrapperApplicationRoot : IBootstrapperApplicationRoot
    {
        #region Constants and Enums

        protected const int Undefined = -1;

        #endregion

        #region public stuff

        /// <summary>
        /// Each instance gets fresh GUIDs for AppUniqueId and UniqueInstance. AppUniqueId is backed
        /// by a static field, so constructing another instance replaces the id that every instance
        /// sees, and with it every mutex name built from it. The static app name and
        /// already-running text are reset to their defaults here. The reset event starts
        /// unsignaled.
        /// </summary>
        public WixBootstrapperApplicationRoot()
        {
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, $"Instantiates: {this}");
            AppUniqueId = Guid.NewGuid().ToString();
            UniqueInstance = Guid.NewGuid().ToString();
            _appName = InstallerConstants.InstallerAppNameFallbackValue;
            _installerAlreadyRunning = InstallerBL.Properties.Resources.InstallerRunning;
            _detectResetEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Manual-reset, so once set it stays signaled for every waiter until it is reset. It is
        /// set when post-detect work needs no upgrade, or when an upgrade ends in a missing
        /// payload, a file-system error, a failed download or a failed payload execution.
        /// </summary>
        protected ManualResetEvent DetectResetEvent
        {
            get { return _detectResetEvent; }
        }

        #endregion

        #region properties

        /// <summary>
        /// Static and shared by all instances. It starts at a fallback assigned in the constructor,
        /// and InitializeResources replaces it with the localized resource string.
        /// </summary>
        public static string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }

        /// <summary>
        /// Gets the (unique) application GUID.
        /// </summary>
        public string AppUniqueId
        {
            get { return _appUniqueId; }
            set { _appUniqueId = value; }
        }

        /// <summary>
        /// Created on first read but not started; RunBusinessLogicInNewThread starts it. A Thread
        /// can be started only once, so Run must not take the GUI path twice on the same instance.
        /// </summary>
        protected Thread BusinessThread
        {
            get { return _businessThread ?? (_businessThread = CreateBusinessThread()); }
        }

        /// <summary>
        /// Gets the unique installer instance
        /// </summary>
        public string UniqueInstance
        {
            get;
            set;
        }

        /// <summary>
        /// Static text, taken from the resources in the constructor.
        /// </summary>
        public static string InstallerAlreadyRunning
        {
            get { return _installerAlreadyRunning; }
            set { _installerAlreadyRunning = value; }
        }

        protected IMediaReader MediaReader
        {
            get { return _mediaReader ?? (_mediaReader = CreateMediaReader()); }
        }

        private ValidationManager ValidationManager
        {
            get { return _validationManager ?? (_validationManager = CreateValidationManager()); }
        }

        /// <summary>
        /// Creates the wrapper around WixApplication on first read and publishes it to the static
        /// InstallerVariables, so code that reads InstallerVariables uses the same engine.
        /// WixApplication must therefore be assigned before any property that leads here is read,
        /// and many factories in this class lead here.
        /// </summary>
        public IInstallEngineWrapper InstallEngineWrapper
        {
            get
            {
                if (_installEngineWrapper != null) return _installEngineWrapper;

                _installEngineWrapper = CreateInstallEngineWrapper();
                InitInstallerVariables(_installEngineWrapper);
                return _installEngineWrapper;
            }
        }

        /// <summary>
        /// Null when the wrapper does not implement IEngineErrorTrigger, because of the as cast.
        /// </summary>
        protected IEngineErrorTrigger EngineErrorTrigger
        {
            get { return InstallEngineWrapper as IEngineErrorTrigger; }
        }

        public IErrorManager ErrorManager
        {
            get
            {
                if (_errorManager == null)
                {
                    _errorManager = CreateErrorManager();
                }
                return _errorManager;
            }
        }

        /// <summary>
        /// Not cached like the other properties. Each read builds a new endpoint around a new
        /// logger from Logger and overwrites the field.
        /// </summary>
        private LoggerErrorMessageEndpoint LoggerErrorMessageEndpoint
        {
            get { return _loggerErrorMessageEndpoint = CreateLoggerErrorMessageEndPoint(); }
        }

        /// <summary>
        /// Each read creates a new Logger and overwrites the field.
        /// </summary>
        private ILogger Logger
        {
            get { return _logger = CreateLogger(); }
        }

        /// <summary>
        /// Many factories below take these events, so reading this forces ErrorManager, and through
        /// it InstallEngineWrapper, into existence.
        /// </summary>
        protected IErrorManagerEvents ErrorManagerEvents
        {
            get { return ErrorManager.ErrorManagerEvents; }
        }

        /// <summary>
        /// Gets application wide Dispatcher object
        /// </summary>
        public ApplicationDispatcher ApplicationDispatcher
        {
            // The lazy path binds to the dispatcher of whichever thread reads it first. Run
            // assigns the field directly on its own thread, so the dispatcher belongs to the
            // thread that later runs the loop in WaitUntilProcessFinished.
            get { return _applicationDispatcher ?? (_applicationDispatcher = CreateApplicationDispatcher()); }
        }

        protected IDialogManager DialogManager
        {
            get { return _dialogManager ?? (_dialogManager = CreateDialogManager()); }
        }

        /// <summary>
        /// Gets the WixBootstrapperApplication object
        /// </summary>
        public WixBootstrapperApplication WixApplication
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the bundle helper.
        /// </summary>
        public BundleHelper BundleHelper
        {
            get { return _bundleHelper ?? (_bundleHelper = CreateBundleHelper()); }
        }

        protected IBootstrapperManager BootstrapperManager
        {
            get { return _bootstrapperManager ?? (_bootstrapperManager = CreateBootstrapperManager()); }
        }

        protected IPersistenceManager PersistenceManager
        {
            get { return _persistenceManager ?? (_persistenceManager = CreatePersistenceManager()); }
        }

        protected IBootstrapperMetaReader BootstrapperMetaReader
        {
            get { return _bootstrapperMetaReader ?? (_bootstrapperMetaReader = CreateBootstrapperMetaReader()); }
        }

        /// <summary>
        /// In this class it is set only by UpdateRunningProcessParentInfo, and only to true.
        /// CheckInstallerActivity raises the already-running error from it, so
        /// UpdateRunningProcessInfo has to run before that check.
        /// </summary>
        protected bool IsOtherTopMostInstanceRunning
        {
            get;
            set;
        }

        /// <summary>
        /// Read straight from the engine's bundle variables. Version also feeds the single-run
        /// mutex name, CreateModel and UpgradeManager.BundleVersion.
        /// </summary>
        public string Name
        {
            get { return InstallEngineWrapper.StringVariables[InstallerVariables.WixBundleNameVariableName]; }
        }

        public string Version
        {
            get { return InstallEngineWrapper.StringVariables[InstallerVariables.WixBundleVersionVariableName]; }
        }

        /// <summary>
        /// Both event handlers are attached once, right after creation, so an override of
        /// CreateUpgradeManager still gets them. An override of this property bypasses them.
        /// </summary>
        protected virtual UpgradeManager UpgradeManager
        {
            get
            {
                if (_upgradeManager == null)
                {
                    _upgradeManager = CreateUpgradeManager();
                    _upgradeManager.UpgradeStatusChanged += OnUpgradeManagerUpgradeStatusChanged;
                    _upgradeManager.DownloadProgressChanged += OnUpgradeManagerDownloadProgressChanged;
                }
                return _upgradeManager;
            }
        }

        /// <summary>
        /// Falls back to the enum's default (zero) value when no WixApplication is set. The two
        /// path properties below fall back to an empty string in the same way.
        /// </summary>
        public WixBundleUILevel UiLevel
        {
            get
            {
                WixBundleUILevel result = default(WixBundleUILevel);
                WixBootstrapperApplication application = WixApplication;
                if (application != null)
                {
                    result = application.UiLevel;
                }
                return result;
            }
        }

        public string WixBundleSourceProcessPath
        {
            get
            {
                string result = string.Empty;
                WixBootstrapperApplication application = WixApplication;
                if (application != null)
                {
                    result = application.WixBundleSourceProcessPath;
                }
                return result;
            }
        }

        public string WixBundleSourceProcessFolder
        {
            get
            {
                string result = string.Empty;
                WixBootstrapperApplication application = WixApplication;
                if (application != null)
                {
                    result = application.WixBundleSourceProcessFolder;
                }
                return result;
            }
        }

        /// <summary>
        /// True only when the engine reports a non-empty source process path. CreateModel throws
        /// otherwise.
        /// </summary>
        public bool IsCleanRoom
        {
            get { return !string.IsNullOrEmpty(WixBundleSourceProcessPath); }
        }

        protected ICommandLineInterpreter CommandLineInterpreter
        {
            get { return _commandLineInterpreter ?? (_commandLineInterpreter = CreateCommandLineInterpreter()); }
        }

        /// <summary>
        /// Prefers the first StartupPathCommand the interpreter found. If there is none, or no
        /// interpreter, it builds a default one, so this property returns a non-null command and
        /// caches it. LogLevelCommand and ProductSetupCommand below follow the same pattern.
        /// </summary>
        protected StartupPathCommand StartupPathCommand
        {
            get
            {
                if (_startupPathCommand == null)
                {
                    _startupPathCommand = CommandLineInterpreter?.GetFirstCommandToExecuteOfType<StartupPathCommand>();
                }
                return _startupPathCommand ?? (_startupPathCommand = CreateStartupPathCommand());
            }
        }

        protected LogLevelCommand LogLevelCommand
        {
            get
            {
                if (_logLevelCommand == null)
                {
                    _logLevelCommand = CommandLineInterpreter?.GetFirstCommandToExecuteOfType<LogLevelCommand>();
                }
                return _logLevelCommand ?? (_logLevelCommand = CreateLogLevelCommand());
            }
        }

        protected ProductSetupCommand ProductSetupCommand
        {
            get
            {
                if (_productSetupCommand == null)
                {
                    _productSetupCommand = CommandLineInterpreter?.GetFirstCommandToExecuteOfType<ProductSetupCommand>();
                }
                return _productSetupCommand ?? (_productSetupCommand = CreateProductSetupCommand());
            }
        }

        /// <summary>
        /// Built from PersistenceManager, so the first read can also create the persistence manager
        /// and the engine wrapper.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = CreateLanguageManager(PersistenceManager);
                }
                return _languageManager;
            }
        }

        public virtual bool IsProductBootstrapper
        {
            get { return true; }
        }

        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Static references keep these named mutex objects from being collected, so their names
        /// stay open to other processes for as long as this process runs.
        /// </summary>
        private static Mutex _singleRunLock;
        private static Mutex _singleRunProcessLock;

        private static string _appName;
        private static string _installerAlreadyRunning;

        /// <summary>
        /// Static even though AppUniqueId is an instance property, so all instances read and write
        /// this one value.
        /// </summary>
        private static string _appUniqueId;
        private IErrorManager _errorManager;
        private LoggerErrorMessageEndpoint _loggerErrorMessageEndpoint;
        private ILogger _logger;
        private IDialogManager _dialogManager;
        private IMediaReader _mediaReader;
        private ValidationManager _validationManager;
        private IInstallEngineWrapper _installEngineWrapper;
        private BundleHelper _bundleHelper;
        private ApplicationDispatcher _applicationDispatcher;
        private readonly ManualResetEvent _detectResetEvent;
        private StartupPathCommand _startupPathCommand;
        private LogLevelCommand _logLevelCommand;
        private ProductSetupCommand _productSetupCommand;
        private ILanguageManager _languageManager;
        private IPersistenceManager _persistenceManager;
        private IBootstrapperManager _bootstrapperManager;
        private ICommandLineInterpreter _commandLineInterpreter;

        private IBootstrapperMetaReader _bootstrapperMetaReader;
        private Thread _businessThread;
        private UpgradeManager _upgradeManager;

        /// <summary>
        /// async void, so the engine's call returns at the first await, and an exception thrown
        /// after that cannot reach the caller. The handler unsubscribes first, so each Detect call
        /// delivers one completion here. Status 0 is success; any other value raises the
        /// detect-failed error. On success it reads _bootstrapperMetaReader through the field, not
        /// the lazy property, so the meta reader must already exist, as it does after BuildModel
        /// has read the metadata.
        /// </summary>
        protected virtual async void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            WixLogger.Info($"{GetType().Name}::OnDetectComplete: ({typeof(WixBootstrapperApplicationRoot).Name}) Status= {e.Status} DetectComplete -= OnDetectComplete.");
            BootstrapperManager.UnsubscribeToDetectComplete(OnDetectComplete);
            if (e.Status == 0)
            {
                DetectComplete = true;
                _bootstrapperMetaReader.RemoveBundlePackagesFiles();
                WixLogger.Debug($"{GetType().Name}::OnDetectComplete: ({typeof(WixBootstrapperApplicationRoot).Name}) OnDetectComplete calling ProcessPostDetectActions");

                if (!await ProcessPostDetectActions())
                {
                    // A false result from the upgrade, not an exception, is what raises the
                    // upgrade-failed error.
                    InvokeUpgradeFailedErrorEvent();
                }
            }
            else
            {
                InvokeDetectFailedErrorEvent(e);
            }
        }

        /// <summary>
        /// Passed to the help dialog as its close callback. In the help path Run has already set
        /// ExitCode to 0, so the engine quits with 0.
        /// </summary>
        private void OnRequestCloseHelp(object sender, EventArgs args)
        {
            Quit(ExitCode);
        }

        /// <summary>
        /// Only logs the exception. Subscribing does not stop the runtime from terminating the
        /// process after an unhandled exception.
        /// </summary>
        private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, (Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Forwards each status to the dialog manager. Finished sets exit code 0 and quits after
        /// the minimum display time, blocking the thread that raised the event while it waits. The
        /// four failure statuses set DetectResetEvent, the same signal used when no upgrade is
        /// needed. Other statuses only update the dialog. Nothing happens without a dialog manager,
        /// and exceptions are logged rather than passed back to the upgrade manager.
        /// </summary>
        private void OnUpgradeManagerUpgradeStatusChanged(object sender, UpgraderStatusEventArgs args)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            try
            {
                LogMessageUpgradeManagerUpgradeStatusChanged(MethodBase.GetCurrentMethod()?.Name, args);
                if (DialogManager != null)
                {
                    DialogManager.SetUpgradeState(args.Status);
                    if (args.Status == UpgradeStatus.Finished)
                    {
                        ExitCode = 0;
                        QuitAfterInhibitTime(ExitCode);
                    }
                    else if (args.Status == UpgradeStatus.PayloadNotFound
                             || args.Status == UpgradeStatus.FileSystemError
                             || args.Status == UpgradeStatus.DownloadFailed
                             || args.Status == UpgradeStatus.PayloadExecFailed
                    )
                    {
                        DetectResetEvent.Set();
                    }
                }
            }
            catch (Exception exception)
            {
                WixLogger.Exception(classMethod, exception);
            }
        }

        /// <summary>
        /// Relays download progress to the dialog manager. Any exception from the dialog manager is
        /// logged and swallowed.
        /// </summary>
        private void OnUpgradeManagerDownloadProgressChanged(object sender, Upgrade.Events.DownloadProgressEventArgs args)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            try
            {
                DialogManager.OnUpgradeManagerDownloadProgressChanged(args);
            }
            catch (Exception exception)
            {
                WixLogger.Exception(classMethod, exception);
            }
        }

        /// <summary>
        /// Static, so the wrapper most recently created by any instance is the one
        /// InstallerVariables exposes.
        /// </summary>
        private static void InitInstallerVariables(IInstallEngineWrapper installEngineWrapper)
        {
            InstallerVariables.InstallEngineWrapper = installEngineWrapper;
        }

        /// <summary>
        /// Reads runtime value for KeepLogAfterUninstall (comes from product catalog or runtime option)
        /// </summary>
        /// <returns></returns>
        private PostProcessorParameters FindPostProcessorParameter()
        {
            // InitLogging hands this method to WixLogger as a delegate, so both flags are read
            // from persistence each time the logger asks, not once at setup.
            PostProcessorParameters postProcessorParameters = new PostProcessorParameters();
            PersistenceManager.ReadKeepLogAfterUninstall(out bool keepLogAfterUninstall);
            postProcessorParameters.KeepLogAfterUninstall = keepLogAfterUninstall;

            PersistenceManager.ReadKeepDownloadCacheAfterInstallation(out bool keepDownloadCacheAfterInstallation);
            postProcessorParameters.KeepDownloadCacheAfterInstallation = keepDownloadCacheAfterInstallation;
            return postProcessorParameters;
        }

        /// <summary>
        /// creates <see cref="AppUniqueId"/>_<see cref="Version"/>
        /// used to find other instance of installer
        /// </summary>
        /// <returns></returns>
        private string FindSingleRunLockMutexName()
        {
            // Example: an id abc and Version 1.2 give abc_1.2. IsAppRunning builds the same
            // format, so it can probe any id and version pair.
            return AppUniqueId + "_" + Version;
        }

        /// <summary>
        /// Example: id abc in process 4242 gives abc_4242. UpdateRunningProcessParentInfo builds
        /// the same format inline with the parent's process id.
        /// </summary>
        private string FindSingleRunProcessLockMutexName(Process process)
        {
            return $"{AppUniqueId}_{process.Id}";
        }

        /// <summary>
        /// Returns false with an empty value when the variable collection is null or lacks the
        /// name, or when reading throws. The exception is logged, not rethrown. Reading
        /// InstallEngineWrapper here can create the wrapper.
        /// </summary>
        public bool FindEngineStringVariable(string variableName, out string variableValue)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool result = false;
            variableValue = string.Empty;
            try
            {
                IEngineVariables<string> stringVariables = InstallEngineWrapper.StringVariables;
                if (stringVariables != null && stringVariables.Contains(variableName))
                {
                    variableValue = stringVariables[variableName];
                    result = true;
                }
            }
            catch (Exception exception)
            {
                WixLogger.Exception(classMethod, exception);
            }
            return result;
        }

        /// <summary>
        /// The assembly that holds Properties.Resources; its simple name becomes part of the pack
        /// URI in InitializeResourceDictionary.
        /// </summary>
        private Assembly FindResourceAssembly()
        {
            return typeof(Properties.Resources).Assembly;
        }

        #endregion

        #region engine informations (set with /debug, /layout etc.)

        /// <summary>
        /// Determines whether debugger should be started
        /// </summary>
        /// <returns></returns>
        protected bool IsDebugSession()
        {
            // Stands in for the argument list when no WixApplication is set.
            string[] paths = { string.Empty };
            if (WixApplication != null)
            {
                paths = WixApplication.CommandLineArgs;
            }

            return CommandLineHelper.ArgumentsContainCommand(paths, InstallerConstants.DebugCommand);
        }

        /// <summary>
        /// Returns true if command line contains /admin flag
        ///
        /// admin mode. the setup exe is running "elevated".
        /// </summary>
        /// <returns></returns>
        protected bool IsAdminMode()
        {
            // Reading the property creates the wrapper if needed, so the null check only matters
            // for an override of CreateInstallEngineWrapper that returns null; in that case the
            // result is false. IsEmbeddedMode and BundleAction below guard the same way.
            bool result = false;
            if (InstallEngineWrapper != null)
            {
                result = InstallEngineWrapper.IsAdminMode;
            }

            return result;
        }

        /// <summary>
        /// embedded mode. the setup is running "embedded" into MSI.
        /// </summary>
        /// <returns></returns>
        protected bool IsEmbeddedMode()
        {
            bool result = false;
            if (InstallEngineWrapper != null)
            {
                result = InstallEngineWrapper.IsEmbeddedMode;
            }

            return result;
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        protected WixBundleAction BundleAction()
        {
            // Unknown when no wrapper is available.
            WixBundleAction action = WixBundleAction.Unknown;

            if (InstallEngineWrapper != null)
            {
                action = InstallEngineWrapper.BundleAction;
            }

            return action;
        }

        /// <summary>
        /// shows, if a UI is needed. UI is needed for all actions (maintenance, install) except layout.
        /// 
        /// layout mode. running with /layout [path]
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsGuiNeeded()
        {
            // The base returns false, which sends Run down the synchronous path and makes
            // SetUiProgressText and ProcessPostDetectActions skip the UI and upgrade work.
            return false;
        }

        /// <summary>
        /// Returns true if command line contains /help flag
        /// </summary>
        /// <returns></returns>
        protected bool IsHelpAction()
        {
            // CommandAction is compared only when both a wrapper and an action exist; otherwise
            // the result is false. Each predicate in this group checks a single LaunchAction
            // value, except IsInstallerAction.
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Help);
            }

            return result;
        }

        /// <summary>
        /// Returns true if command line contains /layout flag
        /// </summary>
        /// <returns></returns>
        protected bool IsLayoutAction()
        {
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Layout);
            }

            return result;
        }

        /// <summary>
        /// Returns true if command line contains /install flag
        /// </summary>
        /// <returns></returns>
        protected bool IsInstallAction()
        {
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Install);
            }

            return result;
        }

        /// <summary>
        /// Returns true if command line contains /install flag or
        /// /uninstall flag or /modify flag or /repair
        /// </summary>
        /// <returns></returns>
        protected bool IsInstallerAction()
        {
            // True for Install, Modify, Uninstall or Repair. Layout, Help and any other action
            // give false.
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Install
                          || InstallEngineWrapper.CommandAction == LaunchAction.Modify
                          || InstallEngineWrapper.CommandAction == LaunchAction.Uninstall
                          || InstallEngineWrapper.CommandAction == LaunchAction.Repair);
            }

            return result;
        }

        /// <summary>
        /// Returns true if command line contains /uninstall flag
        /// </summary>
        /// <returns></returns>
        protected bool IsUninstallAction()
        {
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Uninstall);
            }

            return result;
        }

        /// <summary>
        /// Returns true if command line contains /modify flag
        /// </summary>
        /// <returns></returns>
        protected bool IsModifyAction()
        {
            bool result = false;
            if (InstallEngineWrapper?.CommandAction != null)
            {
                result = (InstallEngineWrapper.CommandAction == LaunchAction.Modify);
            }

            return result;
        }

        /// <summary>
        /// Gets value that shows, whether installer window must be shown (not silent mode)
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsInstallerViewToBeShown()
        {
            // The base returns false. When a derived class returns true, the business thread waits
            // out the minimum display time and then runs ChangeView through the application
            // dispatcher.
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the specified application is running and uses the specified version.
        /// </summary>
        protected bool IsAppRunning(string appUniqueId, string version)
        {
            // Only probes for the name. Unlike UpdateRunningInfo, it does not create the mutex and
            // keeps no reference to an opened one.
            string mutexName = appUniqueId + "_" + version;
            bool exists = Mutex.TryOpenExisting(mutexName, out _);
            LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Start checking mutex '{mutexName}'. Found = {exists}");
            return exists;
        }

        protected bool IsOnOrMoreProductProcessesRunning(out string processName)
        {
            bool result = false;
            processName = string.Empty;

            // With no meta reader the method logs and reports false with an empty process name
            // instead of failing.
            if (BootstrapperMetaReader != null)
            {
                result = BootstrapperMetaReader.IsOnOrMoreProductProcessesRunning(out processName);
            }
            else
            {
                LogMessageMetaReaderNotLoaded(MethodBase.GetCurrentMethod()?.Name);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Reading the arguments pulls in the error manager, engine wrapper, media reader,
        /// command-line interpreter, language manager and persistence manager, creating any that do
        /// not exist yet.
        /// </summary>
        protected virtual IBootstrapperMetaReader CreateBootstrapperMetaReader()
        {
            return new BootstrapperMetaReader(
                ErrorManagerEvents
                , InstallEngineWrapper
                , MediaReader
                , CommandLineInterpreter
                , LanguageManager.LanguageSelection
                , PersistenceManager
            );
        }

        /// <summary>
        /// Requires a clean room. Otherwise it throws NotSupportedException outside the try, and
        /// BuildModel does not catch it. The product catalog is read only when the bootstrapper
        /// metadata was read successfully. Any exception inside the try is logged and yields false.
        /// </summary>
        protected bool CreateModel()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool result = false;

            string version = Version;

            WixLogger.Debug(classMethod, $"Start creating model for {version} this: {this}");

            if (IsCleanRoom)
            {
                try
                {
                    result = ReadBootstrapperMetaData(version, classMethod);
                    if (result)
                    {
                        result = CreateProductCatalogModel(version, classMethod);
                    }

                    if (!result)
                        WixLogger.Debug(classMethod, $"cannot read bootstrapper meta for version {version} this: {this}");
                }
                catch (Exception exception)
                {
                    WixLogger.Exception(classMethod, exception);
                }
            }
            else
            {
                throw new NotSupportedException("not a clean room ");
            }

            return result;
        }

        private bool CreateProductCatalogModel(string version, string calledBy)
        {
            return BootstrapperMetaReader.ReadProductCatalog(version, calledBy);
        }

        protected virtual LanguageManager CreateLanguageManager(IPersistenceManager persistenceManager)
        {
            return new LanguageManager(new BlCulture(), persistenceManager);
        }

        /// <summary>
        /// The status and progress handlers are attached by the UpgradeManager property after this
        /// returns, not here.
        /// </summary>
        protected virtual UpgradeManager CreateUpgradeManager()
        {
            var result = new UpgradeManager(BootstrapperMetaReader, ErrorManagerEvents)
            {
                EngineWrapper = InstallEngineWrapper,
                CommandLineInterpreter = CommandLineInterpreter
            };
            return result;
        }

        /// <summary>
        /// Uses WixApplication as it is at this moment. Assigning WixApplication later does not
        /// reach an already created wrapper.
        /// </summary>
        protected virtual IInstallEngineWrapper CreateInstallEngineWrapper()
        {
            return new InstallEngineWrapper(WixApplication);
        }

        protected virtual IErrorManager CreateErrorManager()
        {
            return new ErrorManager(InstallEngineWrapper);
        }

        /// <summary>
        /// Passes this, so the manager can call back into the application. Every listed dependency
        /// is created here if it is still missing.
        /// </summary>
        protected virtual IBootstrapperManager CreateBootstrapperManager()
        {
            return new BootstrapperManager(this
                , ErrorManager, InstallEngineWrapper
                , ApplicationDispatcher
                , BootstrapperMetaReader
                , CommandLineInterpreter
                , PersistenceManager
                , MediaReader
            );
        }

        protected virtual IPersistenceManager CreatePersistenceManager()
        {
            return new PersistenceManager(InstallEngineWrapper);
        }

        /// <summary>
        /// ErrorManager.Reset is passed as a method delegate, so the helper can reset the error
        /// state without holding the error manager itself.
        /// </summary>
        protected virtual BundleHelper CreateBundleHelper()
        {
            return new BundleHelper(ErrorManagerEvents, MediaReader, ErrorManager.Reset);
        }

        /// <summary>
        /// Binds to the dispatcher of the thread that calls this; see the ApplicationDispatcher
        /// property for why Run calls it directly.
        /// </summary>
        protected virtual ApplicationDispatcher CreateApplicationDispatcher()
        {
            return new ApplicationDispatcher(ErrorManagerEvents, Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// The base returns null; a derived class supplies the real dialog manager.
        /// </summary>
        protected virtual IDialogManager CreateDialogManager()
        {
            return null;
        }

        protected virtual ValidationManager CreateValidationManager()
        {
            return new ValidationManager(InstallEngineWrapper, ErrorManagerEvents, LogLevelCommand);
        }

        protected virtual IMediaReader CreateMediaReader()
        {
            return new MediaReader(ErrorManagerEvents, InstallEngineWrapper);
        }

        /// <summary>
        /// Used only when the command line had no product-setup command. Its callback routes to the
        /// bootstrapper manager.
        /// </summary>
        private ProductSetupCommand CreateProductSetupCommand()
        {
            return new ProductSetupCommand(this.ErrorManagerEvents
                , null
                , ProductSetupInformationArrival
            );
        }

        /// <summary>
        /// The manager is looked up through the lazy property at call time, so the interpreter and
        /// this command can be built before the bootstrapper manager exists.
        /// </summary>
        private bool ProductSetupInformationArrival(string pathAndFilename)
        {
            return BootstrapperManager.ProductSetupInformationArrival(pathAndFilename);
        }

        private StartupPathCommand CreateStartupPathCommand()
        {
            var result = new StartupPathCommand(this.ErrorManagerEvents)
            {
                InstallEngineWrapper = this.InstallEngineWrapper
            };
            return result;
        }

        private LogLevelCommand CreateLogLevelCommand()
        {
            return new LogLevelCommand(this.ErrorManagerEvents);
        }

        /// <summary>
        /// Builds the application interface and the interpreter. Initialize and Validate are called
        /// on the interpreter later, from RunBusinessLogic.
        /// </summary>
        private ICommandLineInterpreter CreateCommandLineInterpreter()
        {
            IApplicationInterface applicationInterface = ApplicationInterfaceFactory.CreateApplicationInterface(ErrorManagerEvents, null, null);
            return InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.CommandLineInterpreter.CreateCommandLineInterpreter(ErrorManagerEvents
                , applicationInterface
                , InstallEngineWrapper
                , ProductSetupInformationArrival
            );
        }

        private LoggerErrorMessageEndpoint CreateLoggerErrorMessageEndPoint()
        {
            var result = new LoggerErrorMessageEndpoint(Logger);
            return result;
        }

        private ILogger CreateLogger()
        {
            var result = new Logger();
            return result;
        }

        /// <summary>
        /// RunBusinessLogicWhenUiIsReady takes an object, so this is a parameterized thread start;
        /// Start without an argument passes null.
        /// </summary>
        private Thread CreateBusinessThread()
        {
            return new Thread(RunBusinessLogicWhenUiIsReady);
        }

        #region Properties from base class

        /// <summary>
        /// Set to true by OnDetectComplete, and only when detection succeeded.
        /// </summary>
        protected bool DetectComplete { get; set; }
        /// <summary>
        /// Set to 0 for help and after a finished upgrade. OnRequestCloseHelp passes this value to
        /// Quit.
        /// </summary>
        protected int ExitCode { get; set; }
        protected bool Upgrading { get; set; }

        #endregion

        #region public methods

        public virtual bool IsEngineStartingInformationToBeShown()
        {
            return false;
        }

        /// <summary>
        /// When the command is on the command line but does not complete, the engine's original
        /// source folder becomes the startup path. Without the command, the source folder is used
        /// directly. Because the property always returns a command, the null check does not skip
        /// this part.
        /// </summary>
        protected void HandleStartupPathCommand()
        {
            if (StartupPathCommand != null)
            {
                // On command line -> Check startup path command
                if (StartupPathCommand.OnCommandLine)
                {
                    StartupPathCommand.Execute();
                    if (!StartupPathCommand.CommandCompleted)
                    {
                        StartupPathCommand.StartupPath = InstallEngineWrapper.OriginalSourceFolder;
                    }
                    LogMessageStartupDictionary(MethodBase.GetCurrentMethod()?.Name);
                }
                else
                {
                    StartupPathCommand.StartupPath = InstallEngineWrapper.OriginalSourceFolder;
                }
            }

            // Skipped for layout. Otherwise an empty bundle layout directory is filled from the
            // startup path, or, when that is empty too, from a fresh command's default cache path.
            // The field is read directly; InitLogging in RunBusinessLogic has already created the
            // wrapper by this point.
            if (_installEngineWrapper.CommandAction != LaunchAction.Layout)
            {
                if (String.IsNullOrEmpty(InstallEngineWrapper.WixBundleLayoutDirectory))
                {
                    if (!String.IsNullOrEmpty(StartupPathCommand?.StartupPath))
                    {
                        InstallEngineWrapper.WixBundleLayoutDirectory = StartupPathCommand?.StartupPath;
                    }
                    else
                    {
                        // It is still empty, than use default
                        var startupPathCommand = new StartupPathCommand(ErrorManagerEvents) { InstallEngineWrapper = InstallEngineWrapper };
                        InstallEngineWrapper.WixBundleLayoutDirectory = startupPathCommand.DefaultStartupCachePath;
                    }
                }
            }

            LogMessageWixBundleLayoutDictionary(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// Runs after InitLogging has applied the persisted settings, so a log level or path given
        /// on the command line overrides them for this run. Nothing changes when the command is
        /// absent.
        /// </summary>
        private void HandleLogLevelCommand()
        {
            if (LogLevelCommand != null && LogLevelCommand.OnCommandLine)
            {
                // On command line -> Check log level and path
                LogLevelCommand.HandleLogLevelCommand(out ELogLevel wixLogLevel, out string logPath);
                WixLogger.LogLevel = wixLogLevel;
                WixLogger.LogArchivePath = logPath;
                LogMessageLogLevelAndPath(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        /// <summary>
        /// pass-thru for <see cref="BundleHelper"/>.
        /// </summary>
        /// <returns></returns>
        public Result ResolveSource(IInstallEngineWrapper engine, ResolveSourceEventArgs eventArgs)
        {
            // Passes the engine and event arguments through unchanged; BundleHelper decides the
            // result.
            return BundleHelper.ResolveSource(engine, eventArgs);
        }


        /// <summary>
        /// The order matters. The domain handler is registered first so later failures are logged.
        /// The resource dictionary step creates the WPF Application that the pack URIs need before
        /// InitializeResources loads them. The dispatcher is created here on the calling thread.
        /// The help action returns after the dispatcher loop ends, without building the model.
        /// BuildModel can throw when not in a clean room.
        /// </summary>
        public void Run()
        {
            HandleDomainExceptions();

            if (IsDebugSession())
            {
                WaitOnDebugger();
            }

            InitializeResourceDictionary();

            _applicationDispatcher = CreateApplicationDispatcher();

            InitializeResources();

            if (IsHelpAction())
            {
                ExitCode = 0;
                ShowHelp();
                WaitUntilProcessFinished();
                return;
            }

            BuildModel();

            if (IsGuiNeeded())
            {
                // The business thread is started before the splash screen (shown by
                // StartUiProcessing) and dispatcher. It spins in WaitUntilUiIsReady until
                // DispatcherStarted becomes true.
                RunBusinessLogicInNewThread();
                StartUiProcessing();
                WaitUntilProcessFinished();
            }
            else
            {
                // Without a GUI, the business logic runs on the calling thread and Run returns
                // without entering a dispatcher loop.
                RunBusinessLogic();
            }
        }

        #endregion

        #region protected & private methods

        /// <summary>
        /// Used for logging; reading it can create the engine wrapper.
        /// </summary>
        protected string GetInfoString()
        {
            return $"Admin: {IsAdminMode()} Embedded: {IsEmbeddedMode()} Action: {BundleAction()}";
        }

        protected void HandleDomainExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
        }

        protected void WaitOnDebugger()
        {
            DebuggerHelper.WaitForDebugger(60);
        }

        /// <summary>
        /// Wait till all Post processor processes are finished but max 10 seconds
        /// </summary>
        private void WaitOnPostProcessorProcessCompletions()
        {
            // Polls every 100 ms and gives up after 10000 ms even if a post-processor is still
            // running, so this adds at most about ten seconds to startup.
            Stopwatch sw = Stopwatch.StartNew();
            while (ProcessTreeHelper.IsPostProcessorProcessRunning() && sw.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(100);
            }
        }

        private void RunBusinessLogicInNewThread()
        {
            // A background thread does not keep the process alive once the foreground thread
            // running the dispatcher has ended.
            BusinessThread.IsBackground = true;
            BusinessThread.Start();
        }

        /// <summary>
        /// Runs on the business thread. It waits for the dispatcher and runs the business logic.
        /// For an install it then waits until the upgrade manager reports a valid state, and for a
        /// shown view it waits the minimum display time before ChangeView runs through the
        /// dispatcher. Any exception is logged with the current stack trace, and the thread then
        /// ends.
        /// </summary>
        private void RunBusinessLogicWhenUiIsReady(object obj)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            try
            {
                WaitUntilUiIsReady();
                RunBusinessLogic();
                if (IsInstallAction())
                {
                    WaitUntilUpgradeStateIsValid();
                }

                if (IsInstallerViewToBeShown())
                {
                    // waits (with 10 ms precision) till minimum display time is elapsed than return 
                    while (!IsInhibitTimeElapsed())
                    {
                        Thread.Sleep(10);
                    }

                    // ChangeView is run through the application dispatcher rather than directly on
                    // this background thread.
                    ApplicationDispatcher?.SafeExecutionSync(ChangeView);
                }
            }
            catch (Exception exception)
            {
                LogMessage(classMethod, WixLogger.GetStringAsOneLineString(Environment.StackTrace));
                LogException(classMethod, exception);
            }
        }

        /// <summary>
        /// Only to be implemented in child method
        /// </summary>
        protected virtual void ChangeView()
        {
        }

        private void WaitUntilUpgradeStateIsValid()
        {
            // Polls every 10 ms with no timeout. Reading UpgradeManager here creates it, with its
            // handlers, if it does not exist yet.
            while (!UpgradeManager.UpgradeStateValid)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// when starting installer in new thread, we have to wait till we send commandline parameters.
        /// </summary>
        protected void WaitUntilUiIsReady()
        {
            // Polls every 10 ms with no timeout, so if the dispatcher never starts, the business
            // thread stays in this loop.
            while (!ApplicationDispatcher.DispatcherStarted)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Called on the main thread after the business thread has started and before the
        /// dispatcher loop; the base does nothing.
        /// </summary>
        protected virtual void StartUiProcessing()
        {
        }

        protected void ShowHelp()
        {
            // Needs a dialog manager from a derived class. The close callback quits the engine.
            DialogManager.ShowHelp(OnRequestCloseHelp);
        }

        /// <summary>
        /// Blocks the calling thread in the dispatcher loop until that loop is shut down.
        /// Exceptions from the loop are logged, and the method then returns.
        /// </summary>
        protected virtual void WaitUntilProcessFinished()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            LogMessage(classMethod, "Called");
            try
            {
                WixLogger.Info(classMethod, $"starting dispatcher in thread #{Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}'");
                // Only used to log which thread owns the current dispatcher, so it can be compared
                // with the thread that runs the loop.
                Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                WixLogger.Info(classMethod, $"Dispatcher using thread {dispatcher.Thread.ManagedThreadId}");
                ApplicationDispatcher.Run();
            }
            catch (Exception exception)
            {
                LogException(classMethod, exception);
            }
        }

        /// <summary>
        /// InitializeBusinessLogic runs before the URI is built, so the WPF Application, and with
        /// it the pack scheme, exist first. A failure is logged and leaves _resourceDictionary
        /// unset.
        /// </summary>
        private void InitializeResourceDictionary()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            try
            {
                Assembly assembly = FindResourceAssembly();
                InitializeBusinessLogic();

                _resourceDictionary = new ResourceDictionary
                {
                    Source = new Uri($"pack://application:,,,/{assembly.GetName().Name};component/Views/Themes/ResourceDictionary.xaml",
                        UriKind.RelativeOrAbsolute)
                };
            }
            catch (Exception exception)
            {
                WixLogger.Exception(classMethod, exception);
            }
        }

        protected void InitializeBusinessLogic()
        {
            // A WPF Application is constructed only when none exists or when the pack scheme is
            // not yet registered with Uri. The constructor sets Application.Current, so the new
            // instance is not stored anywhere else.
            if (System.Windows.Application.Current == null || !UriParser.IsKnownScheme(@"pack"))
            {
                // ReSharper disable once ObjectCreationAsStatement
                new System.Windows.Application();
            }
        }

        /// <summary>
        /// Sets the resource assembly first, because LoadComponent resolves relative component URIs
        /// against it. A load failure is logged and nothing is merged. AppName is updated even when
        /// no WPF Application exists.
        /// </summary>
        protected void InitializeResources()
        {
            SetResourceAssembly();

            if (System.Windows.Application.Current != null)
            {
                ResourceDictionary dictionary = null;
                try
                {
                    dictionary =
                        (ResourceDictionary)System.Windows.Application.LoadComponent(
                            new Uri(UIConstants.ResourceDictionaryComponent ?? "", UriKind.Relative));
                }
                catch (Exception e)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, e);
                }

                if (dictionary != null)
                {
                    System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionary);
                }
            }
            AppName = Properties.Resources.AppName;
        }

        /// <summary>
        /// Override for applications with custom UI
        /// </summary>
        protected virtual void SetResourceAssembly()
        {
            // Leaves an assembly that is already set in place. Application.ResourceAssembly can be
            // set only once, so a second assignment would throw.
            if (System.Windows.Application.ResourceAssembly == null)
            {
                System.Windows.Application.ResourceAssembly = typeof(WixBootstrapperApplicationRoot).Assembly;
            }
        }

        /// <summary>
        /// Ignored without a GUI, so the business logic can report progress on either path.
        /// </summary>
        protected void SetUiProgressText(string text)
        {
            if (IsGuiNeeded())
                DialogManager.SetSplashScreenProgressViewModel(text);
        }

        /// <summary>
        /// returns true if minimum view time is elapsed, otherwise returns false.
        /// configuration is in installer configuration properties (BA)
        /// </summary>
        /// <returns></returns>
        protected bool IsInhibitTimeElapsed()
        {
            // True when there is no dialog manager, so the polling loops in QuitAfterInhibitTime
            // and on the business thread end at once.
            bool result = true;

            if (DialogManager != null)
            {
                result = DialogManager.IsInhibitTimeElapsed();
            }
            return result;
        }

        /// <summary>
        /// Initializes the WiX logging functionality.
        /// </summary>
        private void InitLogging()
        {
            // Called from RunBusinessLogic before the command line is handled. The logger is
            // created from the engine wrapper, so reading the property here can create the
            // wrapper.
            WixLogger.Create(InstallEngineWrapper);

            // The default level and path set next are replaced by the persisted values below, and
            // later by any command-line log options.
            WixLogger.FindPostProcessorParameters = FindPostProcessorParameter;
            WixLogger.LogLevel = ELogLevel.Debug; //Default is debug. User can change through command line argument as long as parameterization is still open
            WixLogger.LogArchivePath = InstallerVariables.DefaultLogFolderPath; //Default log archive path. User can change through command line argument as long as parameterization is still open.
            InitSessionLogger();

            PreConfigureWixLoggerWithPersistedSettings();

            //Get the correct log index (SessionId) BEFORE logging is firing the first times
            InitialPrepareLogIndex(InstallEngineWrapper);

            //if log rotation is expired, then the first log action will start a new log file
            // So the SessionId has been recalculate before.
            WixLogger.DoPreProcessing();
        }

        /// <summary>
        /// Initialize the shared sessionlogger.
        /// The sessionlogger was used by several processes.
        /// </summary>
        private static void InitSessionLogger()
        {
            // Make sure the directory exists
            string logFolderPath = InstallerVariables.DefaultLogFolderPath;
            DirHelper.MakeSureDirectoryExists(logFolderPath);
            SessionLogger.SetLogFolder(logFolderPath);
        }

        /// <summary>
        /// Reads the persisted log level and apply it to the wix logger because now installer is hosted in new session.
        /// 
        /// Reads the persisted log path and apply it to the wix logger because now installer is hosted in new session.
        /// 
        /// Keep or delete logs after successful installation?
        /// </summary>
        private void PreConfigureWixLoggerWithPersistedSettings()
        {
            // if not exists / not readable, get value from settings
            PersistenceManager.ReadLogLevel(out ELogLevel logLevel);

            // configure logger
            WixLogger.LogLevel = logLevel;
            // persist log level
            PersistenceManager.WriteLogLevel(logLevel);


            // if not exists / not readable, get value from settings
            PersistenceManager.ReadLogPath(out string logPath);
            // configure logger
            WixLogger.LogArchivePath = logPath;
            // persist log path
            PersistenceManager.WriteLogPath(logPath);

            // Keep or delete logs after successful installation?
            PersistenceManager.ReadKeepLogAfterUninstall(out bool keepLogAfterUninstall);
            // persist
            PersistenceManager.WriteKeepLogAfterUninstall(keepLogAfterUninstall);

            // read from settings
            PersistenceManager.ReadLanguageCode(out string languageCode);
            // Each setting is read and immediately written back, so after this runs, the persisted
            // store holds an explicit value for every one of these settings, whatever the read
            // returned.
            PersistenceManager.WriteLanguageCode(languageCode);
        }

        /// <summary>
        /// Republishes the wrapper to InstallerVariables before reading the compact name through
        /// it. Only the top-most installer process in the process tree resets the log index; other
        /// installer processes keep the current index.
        /// </summary>
        private void InitialPrepareLogIndex(IInstallEngineWrapper installEngineWrapper)
        {
            var currentProcessTreeInfo = new ProcessTreeInfo();
            InstallerVariables.InstallEngineWrapper = installEngineWrapper;
            currentProcessTreeInfo.InstallerCompactName = InstallerVariables.InstallerCompactName;

            if (ProcessTreeHelper.IsTopMostDravovanInstallerProcess(currentProcessTreeInfo))
            {
                WixLogger.ResetLogIndex();
            }

        }

        /// <summary>
        /// Runs the business logic sequence.
        /// </summary>
        protected virtual void RunBusinessLogic()
        {
            // Order: wait for post-processors, register the dialog events and the bootstrapper
            // manager, set up logging, then parse and apply the command line before prevalidation.
            // The startup path goes to the media reader before the language manager and
            // running-process info are initialised, and only then is the command line validated.
            // Finally, non-upgradable bundles raise an error event or trigger a cleanup.
            WaitOnPostProcessorProcessCompletions();
            // Requires a dialog manager; the base CreateDialogManager returns null.
            DialogManager.RegisterEvents(ErrorManager.ErrorSubscription);
            ApplicationInterfaceFactory.SetBootstrapperManager(BootstrapperManager);
            InitLogging();

            CommandLineInterpreter.Initialize();

            LogCommandLineArgs(MethodBase.GetCurrentMethod()?.Name);
            LogRunningProcessId(MethodBase.GetCurrentMethod()?.Name);

            HandleStartupPathCommand();
            HandleLogLevelCommand();

            // do pre-validation infrastructure
            DoPreValidation();

            LogMessage(MethodBase.GetCurrentMethod()?.Name, $"StartupPath = '{StartupPathCommand.StartupPath}', current dir = '{Environment.CurrentDirectory}'. Info = {GetInfoString()}");

            MediaReader.StartupLocation = StartupPathCommand.StartupPath;

            LanguageManager.Initialize();

            UpdateRunningProcessInfo();

            CommandLineInterpreter.Validate();

            // Raising this error event does not stop the sequence; the registered-bundle check
            // below still runs.
            if (!IsAllInstalledProductBundlesUpgradable())
            {
                InvokePreviousInstallationDetectedErrorEvent();
            }

            if (!IsAllRegisteredProductBundlesUpgradable())
            {
                CleanupRegisteredProductBundlesNotUpgradable();
            }
        }

        private bool IsAllInstalledProductBundlesUpgradable()
        {
            RegistryUninstallEntry registryUninstallEntry = new RegistryUninstallEntry();

            var result = registryUninstallEntry.IsAllInstalledProductBundlesUpgradable();

            return result;
        }

        private bool IsAllRegisteredProductBundlesUpgradable()
        {
            RegistryUninstallEntry registryUninstallEntry = new RegistryUninstallEntry();

            var result = registryUninstallEntry.IsAllRegisteredProductBundlesUpgradable();

            return result;
        }

        /// <summary>
        /// Runs only when the path of the current executable can be found. The argument is a dash
        /// followed by the cleanup command name, which is how the elevated child run is recognised.
        /// </summary>
        private void CleanupRegisteredProductBundlesNotUpgradable()
        {
            RegistryUninstallEntry registryUninstallEntry = new RegistryUninstallEntry();

            if (registryUninstallEntry.FindCurrentProcessExecutableFullPath(out string processFullPath))
            {
                string arguments = "-" + InstallerConstants.PbCleanupCommand;
                CleanupNotUpgradableProductBundlesElevated(registryUninstallEntry, processFullPath, arguments);
            }
        }

        /// <summary>
        /// An elevated process cleans up by itself. If it was started with the cleanup command, it
        /// then exits with 0, so an elevated child ends here. A non-elevated process starts an
        /// elevated copy of itself with that argument and waits, and the child's exit code is only
        /// logged. A Win32Exception is raised as elevation cancelled by the user, with its native
        /// code, and then logged; other exceptions are only logged.
        /// </summary>
        private void CleanupNotUpgradableProductBundlesElevated(RegistryUninstallEntry registryUninstallEntry, string fullPath, string arguments)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;

            try
            {
                if (registryUninstallEntry.IsCurrentProcessElevated())
                {
                    WixLogger.Info(classMethod, "Current process is elevated.");

                    CleanupNotUpgradableProductBundles(registryUninstallEntry);

                    //Only exit in elevated mode.
                    if (CommandLineInterpreter?.GetFirstCommandToExecuteOfType<PbCleanupCommand>() != null)
                    {
                        WixLogger.Info(classMethod, "Exit pb cleanup child process.");
                        Environment.Exit(0);
                    }
                }
                else
                {
                    WixLogger.Info(classMethod, "Start child process '" + fullPath + "' arguments '" + arguments + "' and wait.");

                    registryUninstallEntry.TemporaryExecuteNewElevatedProcess(fullPath, arguments, out int exitCode);

                    WixLogger.Info(classMethod, $"Child process exited. Exit code = {exitCode}");
                }
            }
            catch (Win32Exception win32Exception)
            {
                WixLogger.Info(classMethod, $"win32Exception.NativeErrorCode = {win32Exception.NativeErrorCode}");
                InvokeElevationCanceledByUser(classMethod, win32Exception.NativeErrorCode);
                LogException(classMethod, win32Exception);
            }
            catch (Exception exception)
            {
                LogException(classMethod, exception);
            }
        }

        private void CleanupNotUpgradableProductBundles(RegistryUninstallEntry registryUninstallEntry)
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;

            try
            {
                WixLogger.Info(classMethod, "Cleanup begins...");
                registryUninstallEntry.CleanupNotUpgradableProductBundles();
                WixLogger.Info(classMethod, "Cleanup finished.");
            }
            catch (Exception exception)
            {
                //Only log the Exception, keep on going and try running the installer until detect-phase.
                LogException(classMethod, exception);
            }
        }

        /// <summary>
        /// Unknown commands and wrong arguments are checked before the validation manager
        /// prevalidates. Both checks run before the startup path reaches the media reader.
        /// </summary>
        private void DoPreValidation()
        {
            CommandLineInterpreter?.CheckUnknownCommandsAndWrongArguments();
            ValidationManager?.Prevalidate();
        }

        protected bool ReadBootstrapperMetaData(string version, string callingClassMethod)
        {
            return BootstrapperMetaReader.Read(version, callingClassMethod);
        }

        /// <summary>
        /// Subscribes before starting detection, so a completion raised quickly is not missed.
        /// OnDetectComplete removes the subscription itself.
        /// </summary>
        protected void Detect()
        {
            BootstrapperManager.SubscribeToDetectComplete(OnDetectComplete);
            BootstrapperManager.Detect();
        }

        /// <summary>
        /// An upgrade is attempted only with a GUI, an install action and ShouldUpgrade returning
        /// true, after BundleVersion is set to the bundle's Version. In that case the upgrade's
        /// result is returned, and DetectResetEvent is left to the status handler. Every other path
        /// sets DetectResetEvent and returns true.
        /// </summary>
        protected virtual async Task<bool> ProcessPostDetectActions()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool result = true;

            WixLogger.Info(classMethod, $" Called");

            if (IsGuiNeeded() && IsInstallAction())
            {
                UpgradeManager.BundleVersion = Version;
                if (UpgradeManager.ShouldUpgrade() && !IsUninstallAction())
                {
                    result = await UpgradeManager.Upgrade();
                }
                else
                {
                    DetectResetEvent.Set();
                }
            }
            else
            {
                DetectResetEvent.Set();
            }

            return result;
        }

        /// <summary>
        /// Creates the per-process mutex first, then checks the single-run mutex. The
        /// parent-process check, and the flag handed to WixLogger, happen only when another holder
        /// of the single-run name exists.
        /// </summary>
        protected void UpdateRunningProcessInfo()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            LogMessage(classMethod, "Called");

            UpdateRunningProcessLock();
            UpdateRunningInfo(out bool bRunning);

            if (bRunning)
            {
                UpdateRunningProcessParentInfo();
                WixLogger.IsOtherTopMostInstanceRunning = IsOtherTopMostInstanceRunning;
            }
            LogMessageFinished(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// Blocks the calling thread, polling every 10 ms. With no dialog manager it quits at once.
        /// </summary>
        protected void QuitAfterInhibitTime(int exitCode)
        {
            // waits (with 10 ms precision) till minimum display time is elapsed than quit 
            while (!IsInhibitTimeElapsed())
            {
                Thread.Sleep(10);
            }

            Quit(exitCode);
        }

        /// <summary>
        /// Engine errors are logged and not rethrown, so callers such as event handlers continue
        /// after a failed quit.
        /// </summary>
        protected virtual void Quit(int exitCode)
        {
            try
            {
                InstallEngineWrapper.Quit(exitCode);
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// Does nothing when the bootstrapper manager is null, which only an override of
        /// CreateBootstrapperManager can produce. Each call builds a fresh logger endpoint for
        /// Prepare before Process runs.
        /// </summary>
        protected virtual void Process()
        {
            if (BootstrapperManager != null)
            {
                BootstrapperManager.Prepare(this.LoggerErrorMessageEndpoint);
                BootstrapperManager.Process();
            }
        }

        /// <summary>
        /// Only makes sure a WPF Application exists.
        /// </summary>
        protected void InitializeObjectGraph()
        {
            InitializeBusinessLogic();
        }

        /// <summary>
        /// Relies on IsOtherTopMostInstanceRunning having been computed by
        /// UpdateRunningProcessInfo, which RunBusinessLogic calls. The check runs only while the
        /// WiX application reports that an installer command is executing.
        /// </summary>
        protected virtual void CheckRunningInstallerActivities()
        {
            string classMethod = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            LogMessage(classMethod, "CheckRunningInstallerActivities Called");
            if (WixApplication != null)
            {
                if (WixApplication.IsInstallerCommandExecuting())
                {
                    WixLogger.Info(classMethod, $"*** Starting in ApplicationRoot with Action {_installEngineWrapper.CommandAction}");
                    CheckInstallerActivity();
                }
                else
                {
                    WixLogger.Info(classMethod, $"*** Starting in ApplicationRoot. IsInstallerCommandExecuting = false ");
                }
            }
            else
            {
                WixLogger.Info(classMethod, $"WixApplication = null.");
            }
        }

        private void CheckInstallerActivity()
        {
            if (IsOtherTopMostInstanceRunning)
            {
                InvokeAlreadyRunningErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        /// <summary>
        /// Checks if another instance of the current application is running.
        /// </summary>
        private void UpdateRunningInfo(out bool running)
        {
            // calculate the mutex name by app unique id of current installer engine
            // and add version at the end.
            // So you get for example: {8A112408-F9F6-4821-86E0-718861FBB567}_125.0.5477.
            // A global or local mutex will be used in a way that another instance within the same session will be found.
            string mutexName = FindSingleRunLockMutexName();

            running = false;

            LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Start checking mutex '{mutexName}'");
            // An existing name means another holder is running; the opened handle is stored, and
            // running becomes true. In the other branch the mutex is created with initiallyOwned
            // false, so other instances detect that the name exists, not that it is held.
            if (Mutex.TryOpenExisting(mutexName, out Mutex singleRunLock))
            {
                // Another instance is running:
                _singleRunLock = singleRunLock;
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Opened mutex '{mutexName}'");
                running = true;
            }
            else
            {
                // First instance will immediately lock the mutex.
                _singleRunLock = new Mutex(false, mutexName);
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Created new mutex '{mutexName}'");
                // Note that the mutex will automatically be disposed 
                // by the framework when the AppDomain is shut down.
            }
        }

        /// <summary>
        /// Called only when the single-run mutex already exists. If the parent process's
        /// per-process mutex for this AppUniqueId exists, nothing changes; otherwise another
        /// top-most instance is assumed. Example: id abc with parent process 1000 probes abc_1000.
        /// A handle opened here is not stored.
        /// </summary>
        private void UpdateRunningProcessParentInfo()
        {
            // Get current process object
            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

            //Try to open mutex of parent process for checking, if the parent process belongs to current product installer instance
            Process parentProcess = currentProcess.Parent();
            string parentMutexName = $"{AppUniqueId}_{parentProcess.Id}";
            LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Start checking mutex '{parentMutexName}'");
            if (!Mutex.TryOpenExisting(parentMutexName, out Mutex singleRunProcessLock))
            {
                // Another instance is running:
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Mutex '{parentMutexName}' not locked.");
                IsOtherTopMostInstanceRunning = true;
            }
            else
            {
                // First session is running:
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Mutex '{parentMutexName}' locked.");
            }
        }

        /// <summary>
        /// Registers a mutex named after AppUniqueId and this process id, the same format that
        /// UpdateRunningProcessParentInfo probes for a parent process. Both branches keep the
        /// handle in the static field.
        /// </summary>
        private void UpdateRunningProcessLock()
        {
            // Get current process object
            LogMessage(MethodBase.GetCurrentMethod()?.Name, "UpdateRunningProcessLock Called");
            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            string mutexName = FindSingleRunProcessLockMutexName(currentProcess);

            LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Start checking mutex '{mutexName}'");
            if (Mutex.TryOpenExisting(mutexName, out Mutex singleRunProcessLock))
            {
                // Session instance is running. Not supported
                _singleRunProcessLock = singleRunProcessLock;
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Opened mutex '{mutexName}'");
            }
            else
            {
                // First session is running:
                // First instance will immediately lock the mutex.
                _singleRunProcessLock = new Mutex(false, mutexName);
                LogMessage(MethodBase.GetCurrentMethod()?.Name, $"Created new mutex '{mutexName}'");
                // Note that the mutex will automatically be disposed 
                // by the framework when the AppDomain is shut down.
            }
        }

        protected string GetHelpFileContent()
        {
            return Properties.Resources.Helpfile;
        }

        /// <summary>
        /// Discards the result of CreateModel, so a failed metadata read does not stop Run; only
        /// the clean-room exception propagates.
        /// </summary>
        protected void BuildModel()
        {
            CreateModel();
        }

        #endregion

        #region log functions

        /// <summary>
        /// The Invoke methods raise error events through ErrorManagerEvents, each with a fixed
        /// error code and a message prefixed with class and method information; the subscribers
        /// decide what follows. This one adds BootstrapperManager.FinalResult to the message, and
        /// reading it can create the manager.
        /// </summary>
        protected void InvokeConditionEvaluationFailed(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this
                , DaltelixErrors.ConditionEvaluationFailed
                , $"{classMethodInfo}: Condition evaluation failed, for details analyze log file, exit code = {BootstrapperManager.FinalResult}!");
        }

        /// <summary>
        /// The process name and the action are passed as separate arguments next to the message
        /// text.
        /// </summary>
        protected void InvokeProductIsRunningErrorEvent(string methodName, string processName, string action)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this
                , DaltelixErrors.ProductIsRunningWhileUninstallInstaller
                , processName
                , action
                , $"{classMethodInfo}: Product is running!");
        }

        private void InvokeAlreadyRunningErrorEvent(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this
                , DaltelixErrors.AlreadyRunning
                , $"{classMethodInfo}: Already running!");
        }

        /// <summary>
        /// The native error code from the Win32Exception is embedded in the message.
        /// </summary>
        private void InvokeElevationCanceledByUser(string methodName, int nativeErrorCode)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this
                , DaltelixErrors.ElevationCanceledByUser
                , $"{classMethodInfo}: The elevation was canceled by the user, error code = {nativeErrorCode}!");
        }

        /// <summary>
        /// The message names OnDetectComplete, whichever method calls this, and includes the
        /// failing status.
        /// </summary>
        protected void InvokeDetectFailedErrorEvent(DetectCompleteEventArgs e)
        {
            ErrorManagerEvents.Error(this
                , DaltelixErrors.DetectFailed
                , $"{GetType().Name}::OnDetectComplete: ({typeof(WixBootstrapperApplicationRoot).Name}) Detect failed, status = {e.Status}");
        }

        private void InvokeUpgradeFailedErrorEvent()
        {
            ErrorManagerEvents.Error(this
                , DaltelixErrors.UpgradeFailed1
                , $"{GetType().Name}::OnDetectComplete: ({typeof(WixBootstrapperApplicationRoot).Name}) Upgrade failed!");
        }

        private void InvokePreviousInstallationDetectedErrorEvent()
        {
            ErrorManagerEvents.Error(this
                , DaltelixErrors.InstalledProductBootstrapperNotUpgradable
                , $"{GetType().Name} ({typeof(WixBootstrapperApplicationRoot).Name}) installation failed!");
        }

        private void LogMessageMetaReaderNotLoaded(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), "Metareader not loaded.");
        }

        /// <summary>
        /// Flattens the full current stack trace into one line, so a single log entry shows how the
        /// method was reached.
        /// </summary>
        private void LogMessageFinished(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"end StackTrace: {WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");
        }

        private void LogMessageWixBundleLayoutDictionary(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Wix bundle layout directory: " + InstallEngineWrapper.WixBundleLayoutDirectory);
        }

        private void LogMessageStartupDictionary(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Startup directory: " + StartupPathCommand.StartupPath);
        }

        private void LogMessageLogLevelAndPath(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $" log level = {WixLogger.LogLevel}, log path = {WixLogger.LogArchivePath}");
        }

        /// <summary>
        /// Joins the engine's argument list back into one command-line string for a single log
        /// line.
        /// </summary>
        private void LogCommandLineArgs(string methodName)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            string message = "Commandline = " + Tokenizer.FormatCommandLine(InstallEngineWrapper.GetCommandLineArgs());
            WixLogger.Info(classMethodInfo, message);
        }

        private void LogRunningProcessId(string methodName)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            string message = $"ProcessId = {System.Diagnostics.Process.GetCurrentProcess().Id}";
            WixLogger.Info(classMethodInfo, message);
        }

        /// <summary>
        /// A null argument is logged as such instead of being dereferenced.
        /// </summary>
        private void LogMessageUpgradeManagerUpgradeStatusChanged(string methodName, UpgraderStatusEventArgs args)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            if (args != null)
            {
                WixLogger.Info(classMethodInfo, $"UpgradeManager UpgradeStatus changed to '{args.Status}'");
            }
            else
            {
                WixLogger.Info(classMethodInfo, $"UpgradeManager UpgradeStatus changed. args = null");
            }
        }

        /// <summary>
        /// Substitutes an empty string when the class-method information is null.
        /// </summary>
        protected void LogMessage(string methodName, string message)
        {
            WixLogger.Print(GetClassMethodInfo(methodName) ?? "", message);
        }

        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        /// <summary>
        /// Uses the runtime type, so messages from a derived class carry the derived class name.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion log functions
    }
}
