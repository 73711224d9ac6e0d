/*
 * Product-specific application root for the WiX bootstrapper: it creates the language,
 * persistence, bootstrapper and dialog managers and drives startup. RunBusinessLogic subscribes to
 * user notifications and builds the object graph. Unless the action is Help, it runs detect and
 * waits for it, then connects packages and updates the dialog model. It also queues post-GUI
 * actions on the thread pool, which wait for the ViewLoaded flag set by the installer view's
 * Loaded event. After command-line setup it either runs the install task and command line when
 * start conditions hold, or, for an embedded upgrade uninstall, removes the deprecated product
 * bootstrapper and quits.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using InstallerBL.Application;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Persistence;
using InstallerBL.Application.Language;
using InstallerBL.Application.Language.Events;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Common;
using InstallerBL.Interfaces.Events;
using InstallerBL.Properties;
using InstallerNetLib.Common;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductBootstrapperUI.Views;
using ProductBootstrapperUI.Views.Dialogs;
using InstallerBL.Application.Application.Culture;
using InstallerBL.Application.Metadata.Helpers;

namespace ProductBootstrapperUI.Application
{
    public class ProductBootstrapperApplicationRoot : WixBootstrapperApplicationRoot
    {
        #region Constructors

        public ProductBootstrapperApplicationRoot()
        {

            // The base class uses the application name, the single-instance lock name and the
            // "already running" text; that text is read again on every language change.
            AppName = Resources.AppName;
            AppUniqueId = InstallerConstants.UiAppLockName;
            InstallerAlreadyRunning = Resources.InstallerRunning;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set to true by OnInstallerViewLoaded and polled by the thread-pool worker in
        /// ExecutePostGuiStartActions; nothing sets it back to false.
        /// </summary>
        private bool ViewLoaded { get; set; }

        public override bool IsProductBootstrapper => true;

        #endregion

        #region Create

        protected override LanguageManager CreateLanguageManager(IPersistenceManager persistenceManager)
        {
            var languageManager = new LanguageManager(new UiCulture(), persistenceManager);
            // The resource string is read again on each language change so the "already running"
            // text follows the active language.
            languageManager.ActiveLanguageChanged +=
                (o, args) => { InstallerAlreadyRunning = Resources.InstallerRunning; };

            return languageManager;
        }

        protected override IPersistenceManager CreatePersistenceManager()
        {
            IPersistenceManager productPackageConfiguration = new ProductPersistenceManager();

            return productPackageConfiguration;
        }

        protected override IBootstrapperManager CreateBootstrapperManager()
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            IBootstrapperManager productBootstrapperManager = new InstallerBL.Application.Bootstrapper.ProductBootstrapper.ProductBootstrapperManager(this,
                                                                                                                                                       ErrorManager,
                                                                                                                                                       InstallEngineWrapper,
                                                                                                                                                       ApplicationDispatcher,
                                                                                                                                                       BootstrapperMetaReader,
                                                                                                                                                       CommandLineInterpreter,
                                                                                                                                                       PersistenceManager,
                                                                                                                                                       MediaReader);
#pragma warning restore CA2000 // Dispose objects before losing scope

            return productBootstrapperManager;
        }

        protected override IDialogManager CreateDialogManager()
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            // Name, launch action and version fall back to empty strings and Unknown when there is
            // no WiX application object, so the dialog manager can still be built.
            string WixApplicationName = string.Empty;
            LaunchAction WixApplicationLaunchAction = LaunchAction.Unknown;
            string WixApplicationVersion = string.Empty;
            if (WixApplication != null)
            {
                WixApplicationName = WixApplication.Name;
                WixApplicationLaunchAction = WixApplication.Command.Action;
                WixApplicationVersion = WixApplication.Version;
            }
            IDialogManager productDialogManager = new ProductDialogManager(ErrorManager,
                                                                                        ErrorManagerEvents, ApplicationDispatcher,
                                                                                        BootstrapperManager, GetInfoString(),
                                                                                        WixApplicationName, WixApplicationLaunchAction, WixApplicationVersion,
                                                                                        "PB", LanguageManager, BundleHelper);
#pragma warning restore CA2000 // Dispose objects before losing scope
            return productDialogManager;
        }

        #endregion


        #region Event Handling

        private void OnBootstrapperManagerNotifyUserEvent(object sender, NotifyUserEventArgs e)
        {
            // A message box appears only in GUI mode, outside admin mode, and while another
            // top-most instance runs; it is shown synchronously on the application dispatcher.
            if (IsGUIMode() && !IsAdminMode() && IsOtherTopMostInstanceRunning)
            {
                ApplicationDispatcher?.SafeExecutionSync(() => { MessageBox.Show(e.Text, AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk); });
            }
        }

        private void OnInstallerViewLoaded(object sender, RoutedEventArgs e)
        {
            // Releases the worker loop in ExecutePostGuiStartActions, which waits on this flag.
            ViewLoaded = true;
            LogInstallerViewLoaded(MethodInfo.GetCurrentMethod()?.Name);
        }

        #endregion


        #region Implementation

        protected override void RunBusinessLogic()
        {
            String methodName = System.Reflection.MethodInfo.GetCurrentMethod()?.Name;

            base.RunBusinessLogic();

            LogMessage(methodName, "//SEQ 1 start");

            // Attached before the object graph, engine controller and detect steps run, so
            // notifications raised during those steps reach the handler.
            BootstrapperManager.NotifyUserEvent += OnBootstrapperManagerNotifyUserEvent;

            LogMessage(methodName, "//SEQ 2 InitializeObjectGraph");
            InitializeObjectGraph();

            LogMessage(methodName, "//SEQ 2b InitializeInstallerEngineController");
            BootstrapperManager.InitializeInstallerEngineController(InstallEngineWrapper.CommandAction);

            // The media reader is initialized only when its upcoming online state is known.
            if (MediaReader.UpcomingOnlineState != EOnlineState.Unknown)
            {
                MediaReader.Initialize();
            }

            if (!IsHelpAction())
            {
                // Help skips detect entirely; for other actions the products-detected event is
                // registered before Detect starts.
                BootstrapperManager.RegisterProductsDetectedEvent();

                LogMessage(methodName, "//SEQ 3 start detect");

                Detect();

                // Polls every 10 ms and stops as soon as detect is complete or the manager no
                // longer reports detect as ongoing.
                while (!DetectComplete && BootstrapperManager.DetectOngoing)
                {
                    Thread.Sleep(10);
                }

                // A fixed pause of 2000 ms follows the detect wait before packages are connected.
                Thread.Sleep(2000);

                LogMessage(methodName, "//SEQ 4 start call ConnectAfterModelCreated");
                ConnectAfterModelCreated();
            }

            LogMessage(methodName, "//SEQ 7 init command line");

            // Runs for every action, Help included, after any detect handling.
            BootstrapperManager?.Initialize(InstallEngineWrapper.CommandAction);

            LogMessage(methodName, "//SEQ 8 start call ProcessInstallTask");

            // Evaluated before the upgrade check, so the command line is parsed and conditions are
            // evaluated in both branches below.
            bool startConditionsOk = IsStartConditionsOk();

            Version upgradeVersion;

            // When no embedded upgrade uninstall is found, the install task and command line run
            // only if the start conditions passed; otherwise the failure is reported.
            if (!IsUpgradeEmbeddedUninstall(out upgradeVersion))
            {
                if (startConditionsOk)
                {
                    BootstrapperManager.ActionCompleted();

                    ProcessInstallTask();

                    LogMessage(methodName, "//SEQ 9 start command line execute");

                    BootstrapperManager.ExecuteCommandLine();

                    LogMessage(methodName, "//SEQ 10 ended command line execute");
                }
                else
                {
                    InvokeConditionEvaluationFailed(methodName);
                }
            }
            else
            {
                // Embedded upgrade uninstall: the deprecated product bootstrapper is removed and
                // the manager quits whatever the uninstall returns; upgradeVersion is not read
                // after the check.
                BootstrapperManager.ActionCompleted();

                UninstallDeprecatedProductBootstrapper();

                BootstrapperManager.Quit();
            }
        }

        private bool UninstallDeprecatedProductBootstrapper()
        {
            // False when there is no manager; otherwise the manager's own result.
            bool returnValue = false;

            if (BootstrapperManager != null)
            {
                returnValue = BootstrapperManager.UninstallDeprecatedProductBootstrapper();
            }

            return returnValue;
        }

        protected override void StartUiProcessing()
        {
            LogMessage(GetClassMethodInfo(MethodInfo.GetCurrentMethod()?.Name), "StartUiProcessing Called");

            // For Help the splash screen's engine-starting flag is the inverse of embedded mode;
            // for every other action the flag comes from IsEngineStartingInformationToBeShown.
            if (InstallEngineWrapper.CommandAction == LaunchAction.Help)
            {
                ShowSplashScreen(!IsEmbeddedMode());
            }
            else
            {
                if (BootstrapperManager.IsEngineStarting())
                {
                    ShowSplashScreen(IsEngineStartingInformationToBeShown());
                }
                else
                {
                    DialogManager?.ShowSplashScreen(Upgrading, IsEngineStartingInformationToBeShown());
                }
            }
        }

        protected override void ChangeView()
        {
            // The handler passed here sets ViewLoaded once the installer view loads, which
            // releases the post-GUI worker.
            RoutedEventHandler routedEventHandler = OnInstallerViewLoaded;
            DialogManager?.ChangeView(routedEventHandler);
        }

        private void ShowSplashScreen(bool isEngineStartingInformationToBeShown)
        {
            DialogManager?.ShowSplashScreen(Upgrading, isEngineStartingInformationToBeShown);
        }

        protected virtual bool IsStartConditionsOk()
        {
            // Any exception during the checks is logged, and the result stays false.
            bool returnValue = false;

            try
            {
                // Non-installer actions pass without checks. For installer actions, running
                // activities are checked first, then the command line is parsed, and the result of
                // condition evaluation decides.
                if (IsInstallerAction())
                {
                    CheckRunningInstallerActivities();

                    BootstrapperManager.ParseCommandLine();

                    returnValue = BootstrapperManager.EvaluateConditions();
                }
                else
                {
                    returnValue = true;
                }
            }
            catch (Exception e)
            {
                LogException(MethodInfo.GetCurrentMethod()?.Name, e);
            }

            return returnValue;
        }

        #endregion


        #region Executed state handling

        public override bool IsEngineStartingInformationToBeShown()
        {
            bool returnValue = false;

            if (BootstrapperManager != null)
            {
                if (InstallEngineWrapper?.CommandAction != null)
                {
                    // True only while the engine is starting and the action is Install, Modify or
                    // Layout; for example, Uninstall while the engine starts gives false.
                    returnValue = BootstrapperManager.IsEngineStarting() &&
                                  (InstallEngineWrapper.CommandAction == LaunchAction.Install ||
                                   InstallEngineWrapper.CommandAction == LaunchAction.Modify ||
                                   InstallEngineWrapper.CommandAction == LaunchAction.Layout);
                }
            }

            return returnValue;
        }
        #endregion

        #region Results

        protected override bool IsInstallerViewToBeShown()
        {
            bool returnValue = false;

            if (InstallEngineWrapper?.CommandAction != null)
            {
                if (UpgradeManager != null)
                {
                    // The view is shown for any action except Layout, and only when no upgrade is
                    // to be done; it is false when the wrapper or the upgrade manager is missing.
                    returnValue = InstallEngineWrapper.CommandAction != LaunchAction.Layout && !UpgradeManager.UpgradeIsToBeDone;
                }
            }

            return returnValue;
        }

        protected override bool IsGuiNeeded()
        {
            bool returnValue = false;

            // A GUI is reported as needed exactly when not in admin mode.
            if (!IsAdminMode())
            {
                WixLogger.Info(GetClassMethodInfo(MethodInfo.GetCurrentMethod()?.Name), "Needs GUI: ProductBootstrapper in Full-display mode");

                returnValue = true;
            }

            return returnValue;
        }

        #endregion

        #region Implementation


        private bool IsUpgradeEmbeddedUninstall(out Version upgradeVersion)
        {
            return BootstrapperManager.IsUpgradeEmbeddedUninstall(out upgradeVersion);
        }

        protected virtual bool ProcessInstallTask()
        {
            bool returnValue = false;

            try
            {
                // Installer actions go through Process; other actions are handled by the manager,
                // which then quits. The result is true unless an exception was caught and logged.
                bool isInstallerAction = BootstrapperManager.IsInstallerAction;

                LogMessageIsInstallerAction(MethodInfo.GetCurrentMethod()?.Name, isInstallerAction);

                if (isInstallerAction)
                {
                    Process();
                }
                else
                {
                    BootstrapperManager.ProcessNonInstallerActions();

                    BootstrapperManager?.Quit();
                }

                returnValue = true;
            }
            catch (Exception e)
            {
                LogException(MethodInfo.GetCurrentMethod()?.Name, e);
            }

            return returnValue;
        }

        protected override void Process()
        {
            if (BootstrapperManager != null)
            {
                LogMessageAction(MethodInfo.GetCurrentMethod()?.Name);

                BootstrapperManager.Process();
            }
        }

        #endregion


        #region Model - Begin

        private void ConnectAfterModelCreated()
        {
            // Packages are connected from the original source folder before the dialog model is
            // updated from them.
            BootstrapperMetaReader.ConnectToPackages(InstallEngineWrapper.OriginalSourceFolder, Version);

            DialogManager.UpdateModel();

            // The wait for the view happens on a thread-pool worker, so the thread running
            // RunBusinessLogic continues without waiting.
            ThreadPool.QueueUserWorkItem(ExecutePostGuiStartActions);
        }

        private void ExecutePostGuiStartActions(object obj)
        {
            // Polls every 100 ms until the installer view has loaded; if it never loads, the
            // worker keeps waiting.
            while (!ViewLoaded)
            {
                Thread.Sleep(100);
            }

            // The post-GUI actions then run synchronously on the application dispatcher; if the
            // dispatcher is null, they do not run.
            ApplicationDispatcher?.SafeExecutionSync(() =>
            {
                DialogManager.ExecutePostGuiStartActions();
            });
        }

        #endregion

        #region Utilities

        protected override void SetResourceAssembly()
        {
            // Points WPF's resource assembly at this assembly only when none is set yet, so an
            // existing value is kept.
            if (System.Windows.Application.ResourceAssembly == null)
            {
                System.Windows.Application.ResourceAssembly = typeof(ProductBootstrapperApplicationRoot).Assembly;
            }
        }

        // Do not proceed without control - in Full display mode with without the main installer process running
        private bool IsGUIMode()
        {
            // True only when the parent process has the same name as this process and the
            // grandparent is neither the console process nor the installer bootstrapper named in
            // InstallerConstants.
            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

            Process parent = ProcessExtensions.Parent(currentProcess);

            // Holds the grandparent process's name, not a command line.
            string parentCmdLine = ProcessExtensions.Parent(parent).ProcessName;

            return (currentProcess.ProcessName == parent.ProcessName && parentCmdLine != InstallerConstants.ConsoleProcessName && parentCmdLine != InstallerConstants.InstallerBootstrapperName);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion

        #region Logging

        private void LogInstallerViewLoaded(String methodName)
        {
            String classMethodInfo = GetClassMethodInfo(methodName);

            WixLogger.Info(classMethodInfo, "InstallerView loaded event.");
        }

        private void LogMessageIsInstallerAction(String methodName, bool isInstallerAction)
        {
            String classMethodInfo = GetClassMethodInfo(methodName);

            WixLogger.Debug(classMethodInfo, $"IsInstallerAction = {isInstallerAction}.");
        }

        private void LogMessageAction(String methodName)
        {
            String classMethodInfo = GetClassMethodInfo(methodName);

            // The selected product id is added to the log line only when one is set.
            if (string.IsNullOrEmpty(BootstrapperManager.SelectedProductUid))
            {
                WixLogger.Print(classMethodInfo ?? "", $"Command action = {BootstrapperManager.LaunchAction}");
            }
            else
            {
                WixLogger.Print(classMethodInfo ?? "", $"Selected product id = '{BootstrapperManager.SelectedProductUid}', command action = {BootstrapperManager.LaunchAction}");
            }
        }

        private void LogException(String methodName, Exception e)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName) ?? "", e);
        }

        #endregion
    }
}
