/*
 * Drives an installer bundle through its whole run: it checks for running instances and product
 * processes, waits for a spawning parent to exit, then runs the engine's detect, plan and apply
 * steps. Each engine step is started with a subscription to its completion event, and the handler
 * unsubscribes itself before acting. After apply, or directly in offline mode, it locates or
 * extracts a separate product bootstrapper, starts it as a child process with arguments derived
 * from its own command line, and waits for it to exit. ExitCode, Upgrading, _relatedOperation and
 * _process are shared by these steps, and most paths end in Quit with the current ExitCode. On
 * uninstall the order is reversed: the product bootstrapper runs first, and apply then removes the
 * installer bundle itself.
 */
using InstallerBL.Application;
using InstallerBL.Application.Bootstrapper.InstallerBootstrapper;
using InstallerBL.Application.Bootstrapper.InstallerBootstrapper.Extract.ProductBootstrapper;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata.Helpers;
using InstallerBL.Interfaces;
using InstallerBL.Views.Dialogs;
using InstallerBootstrapperUI.Application.Layout;
using InstallerBootstrapperUI.Views.Dialogs;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Commandline;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace InstallerBootstrapperUI.Application
{
    /// <summary>
    /// Installer-side root: it reports itself as not the product bootstrapper and supplies its own
    /// bootstrapper manager, dialog manager and business logic to the base class.
    /// </summary>
    public class InstallerBootstrapperApplicationRoot : WixBootstrapperApplicationRoot
    {
        #region members

        /// <summary>
        /// Built on first access through the LayoutManager property; null until then.
        /// </summary>
        private LayoutManager _layoutManager;
        /// <summary>
        /// The product bootstrapper child process; replaced on each start and read by the wait
        /// methods, null until the first start.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Becomes Downgrade only when a related bundle with the installer tag reports a downgrade;
        /// ProcessPostDetectActionsSync then raises the downgrade error instead of planning.
        /// </summary>
        private RelatedOperation _relatedOperation;

        #endregion

        /// <summary>
        /// Starts with no related operation, so a run without related bundles never takes the
        /// downgrade branch; the lock name passed to AppUniqueId and the message text are read by
        /// the base class.
        /// </summary>
        public InstallerBootstrapperApplicationRoot()
        {
            this._relatedOperation = RelatedOperation.None;
            // Mark as single instance.
            this.AppUniqueId = InstallerConstants.InstallerAppLockName;

            // Hand over text
            WixBootstrapperApplicationRoot.InstallerAlreadyRunning = InstallerBL.Properties.Resources.InstallerRunning;
        }


        #region properties


        /// <summary>
        /// Lazy creation needs ErrorManagerEvents, InstallEngineWrapper and MediaReader, so it must
        /// not be read before the base class has set them.
        /// </summary>
        private LayoutManager LayoutManager => this._layoutManager ?? (this._layoutManager = this.CreateLayoutManager());

        public override Boolean IsProductBootstrapper => false;

        #endregion

        #region methods

        #region event handling

        /// <summary>
        /// Subscribed in RunBusinessLogic just before Detect, so it runs for each related bundle
        /// found during detection. Only bundles carrying the installer tag change state; all are
        /// logged.
        /// </summary>
        private void OnDetectRelatedBundle(Object sender, DetectRelatedBundleEventArgs e)
        {
            WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                $"Detect related bundle, BundleTag = {e.BundleTag}, Operation = {e.Operation}, RelationType = {e.RelationType}, ProductCode = {e.ProductCode}, Version = {e.Version},  PerMachine = {e.PerMachine}");

            // Any one of the three is enough: for example Operation None with RelationType Update
            // and a matching tag still marks the run as an upgrade.
            if (e.Operation == RelatedOperation.MajorUpgrade || e.RelationType == RelationType.Upgrade || e.RelationType == RelationType.Update)
            {
                if (e.BundleTag == InstallerConstants.InstallerBootstrapperTag)
                {
                    WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                        $"Installing update...");

                    // Upgrading is only ever switched to true here; later steps use it to skip the
                    // uninstall dialog and the product uninstall.
                    if (this.Upgrading == false)
                    {
                        // Adapt UI to "update" handling if not yet done as no new version commanded on Installer execution
                        this.Upgrading = true;
                    }
                }
            }

            // Both conditions are needed; a downgrade reported for a bundle with another tag is
            // ignored.
            if (e.Operation == RelatedOperation.Downgrade && e.BundleTag == InstallerConstants.InstallerBootstrapperTag)
            {
                this._relatedOperation = RelatedOperation.Downgrade;
            }
        }

        /// <summary>
        /// Unsubscribes first so a second completion does not run this again. Success sets
        /// DetectComplete, which ends the polling loop in RunBusinessLogic; on failure
        /// DetectComplete stays false and that loop ends only when BootstrapperManager stops
        /// reporting an ongoing detection.
        /// </summary>
        protected override void OnDetectComplete(Object sender, DetectCompleteEventArgs e)
        {
            WixLogger.Info($"{this.GetType().Name}::{nameof(this.OnDetectComplete)}", $"({typeof(InstallerBootstrapperApplicationRoot).Name}) Status= {e.Status} DetectComplete -= OnDetectComplete.  StackTrace: {WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");

            //////SEQ 3
            this.BootstrapperManager.UnsubscribeToDetectComplete(this.OnDetectComplete);

            if (e.Status == 0)
            {
                this.DetectComplete = true; // Signal waiting thread.

                // Help and Layout runs install nothing from the bundle, so its extracted package
                // files are removed.
                if (this.InstallEngineWrapper.CommandAction == LaunchAction.Help || this.InstallEngineWrapper.CommandAction == LaunchAction.Layout)
                {
                    this.BootstrapperMetaReader.RemoveBundlePackagesFiles();
                }

                // The post-detect actions run on the thread waiting in RunBusinessLogic, not from
                // this handler.
                WixLogger.Info($"{this.GetType().Name}::{nameof(this.OnDetectComplete)}", $"({typeof(InstallerBootstrapperApplicationRoot).Name}) calling ProcessPostDetectActions");
            }
            else
            {
                this.InvokeDetectFailedErrorEvent(e);
            }
        }

        /// <summary>
        /// Completion handler for Plan. Success leads to Apply or to the product bootstrapper,
        /// depending on the command action; failure raises an error and quits with 15.
        /// </summary>
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            LogMessageOnPlanComplete(MethodBase.GetCurrentMethod()?.Name, e);

            this.InstallEngineWrapper.UnsubscribeToPlanComplete(this.OnPlanComplete);

            if (e.Status == 0) // Plan has succeeded!!
            {
                // A fully silent uninstall applies at once, so the product bootstrapper is not
                // started to remove products first.
                if (this.InstallEngineWrapper.CommandAction == LaunchAction.Uninstall && this.InstallEngineWrapper.UiLevel == WixBundleUILevel.None)
                {
                    this.Apply("OnPlanComplete-Uninstall");
                    return;
                }

                // For uninstall this starts the product bootstrapper silently, and Apply is
                // deferred to PostProductBootstrapperUninstall after it exits; for other actions
                // it does nothing.
                this.ProcessPostPlanCommandAction();

                // Install, Modify, Layout and other actions apply now; Help never applies, and
                // uninstall applies later as described above.
                if (this.InstallEngineWrapper.CommandAction != LaunchAction.Help && this.InstallEngineWrapper.CommandAction != LaunchAction.Uninstall)
                {
                    this.Apply("OnPlanComplete");
                }
            }
            else
            {
                this.InvokePlanFailedErrorEvent(MethodBase.GetCurrentMethod()?.Name, e);
                // Plan has failed. Must quit.
                this.LogMessagePlanFailed(MethodBase.GetCurrentMethod()?.Name, e);
                // Plan failure and apply failure both quit with the same exit code.
                this.ExitCode = 15;
                this.Quit(this.ExitCode);
            }
        }

        /// <summary>
        /// Completion handler for Apply, the last engine step. On success the exit code is reset
        /// before the post-apply action, which may start the product bootstrapper or quit.
        /// </summary>
        private void OnApplyComplete(Object sender, ApplyCompleteEventArgs e)
        {
            //SEQ 6
            this.InstallEngineWrapper.UnsubscribeToApplyComplete(this.OnApplyComplete);
            WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"returned with Status = {e.Status} Restart = {e.Restart}");

            // Only status 0 counts as success; any other value raises the error event and quits
            // with 15.
            if (e.Status == 0)
            {
                this.ExitCode = 0;
                this.ProcessPostApplyCommandAction();
                return;
            }

            this.InvokeApplyFailedErrorEvent(MethodBase.GetCurrentMethod()?.Name, e);
            // Apply has failed. Must quit.
            this.LogMessageApplyFailed(MethodBase.GetCurrentMethod()?.Name, e);
            this.ExitCode = 15;
            this.Quit(this.ExitCode);
        }

        #endregion

        #region support
        /// <summary>
        /// Shares the root's error events, engine wrapper and media reader with the layout manager.
        /// </summary>
        private LayoutManager CreateLayoutManager()
        {
            return new LayoutManager(this.ErrorManagerEvents, this.InstallEngineWrapper, this.MediaReader);
        }
        #endregion
        #endregion

        #region Overrides
        /// <summary>
        /// Hands this root and its shared services to the manager; the constructor arguments come
        /// from the base class and must already exist when it calls this.
        /// </summary>
        protected override IBootstrapperManager CreateBootstrapperManager()
        {
            return new InstallerBootstrapperManager(this, this.ErrorManager, this.InstallEngineWrapper, this.ApplicationDispatcher, this.BootstrapperMetaReader, this.CommandLineInterpreter, this.PersistenceManager, this.MediaReader);
        }

        /// <summary>
        /// With no WixApplication the dialog manager gets an empty name and version and the Unknown
        /// action.
        /// </summary>
        protected override IDialogManager CreateDialogManager()
        {
            var applicationName = string.Empty;
            var bundleLaunchAction = LaunchAction.Unknown;
            var applicationVersion = string.Empty;

            if (this.WixApplication != null)
            {
                applicationName = this.WixApplication.Name;
                bundleLaunchAction = this.WixApplication.Command.Action;
                applicationVersion = this.WixApplication.Version;
            }

            // The last argument is a fixed string passed unchanged to the dialog manager.
            return new InstallerDialogManager(this.ErrorManager, this.ErrorManagerEvents, this.ApplicationDispatcher, this.BootstrapperManager, this.GetInfoString(), applicationName, bundleLaunchAction, applicationVersion, "IB");
        }

        /// <summary>
        /// Only fills in the resource assembly when none is set, so an earlier assignment is kept.
        /// </summary>
        protected override void SetResourceAssembly()
        {
            if (System.Windows.Application.ResourceAssembly == null)
                System.Windows.Application.ResourceAssembly = typeof(InstallerBootstrapperApplicationRoot).Assembly;
        }

        /// <summary>
        /// Main sequence on the business-logic thread: guard checks, optional media initialisation,
        /// then either the Help/Layout shortcut, the offline product start, or detect followed by
        /// the post-detect actions. Each guard that fails raises its error event and returns
        /// without starting the engine.
        /// </summary>
        protected override void RunBusinessLogic()
        {
            base.RunBusinessLogic();

            // A spawned instance skips this check; see IsProductAppRunning.
            if (IsProductAppRunning())
            {
                bool admin = base.IsAdminMode();
                bool embeddedMode = base.IsEmbeddedMode();
                this.LogMessageProductAppAlreadyRunning(MethodBase.GetCurrentMethod()?.Name, admin, embeddedMode);
                this.InvokeAlreadyRunningErrorEvent(MethodBase.GetCurrentMethod()?.Name);
                return;
            }

            // The name of the running product is passed into the error so it can be shown.
            if (IsOnOrMoreProductProcessesRunning(out string product))
            {
                base.InvokeProductIsRunningErrorEvent(MethodBase.GetCurrentMethod()?.Name, product, InstallerBL.Properties.Resources.Modified);
                return;
            }

            // Wait shortly to allow parent app to exit.
            CheckParentProcess();

            // Placeholder exit code kept until a later step sets one: apply success sets 0, the
            // product bootstrapper's exit code replaces it, and plan or apply failure sets 15.
            ExitCode = 9999;

            this.LogMessage(MethodBase.GetCurrentMethod()?.Name, "//SEQ 1 start create model");

            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"UniqueInstance:{this.UniqueInstance} DetectRelatedBundle += OnRelatedBundleDetected");

            //The online state will need to be retrieved for determining the actions to be performed.
            if (this.MediaReader.UpcomingOnlineState != EOnlineState.Unknown)
            {
                // Initialisation is skipped while the upcoming online state is still Unknown.
                this.MediaReader.Initialize();
            }

            // Help and Layout skip detection; for a Layout command action the post-apply step
            // starts the product bootstrapper silently, for Help it does nothing.
            if (IsHelpAction() || IsLayoutAction())
            {
                // SEQ 2a
                ProcessPostApplyCommandAction();
                return;
            }

            // Must be subscribed before Detect, or related bundles reported during detection would
            // not set Upgrading or the downgrade state.
            this.InstallEngineWrapper.DetectRelatedBundle += this.OnDetectRelatedBundle;

            this.LogMessage(MethodBase.GetCurrentMethod()?.Name, "//SEQ 2b InitializeInstallerEngineController");
            // The manager is initialised with the command action and its products-detected event
            // registered before detection starts.
            this.BootstrapperManager.InitializeInstallerEngineController(this.InstallEngineWrapper.CommandAction);
            this.BootstrapperManager.RegisterProductsDetectedEvent();

            this.LogMessage(MethodBase.GetCurrentMethod()?.Name, "//SEQ 3 start detect");
            //Detects: MSIs and Bundles
            //*********************************************
            //SEQ 3 - SEQ 4 start function call
            this.Detect();
            //*********************************************
            
            //will need to 'sleep' the thread until the detection is completed.
            while (!DetectComplete && this.BootstrapperManager.DetectOngoing)
            {
                // Polls every 10 ms, blocking this thread until detection succeeds or the manager
                // no longer reports it as ongoing.
                Thread.Sleep(10);
            }

            // Adds a fixed pause of 2000 ms after detection before any post-detect decision.
            Thread.Sleep(2000);

            this.LogMessage(MethodBase.GetCurrentMethod()?.Name, "//SEQ 4 start call ProcessPostDetectActions");

            // Offline runs other than uninstall bypass plan and apply and start the product
            // bootstrapper directly.
            if (IsProductBootstrapperToBeStartedWithoutInstallation())
            {
                StartProductBootstrapperWithoutInstallation();
            }
            else
            {
                ProcessPostDetectActionsSync();
            }
        }

        /// <summary>
        /// True only when the media reader reports offline mode and the command action is not
        /// Uninstall; the online status is queried anew on each call.
        /// </summary>
        private bool IsProductBootstrapperToBeStartedWithoutInstallation()
        {
            // Starting the product bootstrapper makes sense while no installation is processed ('needed') i.e. online installer is not used
            return (IsOfflineMode() && this.InstallEngineWrapper.CommandAction != LaunchAction.Uninstall);
        }

        /// <summary>
        /// Admin mode without embedding is the only case that needs no GUI; any non-admin run, or
        /// an admin run in embedded mode, needs one.
        /// </summary>
        protected override Boolean IsGuiNeeded()
        {
            Boolean guiNeeded = false;

            if (this.IsAdminMode() == false)
            {
                WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Needs GUI: InstallerBootstrapper in Full-display mode");
                guiNeeded = true;
            }
            else if (this.IsEmbeddedMode())
            {
                WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Needs GUI: InstallerBootstrapper in Embedded mode");
                guiNeeded = true;
            }

            return guiNeeded;
        }

        /// <summary>
        /// Asks the media reader each time; every state other than OfflineMode counts as online.
        /// </summary>
        private Boolean IsOfflineMode()
        {
            EOnlineState state = this.MediaReader.FindOnlineStatus();
            return state == EOnlineState.OfflineMode;
        }


        /// <summary>
        /// Determines whether the engine is starting, and therefore needs to show the initial progress bar.
        /// Called when the Boostrapper (installer) needs to show its first progress GUI when this is not a silent GUI operation..
        /// </summary>
        /// <returns>False in case of embedded mode with install or uninstall, otherwise true</returns>
        public override Boolean IsEngineStartingInformationToBeShown()
        {
            bool engineStarting = this.BootstrapperManager.IsEngineStarting();
            LaunchAction action = LaunchAction.Unknown;

            // With no engine wrapper the action stays Unknown, so the result is true. Examples:
            // embedded with Install gives false, embedded with Modify gives true, not embedded
            // gives true for any action.
            if (this.InstallEngineWrapper?.CommandAction is {  } commandAction) 
            {
                action = this.InstallEngineWrapper.CommandAction;
            }

            // When embedded mode is true and LaunchAction is Install or Uninstall no progress is shown
            bool result = (this.IsEmbeddedMode() == false || (action != LaunchAction.Install && action != LaunchAction.Uninstall));
            WixLogger.Info(this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"Embedded mode = {IsEmbeddedMode()} LaunchAction = {action} EngineStarting = {engineStarting}");

            return result;
        }

        /// <summary>
        /// Offline path. When extraction succeeds the process is started here and awaited
        /// synchronously, and its exit code is passed to Quit. When extraction fails it falls back
        /// to StartProductBootstrapper(false), which locates or extracts the executable itself and
        /// handles waiting and quitting.
        /// </summary>
        private void StartProductBootstrapperWithoutInstallation()
        {
            this.LogMessage(MethodBase.GetCurrentMethod()?.Name, "Called.");

            // Only reached for actions other than Uninstall, so this goes straight to the splash
            // branch without asking the user.
            this.ShowSplashScreen(); // Called to show product logo

            if (this.ExtractProductBootstrapper(out var productBootstrapperFullFilePath))
            {
                // Start and wait for the product service path .
                if (!this.StartProductBootstrapper(false, productBootstrapperFullFilePath))
                {
                    // A failed start quits with the exit code as it stands, here still the
                    // placeholder set in RunBusinessLogic.
                    this.Quit(this.ExitCode);
                    return;
                }
            }
            else
            {
                this.StartProductBootstrapper(false);
                return;
            }

            this.ExitCode = this.WaitForProcessExitSync();
            this.Quit(this.ExitCode);
        }

        /// <summary>
        /// Extracts from the engine's original source location; the output path is only meaningful
        /// when true is returned.
        /// </summary>
        private Boolean ExtractProductBootstrapper(out String resultingFilePath)
        {
            String originalSource = this.InstallEngineWrapper.OriginalSource;
            return new ProductBootstrapperExtractor().ExtractProductBootstrapper(originalSource, out resultingFilePath);
        }

        /// <summary>
        /// Blocks the caller, checking every 100 ms until the process exits; with no process it
        /// returns 0 at once.
        /// </summary>
        private Int32 WaitForProcessExitSync()
        {
            Int32 exitCode = 0;
            if (this._process != null)
            {
                do
                {
                    Thread.Sleep(100);
                }
                while (this._process.HasExited == false);
                if (this._process.HasExited)
                {
                    exitCode = this._process.ExitCode;
                }
            }

            return exitCode;
        }

        /// <summary>
        /// On the UI side the only start-up work is the splash screen, which for uninstall may
        /// first ask the user or quit.
        /// </summary>
        protected override void StartUiProcessing()
        {
            this.ShowSplashScreen();
        }

        /// <summary>
        /// Runs after detection on the waiting thread. A detected downgrade raises an error and
        /// stops; otherwise an installer action either performs the self-upgrade or starts Plan,
        /// and a non-installer action is only logged.
        /// </summary>
        private void ProcessPostDetectActionsSync()
        {
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            LogMessageProcessPostDetectActionBegin(methodName);

            if (this._relatedOperation != RelatedOperation.Downgrade)
            {
                if (IsInstallerAction())
                {
                    // The bundle version must be set before ShouldUpgrade, which compares against
                    // it.
                    UpgradeManager.BundleVersion = this.Version;
                    // Uninstall never upgrades; it goes to Plan even when an upgrade is available.
                    if (UpgradeManager.ShouldUpgrade() && !this.IsUninstallAction())
                    {
                        LogMessageShouldUpgrade(methodName);
                        // Task.Run plus Result blocks this thread until the upgrade finishes. On
                        // success only a log entry follows; no Plan is started on this path.
                        Task<bool> upgrade = Task.Run(() => UpgradeManager.Upgrade());
                        bool isSuccess = upgrade.Result;
                        if (isSuccess == false)
                        {
                            InvokeUpgradeFailedErrorEvent(methodName);
                            return;
                        }
                        LogMessageUpgradeSucceeded(methodName);
                    }
                    else
                    {
                        this.Plan();
                    }
                }
                else
                {
                    this.LogMessageIsNotInstallerAction(methodName);
                }
            }
            else
            {
                // The error is raised in both silent and interactive runs; only the log message
                // differs.
                this.InvokeDowngradeDetectedErrorEvent(methodName);

                // The error ends the run with its own exit code: in silent mode at once, otherwise
                // once the user has answered its dialog.
                if (this.IsAdminMode())
                {
                    LogMessageDowngradeDetectedInSilentMode(methodName);
                }
                else
                {
                    LogMessageDowngradeDetectedWaitForUserAction(methodName);
                }
            }
        }

        #region Interaction with InstallerEngine

        /// <summary>
        /// Starts asynchronous planning; OnPlanComplete continues the run. An exception is logged
        /// and swallowed, so no completion handler runs for that attempt.
        /// </summary>
        private void Plan()
        {
            String methodName = this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name);
            try
            {
                WixLogger.Info(methodName, "UniqueInstance:" + this.UniqueInstance + " PlanComplete += OnPlanComplete.");

                //the call is async by definition and OnPlanComplete will be called as soon as the plan is completed 
                if (this.IsInstallerToBeInstalled())
                {
                    // The Installing text is shown only for a first install: no upgrade, no
                    // installed bundle and the Install action.
                    this.SetUiProgressText(InstallerBL.Properties.Resources.Installing);
                }

                // Subscribing before Plan ensures an early completion is not missed; the handler
                // removes itself.
                this.InstallEngineWrapper.SubscribeToPlanComplete(this.OnPlanComplete);
                this.InstallEngineWrapper.Plan(this.InstallEngineWrapper.CommandAction);
                WixLogger.Info(methodName, "After");
            }
            catch (Exception ex)
            {
                WixLogger.Exception(methodName, ex);
            }
        }

        /// <summary>
        /// False when the manager or wrapper is missing; otherwise see the condition below.
        /// </summary>
        private Boolean IsInstallerToBeInstalled()
        {
            Boolean result = false;
            if (this.BootstrapperManager != null && this.InstallEngineWrapper != null)
            {
                result = !this.Upgrading && !this.BootstrapperManager.IsBundleInstalled && this.InstallEngineWrapper.CommandAction == LaunchAction.Install;
            }
            return result;
        }

        /// <summary>
        /// Subscribes to completion and starts apply with a zero window handle; callReason appears
        /// only in the log.
        /// </summary>
        private void Apply(String callReason)
        {
            IntPtr hwnd = IntPtr.Zero;

            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "UniqueInstance:" + this.UniqueInstance + "  ApplyComplete += OnApplyComplete.  CallReason = " + callReason);

            this.InstallEngineWrapper.SubscribeToApplyComplete(this.OnApplyComplete);
            this.InstallEngineWrapper.Apply(hwnd);
            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "After");
        }

        #endregion

        #region Interaction with Installer itself

        /// <summary>
        /// Locates the product bootstrapper through the layout manager, falling back to extracting
        /// it. If found, it starts it (unless an upgrade is uninstalling) and waits asynchronously;
        /// every path that does not start the process quits with the current ExitCode. Exceptions
        /// are logged and swallowed.
        /// </summary>
        private void StartProductBootstrapper(bool silentMode = false)
        {
            try
            {
                WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"UniqueInstance:{this.UniqueInstance}");

                bool processStarted;
                if (LayoutManager.FindPathOfExecutable(out var executeFilename))
                {
                    processStarted = true;
                }
                else 
                {
                    // processStarted only says whether an executable path is available; the
                    // process itself is started below.
                    processStarted = ExtractProductBootstrapper(out executeFilename);
                }

                if (processStarted)
                {
                    bool isStarted = false;
                    // Uninstall during an upgrade sets ExitCode to 0 and, since isStarted stays
                    // false, quits with 0.
                    if (this.IsProductBootstrapperToBeStarted())
                    {
                        isStarted = this.StartProductBootstrapper(silentMode, executeFilename);
                    }
                    else
                    {
                        // In case of uninstall during upgrade the product bootstrapper is not executed
                        this.ExitCode = 0;
                    }
                    if (isStarted)
                    {
                        bool hideAfterDelay = !silentMode;
                        // Interactive runs get a 750 ms pause after the product process exits,
                        // silent runs none.
                        this.WaitForProcessExitAsync(hideAfterDelay);
                    }
                    else
                    {
                        Quit(this.ExitCode);
                    }
                }
                else
                {
                    this.InvokeBootstrapperExecutableNotFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name);
                    Quit(this.ExitCode);
                }
            }
            catch (Exception exception)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// False only for an uninstall while upgrading; every other combination starts the product
        /// bootstrapper.
        /// </summary>
        private Boolean IsProductBootstrapperToBeStarted()
        {
            return this.InstallEngineWrapper.CommandAction != LaunchAction.Uninstall || !Upgrading;
        }

        /// <summary>
        /// Creates a fresh process object each call, overwriting _process, and starts it through
        /// the shell with the current directory as working directory. Start exceptions are logged
        /// and reported as false.
        /// </summary>
        private bool StartProductBootstrapper(bool silentMode, string executeFilename)
        {
            this._process = new Process();
            String arguments = this.PrepareArguments(silentMode);
            WixLogger.Info(
                GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                $"Starting {executeFilename} in new process, ui level = {this.UiLevel}, args = {arguments}");

            var processStartInfo =
                new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = executeFilename,
                    Arguments = arguments,
                    WorkingDirectory = Environment.CurrentDirectory
                };
            this._process.StartInfo = processStartInfo;

            Boolean bResult = false;
            try
            {
                bResult = this._process.Start();
            }
            catch (Exception eex)
            {
                this.LogException(MethodBase.GetCurrentMethod()?.Name, eex);
            }

            return bResult;
        }

        /// <summary>
        /// Returns at once; a thread-pool task waits for the exit, copies its exit code into
        /// ExitCode and then runs the post-execution actions on that pool thread. Nothing happens
        /// when no process was created.
        /// </summary>
        private void WaitForProcessExitAsync(bool hideAfterDelay)
        {
            if (this._process != null)
            {
                _ = Task.Run(async () =>
                {
                    await this.WaitForProcessExit(hideAfterDelay);
                    this.ExitCode = this._process.ExitCode;
                    PostProductBootstrapperExecActions();
                });
            }
        }


        /// <summary>
        /// Return path after the product bootstrapper exits. For Layout a zero exit code leads to
        /// the layout step, and a layout failure raises its error and returns without Quit; a
        /// non-zero code only deletes temporary files. Cleanup runs before quitting, or before the
        /// uninstall continuation.
        /// </summary>
        private void PostProductBootstrapperExecActions()
        {
            WixLogger.Info(
                GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                $"called (UniqueInstance:{this.UniqueInstance})");

            //This is the return path from the product bootstrapper
            if (this.InstallEngineWrapper.CommandAction == LaunchAction.Layout)
            {
                if (this.ExitCode == 0)
                {
                    if (!this.LayoutManager.Layout())
                    {
                        // The layout error ends the run with its own exit code.
                        this.InvokeLayoutErrorEvent(MethodBase.GetCurrentMethod()?.Name);
                        this.LayoutManager.Cleanup();
                        return;
                    }
                }
                else
                {
                    this.LayoutManager.DeleteTemporaryFiles();
                }
            }
            this.LayoutManager.Cleanup();

            if (this.InstallEngineWrapper.CommandAction != LaunchAction.Uninstall)
            {
                Quit(this.ExitCode);
            }
            else
            {
                PostProductBootstrapperUninstall();
            }
        }

        /// <summary>
        /// A non-zero code normally ends the run with that code, but during an upgrade the
        /// installer is applied anyway. A zero code means the products are removed, so Apply now
        /// removes the installer bundle; OnApplyComplete then quits through the post-apply
        /// Uninstall case.
        /// </summary>
        private void PostProductBootstrapperUninstall()
        {
            LogMessageUninstallingProductsProductBootstrapperReturnedExitCode(MethodBase.GetCurrentMethod()?.Name, this.ExitCode);

            if (this.ExitCode != 0)
            {
                if (this.Upgrading)
                {
                    this.Apply("PostProductBootstrapperExecActions_upgrade_Installer_despite_product_uninstall_with_error");
                    return;
                }

                Quit(this.ExitCode);
            }
            else
            {
                LogMessageAllProductUninstalledGoingOnUninstallingInstaller(MethodBase.GetCurrentMethod()?.Name);

                this.Apply("PostProductBootstrapperExecActions_uninstall_with_no_error");
            }
        }

        /// <summary>
        /// Polls the process every 100 ms without blocking a thread; once it has exited the loop
        /// ends, after the optional 750 ms pause.
        /// </summary>
        private async Task WaitForProcessExit(bool hideAfterDelay)
        {
            Boolean loopAgain = true;

            // Only checked in debug builds; callers ensure a process exists.
            Debug.Assert(this._process != null, "this._process != null");

            while (loopAgain)
            {
                // check if "our" product launch process is (still) running
                if (this._process.HasExited)
                {
                    loopAgain = false;

                    if (hideAfterDelay)
                    {
                        await Task.Delay(750); // let the ui update proceed after the product window is closed
                    }
                }
                else
                {
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// Builds the child command line from this bundle's own arguments, adding tokens only where
        /// missing, in this order: quiet, startup path, log level with archive path, then the
        /// action token. Actions without a case, such as Help, add no action token.
        /// </summary>
        private String PrepareArguments(Boolean silentMode)
        {
            //AddMissingTokenIfNeeded modify the bootstrapper ApplicationArgs with the missing token
            //it doesn't remove the installer args but inherits all of them

            String cmdLine = this.WixApplication.ApplicationArgs;

            // Admin mode or a silent start forces the quiet token.
            if (IsAdminMode() || silentMode)
            {
                //See 'unattended mode' /passive *** no progressbar - /quiet *** no progressbar - /qn /qr no user interaction
                Tokenizer.AddMissingTokenIfNeeded(InstallerConstants.QuietCommand, ref cmdLine);
            }

            //Needed because another bootstrapper may modify the working directory
            if (!String.IsNullOrEmpty(this.StartupPathCommand.StartupPath))
            {
                // An explicit startup path takes precedence; the bundle source folder is used only
                // when it is empty.
                Tokenizer.AddMissingTokenWithOneArgument(InstallerConstants.StartupPathCommand, this.StartupPathCommand.StartupPath, ref cmdLine);
            }
            else if (!String.IsNullOrEmpty(this.WixBundleSourceProcessFolder))
            {
                Tokenizer.AddMissingTokenWithOneArgument(InstallerConstants.StartupPathCommand, this.WixBundleSourceProcessFolder, ref cmdLine);
            }

            //In case of embedded debug or detailed logging this information can be inherited to the next - and every - bootstrapper
            Tokenizer.AddMissingTokenWithTwoArguments(InstallerConstants.LogLevelCommand, WixLogger.ConvertToLogLevelToString(WixLogger.LogLevel), WixLogger.LogArchivePath, ref cmdLine);

            switch (this.InstallEngineWrapper.CommandAction)
            {
                case LaunchAction.Install:
                    Tokenizer.AddMissingTokenIfNeeded(InstallerConstants.InstallCommand, ref cmdLine);
                    break;
                case LaunchAction.Modify:
                    Tokenizer.AddMissingTokenIfNeeded(InstallerConstants.ModifyCommand, ref cmdLine);
                    break;
                case LaunchAction.Uninstall:
                    // During an upgrade no uninstall token is passed, although that combination
                    // does not start the product bootstrapper.
                    if (!Upgrading) 
                    {
                        Tokenizer.AddMissingTokenIfNeeded(InstallerConstants.UninstallCommand, ref cmdLine);
                    }
                    break;
                case LaunchAction.Layout:
                    // Layout delegates its tokens to the layout manager, which may read the
                    // WixApplication settings.
                    LayoutManager.PrepareCommand(this.WixApplication, ref cmdLine);
                    break;
            }

            return cmdLine;
        }

        /// <summary>
        /// Only an independent, non-spawned process checks the UI app lock, tied to this bundle's
        /// version; a spawned process always gets false.
        /// </summary>
        private Boolean IsProductAppRunning()
        {
            Boolean bResult = false;
            if (!GetSpawnedProcessId(out _))
            {
                // This is an independent process - check if already running.
                if (this.IsAppRunning(InstallerConstants.UiAppLockName, this.Version))
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// A spawned instance blocks without a timeout until its parent exits. Errors while looking
        /// up the parent, for example when the process no longer exists and GetProcessById throws,
        /// are logged and the run continues.
        /// </summary>
        private void CheckParentProcess()
        {
            var methodName = this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name);
            if (GetSpawnedProcessId(out Int32 parentProcessId))
            {
                WixLogger.Info(methodName, $"spawned process, parent process id = {parentProcessId}");

                // We're a spawned process; wait for the parent process to exit first.
                try
                {
                    Process parentProcess = System.Diagnostics.Process.GetProcessById(parentProcessId);
                    if (!parentProcess.HasExited)
                    {
                        WixLogger.Info(methodName, $"parent process id = {parentProcessId}, running, wait for exit");
                        parentProcess.WaitForExit();
                        WixLogger.Info(methodName, $"parent process id = {parentProcessId}, exited");
                    }
                    else
                    {
                        WixLogger.Info(methodName, $"parent process id = {parentProcessId}, already exited");
                    }
                }
                catch (Exception exception)
                {
                    WixLogger.Exception(methodName, exception);
                }
            }
        }

        /// <summary>
        /// Defaults to -1 and false; true only when a spawn command exists with a positive id, so a
        /// spawn command carrying 0 counts as not spawned.
        /// </summary>
        private Boolean GetSpawnedProcessId(out Int32 processId)
        {
            Boolean result = false;
            processId = -1;

            if (this.CommandLineInterpreter?.GetFirstCommandToExecuteOfType<SpawnCommand>() is {} spawnCommand)
            {
                processId = spawnCommand.ProcessId;
                result = processId > 0;
            }
            return result;
        }

        /// <summary>
        /// For uninstall the user is asked only when not in admin mode and not upgrading; declining
        /// quits. Those forced cases show no splash at all. Every other action shows the splash
        /// directly.
        /// </summary>
        private void ShowSplashScreen()
        {
            if (this.InstallEngineWrapper.CommandAction == LaunchAction.Uninstall) 
            {
                bool forceUpgrade = this.IsAdminMode() || this.Upgrading;
                UserDialogResponse userResponse = UserDialogResponse.Uninstall;
                if (!forceUpgrade)
                {
                    userResponse = DialogManager.ShowUserDialog();
                }

                this.LogMessageUninstallRequested(MethodBase.GetCurrentMethod()?.Name, userResponse, forceUpgrade);
                if (this.IsUninstallToBeExecuted(userResponse, forceUpgrade))
                {
                    if (!forceUpgrade)
                    {
                        DialogManager?.ShowSplashScreen(this.Upgrading, this.IsEngineStartingInformationToBeShown());
                    }
                }
                else
                {
                    this.Quit(this.ExitCode);
                    return;
                }
            }
            else
            {
                DialogManager?.ShowSplashScreen(this.Upgrading, this.IsEngineStartingInformationToBeShown());
            }
        }


        /// <summary>
        /// A forced uninstall proceeds whatever the response; otherwise only the Uninstall response
        /// proceeds.
        /// </summary>
        private Boolean IsUninstallToBeExecuted(UserDialogResponse userResponse, Boolean forceUpgrade)
        {
            Boolean result = forceUpgrade || userResponse == UserDialogResponse.Uninstall;
            return result;
        }
        #endregion
        #endregion

        #region ProcessPostApplyCommandAction

        /// <summary>
        /// Maps the command action to what follows a successful apply. Install and Modify start the
        /// product bootstrapper with UI; Layout starts it silently; Uninstall and any unlisted
        /// action flush the log and quit; Help does nothing, so no quit is issued here.
        /// </summary>
        private void ProcessPostApplyCommandAction()
        {
            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"execute post apply action {this.InstallEngineWrapper.CommandAction} - UniqueInstance:{this.UniqueInstance}");

            switch (this.InstallEngineWrapper.CommandAction)
            {
                case LaunchAction.Install:
                case LaunchAction.Modify:
                    this.SetUiProgressText(InstallerBL.Properties.Resources.Preparing);
                    // Start and wait for the Product Bootstrapper
                    this.StartProductBootstrapper(false);
                    break;
                case LaunchAction.Layout:
                    // Start and wait for the Product Bootstrapper
                    this.StartProductBootstrapper(true);
                    break;
                case LaunchAction.Uninstall:
                    WixLogger.PostProcess();
                    Quit(this.ExitCode);
                    break;
                case LaunchAction.Help:
                    break;
                default:
                    WixLogger.PostProcess();
                    Quit(this.ExitCode);
                    break;
            }
        }
        #endregion

        #region ProcessPostPlanCommandAction
        /// <summary>
        /// Only uninstall acts after planning: the product bootstrapper runs silently to remove
        /// products before the installer is applied.
        /// </summary>
        private void ProcessPostPlanCommandAction()
        {
            LaunchAction launchAction = this.InstallEngineWrapper.CommandAction;
            if (launchAction == LaunchAction.Uninstall)
            {
                StartProductBootstrapper(true);
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Reports a plan failure with the engine status in the message; the caller then logs and
        /// quits.
        /// </summary>
        private void InvokePlanFailedErrorEvent(string methodName, PlanCompleteEventArgs planCompleteEventArgs)
        {
            string methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_PLAN_FAILED, $"{methodNameInfo}: Plan failed! Status = {planCompleteEventArgs.Status}");
        }

        /// <summary>
        /// Reports an apply failure with the engine status; the caller then logs and quits.
        /// </summary>
        private void InvokeApplyFailedErrorEvent(string methodName, ApplyCompleteEventArgs applyCompleteEventArgs)
        {
            String methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_PLAN_FAILED, $"{methodNameInfo}: Apply failed! Status = {applyCompleteEventArgs.Status}");
        }


        /// <summary>
        /// Raised when the product UI app lock is already held.
        /// </summary>
        private void InvokeAlreadyRunningErrorEvent(String methodName)
        {
            String methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_ALREADY_RUNNING, $"{methodNameInfo}: Already running!");
        }


        /// <summary>
        /// Raised when the self-upgrade task returns false; the post-detect actions stop there.
        /// </summary>
        private void InvokeUpgradeFailedErrorEvent(String methodName)
        {
            String methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_UPGRADE_FAILED, $"{methodNameInfo}: Upgrade failed!");
        }

        /// <summary>
        /// Raised when the executable can neither be located nor extracted; the caller quits
        /// afterwards.
        /// </summary>
        private void InvokeBootstrapperExecutableNotFoundErrorEvent(string methodName)
        {
            String methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_PRODUCT_BOOTSTRAPPER_NOT_FOUND, $"{methodNameInfo}: cannot find product bootstrapper executable");
        }


        /// <summary>
        /// Passes the method info and a fixed text as two separate strings to the error manager.
        /// </summary>
        private void InvokeDowngradeDetectedErrorEvent(string methodName)
        {
            string methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_NOT_ALLOWED_DOWNGRADE, $"{methodNameInfo}", "Downgrade detected error");
        }


        /// <summary>
        /// Raised when Layout fails after a successful product bootstrapper run; cleanup follows in
        /// the caller.
        /// </summary>
        private void InvokeLayoutErrorEvent(string methodName)
        {
            String methodNameInfo = this.GetClassMethodInfo(methodName);
            this.ErrorManagerEvents.Error(this, DaltelixErrors.DALTELIX_ERROR_LAYOUT, $"{methodNameInfo}", "Layout error");
        }

        /// <summary>
        /// Prefixes the exception log with the class and method info.
        /// </summary>
        private void LogException(String methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        /// <summary>
        /// Logs the admin and embedded flags together with the already-running finding.
        /// </summary>
        private void LogMessageProductAppAlreadyRunning(string methodName, bool admin, bool embeddedMode)
        {
            var message = $"Product App already running. bool admin = '{admin}', bool embeddedMode = '{embeddedMode}'";
            WixLogger.Info(GetClassMethodInfo(methodName), message);
        }

        /// <summary>
        /// Logs the state used for the uninstall decision, including the engine's bundle action.
        /// </summary>
        private void LogMessageUninstallRequested(string methodName, UserDialogResponse userResponse, Boolean forceUpgrade)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"UninstallRequested (UniqueInstance:{this.UniqueInstance}), _relatedOperation = {this._relatedOperation}, UiLevel = {this.UiLevel}, Upgrading = {this.Upgrading}, userResponse = {userResponse}, forceUpgrade = {forceUpgrade}, BundleAction = {this.InstallEngineWrapper.BundleAction}");
        }

        /// <summary>
        /// Logs the related operation and UI level that steer the post-detect branch.
        /// </summary>
        private void LogMessageProcessPostDetectActionBegin(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"called (UniqueInstance:{this.UniqueInstance}), _relatedOperation = {this._relatedOperation}, UiLevel = {this.UiLevel}");
        }

        private void LogMessageShouldUpgrade(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Should upgrade");
        }

        private void LogMessageUpgradeSucceeded(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Upgrade succeeded.");
        }

        private void LogMessageIsNotInstallerAction(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Is not installer action");
        }

        private void LogMessageDowngradeDetectedWaitForUserAction(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Downgrade detected, wait for user action");
        }

        private void LogMessageDowngradeDetectedInSilentMode(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Downgrade detected in silent mode, exit");
        }

        /// <summary>
        /// Logged before the exit code decides whether the installer uninstall continues.
        /// </summary>
        private void LogMessageUninstallingProductsProductBootstrapperReturnedExitCode(string methodName, int exitCode)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Uninstall, Product bootstrapper returned exit code {exitCode}");
        }

        private void LogMessageAllProductUninstalledGoingOnUninstallingInstaller(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Uninstall, all products successfully removed, go on with installer uninstall");
        }

        /// <summary>
        /// Logs status, command action and UI level, the three values OnPlanComplete branches on.
        /// </summary>
        private void LogMessageOnPlanComplete(string methodName, PlanCompleteEventArgs e)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Status={e.Status}, LaunchAction={this.InstallEngineWrapper.CommandAction}, UILevel = {this.InstallEngineWrapper.UiLevel}");
        }

        private void LogMessagePlanFailed(string methodName, PlanCompleteEventArgs planCompleteEventArgs)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Must quit because of PlanComplete status = {planCompleteEventArgs.Status}" );
        }

        private void LogMessageApplyFailed(string methodName, ApplyCompleteEventArgs applyCompleteEventArgs)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Must quit because of ApplyComplete status = {applyCompleteEventArgs.Status}");
        }
        #endregion
        #region common use
        /// <summary>
        /// Uses the runtime type, so a derived class logs its own name; the method name may be null
        /// when GetCurrentMethod returns null.
        /// </summary>
        string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
        #endregion
    }
}
