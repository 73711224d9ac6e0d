/*
 * Sits between the installer user interface and the WiX Burn engine, holding the engine wrapper,
 * error manager, dispatcher, metadata and persistence objects it is given and building three
 * controllers from them: command line, media and engine. Each controller is created lazily on
 * first access. Creating the command line controller reads the engine and media controllers, and
 * creating the engine controller reads the media controller, so the first access to any of them
 * can build the others in a fixed order. Engine and wrapper events are re-raised through this
 * class's own events, and failed cache steps are turned into cancel requests. Install and
 * uninstall run either on the caller's thread or on the thread pool, and every exit path goes
 * through Quit(int), which hands an exit code to the engine controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Engine;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Media;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerBL.Interfaces.Definitions;
using InstallerBL.Interfaces.Events;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper
{
    /// <summary>
    /// Bootstrapper Manager
    /// </summary>
    public class BootstrapperManager
        : IBootstrapperManager
          , IDispatcherHelper
    {
        /// <summary>
        /// Status reported when no public source for a package could be resolved
        /// </summary>
        private const int ResolveSourceNoPublicSource = -2147012889;

        /// <summary>
        ///     Command line interpreter
        /// </summary>
        private readonly ICommandLineInterpreter _commandLineInterpreter;

        /// <summary>
        /// The Api, which is used by the ui applications.
        /// </summary>
        private readonly IApplicationInterface _applicationInterface;

        /// <summary>
        /// Command Line Controller for #/u--mode
        /// </summary>
        private IInstallerCommandlineController _commandlineController;

        /// <summary>
        /// Installer Media Controller
        /// </summary>
        private IInstallerMediaController _mediaController;

        /// <summary>
        /// Msi Installer Engine Controller
        /// </summary>
        private IInstallerEngineController _engineController;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bootstrapperApplicationRoot"></param>
        /// <param name="errorManager"></param>
        /// <param name="installEngineWrapper"></param>
        /// <param name="applicationDispatcher"></param>
        /// <param name="bootstrapperMetaReader"></param>
        /// <param name="commandLineInterpreter"></param>
        /// <param name="persistenceManager"></param>
        /// <param name="mediaReader"></param>
        public BootstrapperManager(
            IBootstrapperApplicationRoot bootstrapperApplicationRoot,
            IErrorManager errorManager,
            IInstallEngineWrapper installEngineWrapper,
            ApplicationDispatcher applicationDispatcher,
            IBootstrapperMetaReader bootstrapperMetaReader,
            ICommandLineInterpreter commandLineInterpreter, 
            IPersistenceManager persistenceManager,
            IMediaReader mediaReader)
        {
            // Logs before any property is assigned. It is still safe here because
            // GetClassMethodInfo only needs GetType(), not the injected objects. The constructor
            // only stores dependencies; no controller is created until one of the lazy properties
            // is first read.
            LogMessageConstructorCalled(MethodBase.GetCurrentMethod()?.Name);
            ErrorManager = errorManager;
            InstallEngineWrapper = installEngineWrapper;
            ApplicationDispatcher = applicationDispatcher;
            BootstrapperMetaReader = bootstrapperMetaReader;
            _commandLineInterpreter = commandLineInterpreter;
            PersistenceManager = persistenceManager;
            MediaReader = mediaReader;
            BootstrapperApplicationRoot = bootstrapperApplicationRoot;

            // Must run after ErrorManager and BootstrapperMetaReader are assigned, because
            // ErrorManagerEvents reads ErrorManager. Moving this line above those assignments
            // would throw a NullReferenceException. The engine controller is attached to this
            // interface later, in CreateEngineController.
            _applicationInterface = Application.ApplicationInterfaceFactory.CreateApplicationInterface(ErrorManagerEvents, null, BootstrapperMetaReader);        
        }

        /// <summary>
        /// Supplies IsProductBootstrapper to the media controller and is handed whole to the engine
        /// controller.
        /// </summary>
        private IBootstrapperApplicationRoot BootstrapperApplicationRoot { get; }
        /// <summary>
        /// Only passed on to the engine controller when it is built.
        /// </summary>
        private IMediaReader MediaReader { get; }

        /// <summary>
        ///     Error message collector
        /// </summary>
        public IErrorManager ErrorManager { get; }

        /// <summary>
        /// Bootstrapper Manager Events
        /// </summary>
        private IErrorManagerEvents ErrorManagerEvents => ErrorManager.ErrorManagerEvents;

        /// <summary>
        /// Access object to msi installer
        /// </summary>
        public IInstallEngineWrapper InstallEngineWrapper { get; }

        /// <summary>
        /// Content interface on the data in the msi installer package
        /// </summary>
        private IBootstrapperMetaReader BootstrapperMetaReader { get; }

        /// <summary>
        /// Number of changed packages
        /// </summary>
        public int ChangedPackagesCount
        {
            // Reading EngineController here builds the engine controller, and through it the media
            // controller, if neither exists yet, so even this count has a construction side
            // effect. The result is 0 only if the controller comes back null.
            get
            {
                var result = 0;
                if (EngineController != null)
                {
                    result = EngineController.ChangedPackagesCount;
                }

                return result;
            }
        }

        /// <summary>
        /// Whether a product is installed
        /// </summary>
        public bool IsAnyProductInstalled
        {
            // Same lazy pattern as ChangedPackagesCount: the first read may construct controllers,
            // and false is returned only when no engine controller results.
            get
            {
                var result = false;

                if (EngineController != null)
                {
                    result = EngineController.IsAnyProductInstalled;
                }

                return result;
            }
        }

        /// <summary>
        /// Interface to persistency controller
        /// </summary>
        public IPersistenceManager PersistenceManager { get; }

        /// <summary>
        /// Dispatcher for teh application
        /// </summary>
        public ApplicationDispatcher ApplicationDispatcher { get; }

        /// <summary>
        /// Whether the bundle is installed
        /// </summary>
        public bool IsBundleInstalled
        {
            get
            {
                var result = false;
                if (EngineController != null)
                {
                    result = EngineController.IsBundleInstalled;
                }
                return result;
            }
        }

        /// <summary>
        /// Product which is actually set as active one
        /// </summary>
        public UseCaseProduct ActiveProduct
        {
            get
            {
                // Returns null when there is no engine controller, so callers such as
                // ActiveProductName must check for null.
                UseCaseProduct useCaseProduct = null;
                if (EngineController != null)
                {
                    useCaseProduct = EngineController.ActiveProduct;
                }
                return useCaseProduct;
            }

            // If there is no engine controller, the assignment is dropped without any error.
            // SetActiveProduct instead calls a method on the controller and does not check for
            // null.
            set
            {
                if (EngineController != null)
                {
                    EngineController.ActiveProduct = value;
                }
            }
        }

        /// <summary>
        /// Product name of the selected product
        /// </summary>
        public string ActiveProductName
        {
            get
            {
                // Falls back to an empty string, not null. ActiveProduct is read twice, and each
                // read goes back to the engine controller.
                var result = string.Empty;
                if (ActiveProduct != null)
                {
                    result = ActiveProduct.DisplayName;
                }
                return result;
            }
        }

        /// <summary>
        /// Whether execution is configured in admin mode
        /// or with user interface
        /// </summary>
        public bool IsAdminMode => FindValueForAdminMode();

        /// <summary>
        /// Command Line Controller
        /// </summary>
        public IInstallerCommandlineController CommandlineController => _commandlineController ?? (_commandlineController = CreateCommandlineController());

        /// <summary>
        /// Media Controller
        /// </summary>
        protected IInstallerMediaController MediaController => _mediaController ?? (_mediaController = CreateMediaController());

        /// <summary>
        /// Engine Controller
        /// </summary>
        private IInstallerEngineController EngineController => _engineController ?? (_engineController = CreateEngineController());

        /// <summary>
        /// Whether the execution is an installer action 
        /// </summary>
        public bool IsInstallerAction => CommandlineController.IsInstallerAction;

        /// <summary>
        /// Type of the execution
        /// </summary>
        public LaunchAction LaunchAction
        {
            get
            {
                // Read straight from the install engine wrapper, not from the engine controller,
                // so this property never triggers controller creation. It yields
                // LaunchAction.Unknown only when the wrapper was injected as null.
                var result = LaunchAction.Unknown;
                if (InstallEngineWrapper != null)
                {
                    result = InstallEngineWrapper.CommandAction;
                }
                return result;
            }
        }

        /// <summary>
        /// Name of the Bundle
        /// </summary>
        public string BundleName
        {
            get
            {
                // The four bundle getters share one rule: an empty string when no engine
                // controller is available, otherwise whatever the controller reports.
                var result = string.Empty;
                if (EngineController != null)
                {
                    result = EngineController.BundleName;
                }
                return result;
            }
        }

        /// <summary>
        /// Display Name of the bundle
        /// </summary>
        public string BundleDisplayName
        {
            get
            {
                var result = string.Empty;
                if (EngineController != null)
                {
                    result = EngineController.BundleDisplayName;
                }
                return result;
            }
        }

        /// <summary>
        /// Manufacturer of the Bundle
        /// </summary>
        public string BundleManufacturer
        {
            get
            {
                var result = string.Empty;
                if (EngineController!=null)
                {
                    result = EngineController.BundleManufacturer;
                }
                return result;
            }
        }

        /// <summary>
        /// Bundle version
        /// </summary>
        public string BundleVersion
        {
            get
            {
                var result = string.Empty;
                if (EngineController != null)
                {
                    result = EngineController.BundleVersion;
                }
                return result;
            }
        }

        /// <summary>
        /// List of packages to be downloaded.
        /// </summary>
        public List<MsiPackage> Packages
        {
            get
            {
                // With no engine controller, callers get a fresh empty list rather than null.
                // Otherwise the engine controller's Packages value is returned as it is.
                var result = new List<MsiPackage>();
                if (EngineController != null)
                {
                    result = EngineController.Packages;
                }
                return result;
            }
        }

        /// <summary>
        /// Final result of the process
        /// </summary>
        public int FinalResult
        {
            get
            {
                // -1 is the fallback when no engine controller exists. Quit() passes the engine's
                // FinalResult value on as the process exit code.
                int result = -1;
                if (EngineController != null)
                {
                    result = EngineController.FinalResult;
                }
                return result;
            }
        }

        public string SelectedProductUid
        {
            get
            {
                // Comes from the command line interpreter, not the engine. It is the first product
                // id the interpreter returns, or an empty string when the interpreter is null.
                var result = string.Empty;
                if (_commandLineInterpreter != null)
                {
                    result = _commandLineInterpreter.GetFirstProductUniqueId();
                }
                return result;
            }
        }

        /// <summary>
        ///     UI Level
        /// </summary>
        public WixBundleUILevel UiLevel
        {
            get
            {
                // A WixBundleUILevel of 0 is the fallback value when no engine controller exists.
                WixBundleUILevel result = 0;
                if (EngineController != null)
                {
                    result = EngineController.UiLevel;
                }
                return result;
            }
        }

        public bool IsInstallerRunning
        {
            get
            {
                var result = false;

                if (EngineController != null)
                {
                    result = EngineController.IsInstallerRunning;
                    // This log line reads ActualEngineState, IsInstallerAction, LaunchAction and
                    // UiLevel. Reading IsInstallerAction can create the command line controller if
                    // it does not exist yet.
                    LogMessageIsInstallerRunning(MethodBase.GetCurrentMethod()?.Name, result);
                }
                return result;
            }
        }

        /// <summary>
        ///     State, whether the product is active
        /// </summary>
        /// <param name="useCaseProduct">product to be checked</param>
        /// <returns>true: product is activated</returns>
        public bool IsProductActive(UseCaseProduct useCaseProduct)
        {
            var result = false;

            if (EngineController != null)
            {
                // Compares the engine's active product with the argument using ==. With no engine
                // controller the answer is false, even when the argument is null.
                result = (EngineController.ActiveProduct == useCaseProduct);
            }

            return result;
        }

        /// <summary>
        /// Bootstrapper Installer
        /// </summary>
        public IBootstrapperInstaller BootstrapperInstaller => EngineController.BootstrapperInstaller;

        /// <summary>
        /// Detect Ongoing
        /// </summary>
        public bool DetectOngoing => EngineController.DetectOngoing;

        /// <summary>
        /// Engine State
        /// </summary>
        public EngineState ActualEngineState => EngineController.ActualEngineState;
        public IBootstrapperApplicationModel Model => EngineController.Model;

        /// <summary>
        /// Handler for products detected event
        /// </summary>
        public event EventHandler ProductsDetected;

        /// <summary>
        ///     Apply Begin Event
        /// </summary>
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;

        /// <summary>
        ///     Apply complete event
        /// </summary>

        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;


        /// <summary>
        ///     Handler for planning of MSI features
        /// </summary>
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;

        /// <summary>
        ///     Handler for plan package begin
        /// </summary>
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;

        /// <summary>
        ///     Handler for plan complete
        /// </summary>
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;

        /// <summary>
        /// Execute MSI message event
        /// </summary>
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;

        /// <summary>
        /// Execute package begin event
        /// </summary>
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;

        /// <summary>
        /// Execute package complete event
        /// </summary>
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;

        /// <summary>
        /// Cache progress event
        /// </summary>
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;

        /// <summary>
        /// Cache acquire complete event
        /// </summary>
        public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;

        /// <summary>
        /// Cache complete event
        /// </summary>
        public event EventHandler<CacheCompleteEventArgs> CacheComplete;

        /// <summary>
        /// Execute progress events
        /// </summary>
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;

        /// <summary>
        /// Progress event
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Event Protocol request for product uninstallation
        /// </summary>
        public event EventHandler<UseCaseProduct> UninstallProductRequest;

        /// <summary>
        /// User Notification Event
        /// </summary>
        public event EventHandler<NotifyUserEventArgs> NotifyUserEvent;
        /// <summary>
        /// Event call for user notification
        /// </summary>
        /// <param name="text"></param>
        /// <param name="mode"></param>
        protected void OnNotifyUserEvent(string text, NotifyUserMode mode)
        {
            // Mode is used only in the event arguments. NotifyUser passes the text to the command
            // line controller separately, before this event fires.
            NotifyUserEvent?.Invoke(this, new NotifyUserEventArgs() {Text = text, Mode = mode});
        }

        /// <summary>
        /// Method for product detection.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param> 
        void OnProductsDetected(object sender, EventArgs e)
        {
            LogMessageOnProductDetected(MethodBase.GetCurrentMethod()?.Name);
            // Forwards the engine controller's original sender unchanged and logs a one-line stack
            // trace first. This handler is attached in RegisterProductsDetectedEvent.
            ProductsDetected?.Invoke(sender, e);
            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);
        }

        void OnUninstallProductRequest(object sender, UseCaseProduct e)
        {
            UninstallProductRequest?.Invoke(sender, e);
        }

        void OnProgress(object sender, ProgressEventArgs e)
        {
            Progress?.Invoke(sender, e);
        }

        void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            CacheAcquireProgress?.Invoke(sender, e);
        }

        void OnCachePackageComplete(object sender, CachePackageCompleteEventArgs args)
        {
            LogMessageOnCachePackageComplete(MethodBase.GetCurrentMethod()?.Name, args);
            // A status of 0 means success. Any other status sets Result to Cancel, which asks the
            // Burn engine to stop instead of continuing with that package. This event is never
            // forwarded to subscribers.
            if (args.Status != 0)
            {
                args.Result = Result.Cancel;
            }
        }

        void OnCacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs args)
        {
            LogMessageOnCacheVerifyComplete(MethodBase.GetCurrentMethod()?.Name, args);
            // Same rule as the package-complete handler: a nonzero verification status sets Result
            // to Cancel, and no event is raised.
            if (args.Status != 0)
            {
                args.Result = Result.Cancel;
            }
        }

        void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs args)
        {
            LogMessageOnCacheAcquireComplete(MethodBase.GetCurrentMethod()?.Name, args);
            if (args.Status != 0)
            {
                // Only nonzero statuses are handled. A status equal to ResolveSourceNoPublicSource
                // is handed to CacheAcquireComplete subscribers with Result left as the engine set
                // it. Any other failure cancels. A successful acquire (status 0) is neither
                // forwarded nor changed.
                if (args.Status == ResolveSourceNoPublicSource)
                {
                    CacheAcquireComplete?.Invoke(sender, args);
                }
                else
                {
                    args.Result = Result.Cancel;
                }
            }
        }

        void OnCacheComplete(object sender, CacheCompleteEventArgs args)
        {
            LogMessageOnCacheComplete(MethodBase.GetCurrentMethod()?.Name, args);
            // Unlike the other cache handlers, this one forwards to subscribers whatever the
            // status. The status decides only whether the log entry is info or error.
            CacheComplete?.Invoke(sender, args);
        }

        void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            ExecuteProgress?.Invoke(sender, e);
        }

        void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            LogMessageOnExecutePackageBegin(MethodBase.GetCurrentMethod()?.Name, e);
            ExecutePackageBegin?.Invoke(sender, e);
        }

        void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs args)
        {
            LogMessageOnExecutePackageComplete(MethodBase.GetCurrentMethod()?.Name, args);
            ExecutePackageComplete?.Invoke(sender, args);
        }

        void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs args)
        {
            LogMessageOnExecuteMsiMessage(MethodBase.GetCurrentMethod()?.Name, args);
            ExecuteMsiMessage?.Invoke(sender, args);
        }

        void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            // ApplyBegin and ApplyComplete are re-raised with this manager as sender. The other
            // forwarded events keep the sender from the wrapper or controller.
            ApplyBegin?.Invoke(this, e);
        }

        void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            ApplyComplete?.Invoke(this, e);
        }

        void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            PlanPackageBegin?.Invoke(sender, e);
        }

        void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            PlanComplete?.Invoke(sender, e);
        }

        void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            PlanMsiFeature?.Invoke(sender, e);
        }

        private void OnShutdownRequested(object sender, int exitCode)
        {
            // The command line controller raises ShutdownRequested with an exit code, which goes
            // straight to the private Quit(int). It skips the FinalResult lookup that the public
            // Quit() does.
            Quit(exitCode);
        }

        /// <summary>
        /// Setting the active product
        /// </summary>
        /// <param name="product">product to be set</param>
        public void SetActiveProduct(UseCaseProduct product)
        {
            // Calls the engine controller with no null check, unlike the ActiveProduct setter.
            EngineController.SetActiveProduct(product);
        }

        /// <summary>
        /// Product set-up information file had arrived
        /// </summary>
        /// <param name="pathAndFilename">Path and filename of the file</param>
        /// <returns>true: setup information is available</returns>
        public bool ProductSetupInformationArrival(string pathAndFilename)
        {
            // The first call creates the media controller if needed. It returns true when the
            // controller reports that setup information is available.
            return MediaController.OnProductSetupInformationArrival(pathAndFilename);
        }

        /// <summary>
        /// Search for a specific product
        /// </summary>
        /// <param name="productUniqueId">id of the product</param>
        /// <returns></returns>
        public IProductInstaller SearchProduct(string productUniqueId)
        {
            return EngineController.SearchProduct(productUniqueId);
        }

        /// <summary>
        /// Installation of the selected product
        /// </summary>
        /// <param name="product">product to be installed</param>
        /// <param name="waitForResult">true: wait for the result</param>
        public void InstallProduct(UseCaseProduct product, bool waitForResult)
        {
            LogMessageInstallProductCalled(MethodBase.GetCurrentMethod()?.Name, waitForResult);
            // ChangeEngineState acts as a gate. If the engine refuses the switch to Installing,
            // nothing is installed or queued, and the method only logs that it finished.
            if (EngineController.ChangeEngineState(EngineState.Installing))
            {
                if (waitForResult)
                {
                    // Synchronous path: the caller blocks until EngineController.Install returns.
                    InstallProduct(product);
                }
                else
                {
                    // Asynchronous path: returns at once, and the install runs on a thread-pool
                    // thread, so completion must be observed through events.
                    InstallProductInNewThread(product);                    
                }
            }
            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);
        }

        private void InstallProductInNewThread(UseCaseProduct product)
        {
            // QueueUserWorkItem takes a WaitCallback with an object state, which is why the worker
            // overload below takes object and casts.
            ThreadPool.QueueUserWorkItem(InstallProduct, product);
        }

        private void InstallProduct(object productObject)
        {
            LogMessageCalled(MethodBase.GetCurrentMethod()?.Name);
            // The cast matches the product boxed by QueueUserWorkItem or passed by the synchronous
            // path; both pass a UseCaseProduct.
            var product = (UseCaseProduct)productObject;

            // Clears errors left from earlier actions before the engine starts, so errors seen
            // afterwards come from this install.
            ErrorManager.Reset();
            EngineController.Install(product);
            LogMessageInstallProductFinished(MethodBase.GetCurrentMethod()?.Name, product);                         
        }

        /// <summary>
        /// Uninstalls a product
        /// </summary>
        /// <param name="product">product to be uninstalled</param>
        /// <param name="waitForResult">true: wait for result</param>
        public void UninstallProduct(UseCaseProduct product, bool waitForResult)
        {
            LogMessageUninstallProductCalled(MethodBase.GetCurrentMethod()?.Name, waitForResult);
            // Same gate and threading split as InstallProduct, but the engine must accept
            // Uninstalling. If it does not, the call only logs.
            if (EngineController.ChangeEngineState(EngineState.Uninstalling))
            {
                if (waitForResult)
                {
                    UninstallProduct(product);
                }
                else
                {
                    UninstallProductInNewThread(product);
                }
            }
            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);
        }

        private void UninstallProductInNewThread(UseCaseProduct product)
        {
            ThreadPool.QueueUserWorkItem(UninstallProduct, product);
        }

        private void UninstallProduct(object productObject)
        {
            LogMessageCalled(MethodBase.GetCurrentMethod()?.Name);
            var product = (UseCaseProduct)productObject;

            // Errors are reset here on whichever thread runs the uninstall, just before the engine
            // is asked to remove the product.
            ErrorManager.Reset();
            EngineController.Uninstall(product);
            LogMessageUninstallProductCallFinished(MethodBase.GetCurrentMethod()?.Name, product);
        }

        /// <summary>
        /// Mark all package elements to be installed.
        /// </summary>
        /// <param name="product">selected product</param>
        /// <param name="launchAction">type execution type of the action</param>
        public void MarkAllComponentsAsToInstall(UseCaseProduct product, LaunchAction launchAction)
        {
            // Forwards the LaunchAction unchanged, so the engine controller decides which
            // components to mark for that kind of run.
            EngineController.MarkAllComponentsAsToInstall(product, launchAction);
        }

        /// <summary>
        /// Register Plan events (like plan MSI features)
        /// </summary>
        public void RegisterPlanEvents()
        {
            if (EngineController != null)
            {
                // C# events accept duplicate handlers, so calling this twice without
                // UnregisterPlanEvents makes each plan event reach subscribers twice.
                EngineController.PlanMsiFeature += OnPlanMsiFeature;
                EngineController.PlanPackageBegin += OnPlanPackageBegin;
                EngineController.PlanComplete += OnPlanComplete;
                // The local handlers are attached before the controller registers its own plan
                // events, so no plan event raised from then on is missed here.
                EngineController.RegisterPlanEvents();
            }
        }

        /// <summary>
        /// Whichdraw the plan events (like plan MSI features)
        /// </summary>
        public void UnregisterPlanEvents()
        {
            if (EngineController != null)
            {
                // Only detaches the three local handlers. Nothing on the engine controller is
                // unregistered, in contrast to RegisterPlanEvents, which also calls
                // EngineController.RegisterPlanEvents.
                EngineController.PlanMsiFeature -= OnPlanMsiFeature;
                EngineController.PlanPackageBegin -= OnPlanPackageBegin;
                EngineController.PlanComplete -= OnPlanComplete;
            }
        }

        /// <summary>
        /// Register the cache events of the installer engine wrapper
        /// </summary>
        /// <param name="register">Whether the event should be 
        /// registered or deregsitered</param>
        public void RegisterCacheEvents(bool register)
        {
            if (InstallEngineWrapper != null)
            {
                // Seven wrapper events are attached together: three progress events that are
                // forwarded directly, and four cache completion events. Of the completion
                // handlers, three can set Cancel on failure and one always forwards. Nothing
                // happens when the wrapper is null.
                if (register)
                {
                    InstallEngineWrapper.CacheAcquireProgress +=
                        OnCacheAcquireProgress;
                    InstallEngineWrapper.ExecuteProgress +=
                        OnExecuteProgress;
                    InstallEngineWrapper.Progress +=
                        OnProgress;
                    // Subscribing CacheAcquireComplete, CachePackageComplete and
                    // CacheVerifyComplete is what lets cache failures stop the engine. Without
                    // these lines, nonzero statuses would not be turned into Cancel by this class.
                    InstallEngineWrapper.
                        CacheAcquireComplete += OnCacheAcquireComplete;
                    InstallEngineWrapper.
                        CachePackageComplete += OnCachePackageComplete;
                    InstallEngineWrapper.
                        CacheVerifyComplete += OnCacheVerifyComplete;
                    InstallEngineWrapper.
                        CacheComplete += OnCacheComplete;
                }
                else
                {
                    InstallEngineWrapper.CacheAcquireProgress -=
                        OnCacheAcquireProgress;
                    InstallEngineWrapper.ExecuteProgress -=
                        OnExecuteProgress;
                    InstallEngineWrapper.Progress -=
                        OnProgress;

                    InstallEngineWrapper.
                        CacheAcquireComplete -= OnCacheAcquireComplete;
                    InstallEngineWrapper.
                        CachePackageComplete -= OnCachePackageComplete;
                    InstallEngineWrapper.
                        CacheVerifyComplete -= OnCacheVerifyComplete;
                    InstallEngineWrapper.
                        CacheComplete -= OnCacheComplete;
                }
            }
        }

        /// <summary>
        /// Register the apply begin event of the installer engine wrapper
        /// </summary>
        /// <param name="register">Whether the event should be 
        /// registered or deregsitered</param>
        public void RegisterApplyBeginEvent(bool register)
        {
            if (InstallEngineWrapper != null)
            {
                if (register)
                {
                    // ApplyBegin comes from the wrapper, while ApplyComplete is taken from the
                    // engine controller in RegisterApplyCompleteEvent.
                    InstallEngineWrapper.ApplyBegin += OnApplyBegin;
                }
                else
                {
                    InstallEngineWrapper.ApplyBegin -= OnApplyBegin;
                }
            }
        }

        /// <summary>
        /// Register the apply complete event of the installer engine wrapper
        /// </summary>
        /// <param name="register">Whether the event should be 
        /// registered or deregsitered</param>
        public void RegisterApplyCompleteEvent(bool register)
        {
            if (EngineController != null)
            {
                if (register)
                {
                    // The engine controller registers its own ApplyComplete source first, and only
                    // then is the local forwarder attached. Unregistering mirrors the same order.
                    EngineController.RegisterApplyCompleteEvent();
                    EngineController.ApplyComplete += OnApplyComplete;
                }
                else
                {
                    EngineController.UnregisterApplyCompleteEvent();
                    EngineController.ApplyComplete -= OnApplyComplete;
                }
            }
        }

        /// <summary>
        /// Register package execution events
        /// </summary>
        /// <param name="register">Whether the event should be 
        /// registered or deregsitered</param>
        public void RegisterExecutePackageEvents(bool register)
        {
            if (InstallEngineWrapper != null)
            {
                if (register)
                {
                    // The begin and complete handlers are added or removed as a pair, so
                    // subscribers see package execution either in full or not at all.
                    InstallEngineWrapper.
                        ExecutePackageBegin += OnExecutePackageBegin;
                    InstallEngineWrapper.
                        ExecutePackageComplete += OnExecutePackageComplete;
                }
                else
                {
                    InstallEngineWrapper.
                        ExecutePackageBegin -= OnExecutePackageBegin;
                    InstallEngineWrapper.
                        ExecutePackageComplete -= OnExecutePackageComplete;
                }
            }
        }

        protected virtual IInstallerCommandlineController CreateCommandlineController()
        {
            LogMessageCalled(MethodBase.GetCurrentMethod()?.Name);
            // The arguments are evaluated left to right, so EngineController, which itself creates
            // MediaController, is built before the MediaController argument is read. Both are then
            // shared with the command line controller.
            var commandLineController =
                new InstallerCommandlineController(
                    ErrorManagerEvents, _commandLineInterpreter, _applicationInterface, EngineController, MediaController);
            // This subscription is the only link from the command line controller to Quit(int). An
            // override of this method that drops it would stop command-line shutdowns from
            // reaching the engine.
            commandLineController.ShutdownRequested += OnShutdownRequested;
            return commandLineController;
        }

        protected virtual IInstallerMediaController CreateMediaController()
        {
            LogMessageCalled(MethodBase.GetCurrentMethod()?.Name);
            // A null wrapper is only logged; the media controller is built anyway and receives the
            // null.
            if (InstallEngineWrapper == null)
            {
                LogMessageInstallEngineWrapperIsNull(MethodBase.GetCurrentMethod()?.Name);
            }
            else
            {
                LogMessageInstallEngineWrapperInfo(MethodBase.GetCurrentMethod()?.Name);
            }

            // BootstrapperApplicationRoot must be non-null here because IsProductBootstrapper is
            // read from it without a check.
            var installerMediaController =
                new InstallerMediaController(
                    InstallEngineWrapper, BootstrapperMetaReader, BootstrapperApplicationRoot.IsProductBootstrapper);

            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);
            return installerMediaController;
        }

        protected virtual IInstallerEngineController CreateEngineController()
        {
            // Reading MediaController in these arguments creates the media controller first if
            // needed, so the media controller always exists before the engine controller is built.
            var iecntrl = new InstallerEngineController(BootstrapperApplicationRoot, ErrorManager, InstallEngineWrapper, 
                ApplicationDispatcher, MediaController, PersistenceManager, BootstrapperMetaReader, MediaReader);
            if (_applicationInterface!=null)
            {
                // Gives the user interface API access to the engine controller once it exists. The
                // interface was created without one in the constructor.
                _applicationInterface.EngineController = iecntrl;
            }

            // The interpreter is told the engine's command action as soon as the engine controller
            // is created, before any command line parsing that goes through CommandlineController.
            _commandLineInterpreter.SetCommandAction(iecntrl.CommandAction);
            return iecntrl;
        }

        /// <summary>
        /// Initializes the bootstrap manager 
        /// </summary>
        /// <param name="launchAction">Determines, whether an installer command is executed</param>
        public void Initialize(LaunchAction launchAction)
        {
            LogMessageCalled(MethodBase.GetCurrentMethod()?.Name);

            // Every action except Help counts as an installer command. For Help, no engine events
            // are registered and InitEngine is not called, but the command line controller is
            // still initialized.
            if (IsInstallerCommandExecuting(launchAction))
            {
                RegisterEvents();
            }
            LogMessageBeforeCommandLineControllerInitialize(MethodBase.GetCurrentMethod()?.Name);
            // The first access to CommandlineController creates the command line, engine and media
            // controllers if they do not exist yet.
            CommandlineController.Initialize();
            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// Initializes the installer engine controller
        /// </summary>
        /// <param name="launchAction">Determines, whether an installer command is executed</param>
        public void InitializeInstallerEngineController(LaunchAction launchAction)
        {
            if (IsInstallerCommandExecuting(launchAction))
            {
                // Skipped for LaunchAction.Help. Process() calls EngineController.Initialize
                // without this check.
                EngineController.Initialize();
            }
        }

        /// <summary>
        ///     Parses the command line
        /// </summary>
        public void ParseCommandLine()
        {
            // Parsing and executing are separate calls; ExecuteCommandLine is expected to follow,
            // working on what was parsed.
            CommandlineController.ParseCommandLine();
        }

        /// <summary>
        ///     Executes the commands in response to the command line
        /// </summary>
        public void ExecuteCommandLine()
        {
            CommandlineController.ExecuteCommandLine();            
        }

        /// <summary>
        /// Uninstalls the deprecated product bootstrapper
        /// </summary>
        /// <returns></returns>
        public bool UninstallDeprecatedProductBootstrapper()
        {
            var result = false;

            if (EngineController!= null)
            {
                // Returns false without trying anything when no engine controller exists;
                // otherwise the engine's own result is returned.
                result = EngineController.UninstallDeprecatedProductBootstrapper();
            }

            return result;
        }

        private bool IsInstallerCommandExecuting(LaunchAction launchAction)
        {
            // For example, LaunchAction.Help returns false, while Install, Uninstall or Unknown
            // all return true.
            return (launchAction != LaunchAction.Help);
        }

        public void ProcessNonInstallerActions()
        {
            // Handles command-line work that is not an installer action, entirely in the command
            // line controller.
            CommandlineController.ProcessNonInstallerActions();
        }

        /// <summary>
        /// Notifies the user about an issue without ending the process, nor
        /// showing any error message to the user
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mode"></param>
        public void NotifyUser(string message, NotifyUserMode mode)
        {
            // The message reaches the command line controller first and then NotifyUserEvent
            // subscribers. Only the event carries the mode.
            CommandlineController.NotifyUser(message);
            OnNotifyUserEvent(message, mode);
        }

        /// <summary>
        /// Prepares the execution for a specific product
        /// </summary>
        /// <param name="errorMessageEndpoint"></param>
        /// <returns></returns>
        public bool Prepare(ErrorMessageEndpoint errorMessageEndpoint)
        {
            var result = false;

            // In admin mode, preparation belongs to the command line controller and
            // errorMessageEndpoint is ignored. Otherwise the endpoint is subscribed to the
            // engine's error messages.
            if (IsAdminMode)
            {
                result = CommandlineController.Prepare();

            }
            else if (EngineController != null)
            {
                result = EngineController.SubscribeToErrorMessages(errorMessageEndpoint);
            }

            return result;
        }

        /// <summary>
        /// Processes the application within the frame of this process
        /// </summary>
        public bool Process()
        {
            LogMessageProcess(MethodBase.GetCurrentMethod()?.Name);

            // IsAdminMode is read again from the engine controller here, so the mode used matches
            // the engine's current state.
            var result = CommandlineController.Process(IsAdminMode);
            if (!result)
            {
                // A failed run is reported through the error manager events, but the method does
                // not return early.
                InvokeProcessingFailedErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
            // The engine controller is initialized whether processing succeeded or not.
            EngineController.Initialize();
            return result;
        }

        public bool EvaluateConditions()
        {
            var result = false;
            if (EngineController != null)
            {
                // The UI level is read here only for the log line before evaluation.
                WixBundleUILevel uiLevel = EngineController.UiLevel;
                LogMessageEvaluateConditions(MethodBase.GetCurrentMethod()?.Name, uiLevel);

                result = EngineController.EvaluateConditions();
                if (!result)
                {
                    // When conditions fail, FinalResult is set to 29. A later Quit() reads
                    // FinalResult and passes 29 on as the exit code.
                    EngineController.FinalResult = 29;
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates the conditions for the catalog elements
        /// </summary>
        /// <param name="catalogElement">catalog element to be evaluated</param>
        /// <param name="reasons"></param>
        /// <returns>true: conditions are met</returns>
        public bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons)
        {
            var result = false;
            // Gives callers a non-null empty list when no engine controller exists. Otherwise the
            // list is replaced by the one the engine controller returns through its own out
            // parameter.
            reasons = new List<string>();
            if (EngineController != null)
            {
                result = EngineController.EvaluateConditions(catalogElement, out reasons);
            }

            return result;
        }

        public void ActionCompleted()
        {
            // The null-conditional call does nothing when no engine controller results.
            EngineController?.ActionCompleted();
        }

        public bool IsEngineStarting()
        {
            var result = false;
            if (EngineController != null)
            {
                // False when no engine controller exists; otherwise the engine controller's own
                // answer.
                result = EngineController.IsEngineStarting();
            }
            return result;
        }

        private bool FindValueForAdminMode()
        {
            var result = false;

            if (EngineController != null)
            {
                // Backs IsAdminMode, so admin mode is read from the engine controller on every
                // access and never cached in this class.
                result = EngineController.IsAdminMode;
            }

            return result;
        }

        public void InvokeShutdown()
        {
            // The dispatcher is shut down before Quit() hands the engine's FinalResult to the
            // engine controller.
            ApplicationDispatcher.InvokeShutdown();
            Quit();
        }

        /// <summary>
        ///     Quits the application
        /// </summary>
        public void Quit()
        {
            if (EngineController != null)
            {
                // The exit code is whatever FinalResult holds at this moment, for example 29 after
                // EvaluateConditions failed.
                int exitCode = EngineController.FinalResult;
                Quit(exitCode);
            }
        }

        private void Quit(int exitCode)
        {
            if (EngineController != null)
            {
                // Every exit path goes through here: Quit(), the command line shutdown request and
                // a canceled error response.
                LogMessageQuit(MethodBase.GetCurrentMethod()?.Name, exitCode);
                EngineController.Quit(exitCode);
            }
        }

        /// <summary>
        /// Cancels the current Action.
        /// </summary>
        /// <param name="isActionToBeCanceled">Determines, whether to be canceled</param>
        /// <param name="highLevelErrorCode"></param>
        public void CancelAction(bool isActionToBeCanceled, EHighLevelError highLevelErrorCode)
        {
            // When the engine is idle or in admin mode, cancelling quits the process. While an
            // engine action is running, it only flags the action as canceled.
            if(IsProcessToBeTerminatedInErrorCase())
            {
                HandleErrorUserResponse(isActionToBeCanceled, highLevelErrorCode);
            }
            else
            {
                HandleErrorUserResponseWhileEngineActionIsInProgress(isActionToBeCanceled);
            }
        }

        private bool IsProcessToBeTerminatedInErrorCase()
        {
            // Reads EngineController without a null check, so the engine controller must exist.
            return (EngineController.IsEngineIdle() || IsAdminMode);
        }

        private void HandleErrorUserResponse(bool isToBeCanceled, EHighLevelError highLevelErrorCode)
        {
            if (isToBeCanceled)
            {
                // The high-level error enum value becomes the process exit code. When
                // isToBeCanceled is false, nothing happens at all, not even a log entry.
                int exitCode = (int) highLevelErrorCode;
                Quit(exitCode);
            }
        }

        private void HandleErrorUserResponseWhileEngineActionIsInProgress(bool isToBeCanceled)
        {
            LogMessage(MethodBase.GetCurrentMethod()?.Name,
                $"EngineState = '{EngineController.ActualEngineState}'" +
                $"  isToBeCanceled = '{isToBeCanceled}' (not application start)");

            // Sets the flag in both cases, so false can also reset an earlier cancel request while
            // the engine is busy.
            EngineController.ActionCanceled = isToBeCanceled;
        }

        public void ResetErrorManager()
        {
            // Goes through the engine controller's ResetErrors, not ErrorManager.Reset as
            // InstallProduct and Uninstall do.
            EngineController.ResetErrors();
        }

        private void RegisterEvents()
        {
            if (EngineController != null)
            {
                // Lets uninstall requests from the engine controller reach UninstallProductRequest
                // subscribers. It is attached before InitEngine so requests raised during engine
                // start are not lost.
                EngineController.UninstallProductRequest += OnUninstallProductRequest;
                EngineController.InitEngine();
            }
        }

        public void InstallActions(LaunchAction launchAction)
        {
            // Forwards the action type unchanged; the engine controller decides what installing
            // means for it.
            EngineController.InstallActions(launchAction);
        }

        public void RegisterExecuteMsiMessageEvent(bool register)
        {
            if (InstallEngineWrapper != null)
            {
                if (register)
                {
                    // Nothing happens when the wrapper is null, as with the other Register
                    // methods.
                    InstallEngineWrapper.ExecuteMsiMessage +=
                        OnExecuteMsiMessage;
                }
                else
                {
                    InstallEngineWrapper.ExecuteMsiMessage -=
                        OnExecuteMsiMessage;
                }
            }
        }

        public void RegisterProductsDetectedEvent()
        {
            if (EngineController != null)
            {
                // As in RegisterApplyCompleteEvent, the engine controller's own registration comes
                // before the local forwarder is attached.
                EngineController.RegisterProductsDetectedEvent();
                EngineController.ProductsDetected += OnProductsDetected;
            }
        }

        public void Detect()
        {
            // Starts detection on the engine controller. Completion is reported through
            // SubscribeToDetectComplete handlers and ProductsDetected.
            EngineController.Detect();
        }

        public bool Uninstall()
        {
            // Synchronous and not gated by ChangeEngineState, unlike UninstallProduct. Errors are
            // cleared first so the result reflects only this run.
            ErrorManager.Reset();
            return EngineController.Uninstall();
        }

        public void SetLocationPath(string productUniqueId, string locationPath)
        {
            // Location paths are stored per product id in the engine controller; ReadLocationPath
            // reads them back by the same id.
            EngineController.SetLocationPath(productUniqueId, locationPath);
        }

        public void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation)
        {
            // The keep flag goes to the engine controller together with the path, so the engine
            // controller decides whether the cache is kept after installation.
            EngineController.SetDownloadCachePath(downloadCachePath, keepDownloadCacheAfterInstallation);
        }

        public string ReadLocationPath(string productUniqueId)
        {
            return EngineController.ReadLocationPath(productUniqueId);
        }

        public void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete)
        {
            // The caller's handler is attached to the engine controller directly, not wrapped by
            // this class. It has to be removed with UnsubscribeToDetectComplete using the same
            // delegate.
            EngineController.SubscribeToDetectComplete(onDetectComplete);
        }

        public void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete)
        {
            EngineController.UnsubscribeToDetectComplete(onDetectComplete);
        }

        public void UpdateProductLists()
        {
            // Goes through the BootstrapperInstaller property, which is read from the engine
            // controller on each call.
            BootstrapperInstaller.UpdateProductLists();
        }

        public bool IsUpgradeEmbeddedUninstall(out Version upgradeVersion)
        {
            // The upgrade version comes back through the engine controller's own out parameter.
            return EngineController.IsUpgradeEmbeddedUninstall(out upgradeVersion);
        }

        public void SafeExecutionSync(Action executeMethod)
        {
            // These SafeExecutionSync overloads pass the delegate, its arguments and any default
            // result to ApplicationDispatcher unchanged. How they are run and when the default is
            // used are decided there.
            ApplicationDispatcher.SafeExecutionSync(executeMethod);
        }

        public void SafeExecutionSync<T>(Action<T> executeMethod, T argument)
        {
            ApplicationDispatcher.SafeExecutionSync(executeMethod, argument);
        }

        public TResult SafeExecutionSync<T1, T2, TResult>(Func<T1, T2, TResult> executeMethod, T1 argument1, T2 argument2)
        {
            TResult result = ApplicationDispatcher.SafeExecutionSync(executeMethod, argument1, argument2);
            return result;
        }

        public TResult SafeExecutionSync<TResult>(Func<TResult> executeMethod, TResult defaultResult)
        {
            TResult result = ApplicationDispatcher.SafeExecutionSync(executeMethod, defaultResult);
            return result;
        }

        public TResult SafeExecutionSync<T, TResult>(Func<T, TResult> executeMethod, T argument, TResult defaultResult)
        {
            TResult result = ApplicationDispatcher.SafeExecutionSync(executeMethod, argument, defaultResult);
            return result;
        }

        /// <summary>
        /// Logging method for this class.
        /// </summary>
        /// <param name="methodName">Name of the method calling.</param>
        /// <param name="message">Message to be logged</param>
        protected void LogMessage(string methodName, string message)
        {
            // A null class and method prefix is replaced with an empty string before printing.
            WixLogger.Print(GetClassMethodInfo(methodName) ?? "", message);
        }

        private string GetClassMethodInfo(string methodName)
        {
            // Uses the runtime type, so a derived manager logs under its own class name.
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        private void LogMessageConstructorCalled(string methodName)
        {
            // Logs this instance through string interpolation, which calls its ToString.
            WixLogger.Debug(GetClassMethodInfo(methodName), $"Instantiates: {this}");
        }

        private void LogMessageOnProductDetected(string methodName)
        {
            // The stack trace is flattened to one line so it stays a single log entry.
            WixLogger.Debug(GetClassMethodInfo(methodName), "Begin StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
        }

        private void LogMessageOnCachePackageComplete(string methodName, CachePackageCompleteEventArgs args)
        {
            // X8 prints the status as eight hex digits, for example 5 becomes 0x00000005 and -1
            // becomes 0xFFFFFFFF.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Recommendation: {args.Result} - " +
                    $"Status: 0x{args.Status:X8} - PackageId: {args.PackageId}");
        }

        private void LogMessageOnCacheVerifyComplete(string methodName, CacheVerifyCompleteEventArgs args)
        {
            // Also logs the payload id, because verification is reported per payload within a
            // package.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Recommendation: {args.Result} - " +
                    $"Status: 0x{args.Status:X8} - PackageId: {args.PackageId} - PayloadId: {args.PayloadId}");
        }

        private void LogMessageOnCacheAcquireComplete(string methodName, CacheAcquireCompleteEventArgs args)
        {
            // The engine reports a package or container id here, and it is logged under the
            // PackageId label.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Recommendation: {args.Result} - " +
                                                           $"Status: 0x{args.Status:X8} - PackageId: {args.PackageOrContainerId}");
        }

        private void LogMessageOnCacheComplete(string methodName, CacheCompleteEventArgs args)
        {
            var loggerMethodPrefix = GetClassMethodInfo(methodName);
            var loggerInfo = $"Status: 0x{args.Status:X8}";

            if (args.Status == 0)
            {
                // Status 0 is logged as info and any other value as error, for example "<prefix>:
                // Status: 0x00000000" on success.
                WixLogger.Info(loggerMethodPrefix + ": " + loggerInfo);
            }
            else
            {
                WixLogger.Error(loggerMethodPrefix + ": " + loggerInfo);
            }
        }

        private void LogMessageOnExecutePackageBegin(string methodName, ExecutePackageBeginEventArgs e)
        {
            // Logs whether the engine will run the package, next to its id.
            WixLogger.Info(GetClassMethodInfo(methodName), 
                $"PackageId: 0x{e.PackageId} - ShouldExecute: {e.ShouldExecute}");
        }

        private void LogMessageOnExecutePackageComplete(string methodName, ExecutePackageCompleteEventArgs args)
        {
            var loggerMethodPrefix = GetClassMethodInfo(methodName);
            var loggerInfo = $"Recommendation: {args.Result} - " +
                $"Status: 0x{args.Status:X8} - PackageId: {args.PackageId} - ApplyRestart: {args.Restart}";

            // Same info-or-error split as cache completion, and the log also records whether a
            // restart was requested.
            if (args.Status == 0)
            {
                WixLogger.Info(loggerMethodPrefix + ": " + loggerInfo);
            }
            else
            {
                WixLogger.Error(loggerMethodPrefix + ": " + loggerInfo);
            }
        }

        private void LogMessageOnExecuteMsiMessage(string methodName, ExecuteMsiMessageEventArgs args)
        {
            // Logs the engine's recommended result together with the MSI message text and its
            // display parameters.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Recommendation: {args.Result} - " +
                $"PackageId: {args.PackageId} - MessageType: {args.MessageType} - MessageType: {args.MessageType} " +
                $"- DisplayParameters: {args.DisplayParameters} - Message: {args.Message}");
        }

        private void LogMessageInstallProductCalled(string methodName, bool waitForResult)
        {
            // Records which threading path the install will take before the state gate runs.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Begin -- waitForResult = {waitForResult}");
        }

        private void LogMessageInstallProductFinished(string methodName, UseCaseProduct product)
        {
            WixLogger.Info(GetClassMethodInfo(methodName),
                $"end finished Installation of {product}!");
        }

        private void LogMessageUninstallProductCalled(string methodName, bool waitForResult)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"begin waitForResult = {waitForResult}");
        }

        private void LogMessageUninstallProductCallFinished(string methodName, UseCaseProduct product)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), 
                $"end finished un-installation of {product}!");
        }

        private void LogMessageInstallEngineWrapperInfo(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $" _installEngineWrapper = {InstallEngineWrapper}");
        }

        private void LogMessageInstallEngineWrapperIsNull(string methodName)
        {
            // Marks the null-wrapper branch in CreateMediaController; construction continues after
            // this entry.
            WixLogger.Info(GetClassMethodInfo(methodName), " _installEngineWrapper = null");
        }

        private void LogMessageMethodCallFinished(string methodName)
        {
            // Shared end marker used by several public methods.
            WixLogger.Info(GetClassMethodInfo(methodName), "finished");
        }

        private void LogMessageCalled(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Called.");
        }

        private void LogMessageBeforeCommandLineControllerInitialize(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Before CommandlineController.Initialize");
        }

        private void LogMessageProcess(string methodName)
        {
            // Reading IsAdminMode here queries the engine controller again.
            WixLogger.Info(GetClassMethodInfo(methodName),
                $"Process, admin mode = {IsAdminMode}");
        }

        private void LogMessageEvaluateConditions(string methodName, WixBundleUILevel uiLevel)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Ui Level = {uiLevel}");
        }

        private void LogMessageIsInstallerRunning(string methodName, bool result)
        {
            // Reading these properties can create controllers. LaunchAction falls back to Unknown
            // without a wrapper, and UiLevel to 0 without an engine controller.
            WixLogger.Info(GetClassMethodInfo(methodName),
                $"Result = {result}, ActualEngineState = {ActualEngineState}, IsInstallerAction = {IsInstallerAction}, " +
                $"LaunchAction = {LaunchAction}, UILevel = {UiLevel}");
        }

        private void LogMessageQuit(string methodName, int exitCode)
        {
            // The exit code is logged just before it is handed to the engine controller.
            WixLogger.Info(GetClassMethodInfo(methodName), $"Exit code = {exitCode}");
        }


        private void InvokeProcessingFailedErrorEvent(string methodName)
        {
            string commandLineProcessingFailed = GetClassMethodInfo(methodName);

            // Raised with this manager as sender and the class and method prefix in the message,
            // for example "<prefix>: Processing failed!".
            ErrorManagerEvents.Error(this, DaltelixErrors.CommandLineProcessingFailed,
                commandLineProcessingFailed + ": Processing failed!");



        }

    }
}
