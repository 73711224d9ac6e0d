/*
 * Wraps a WiX Burn bootstrapper application so the rest of the installer can drive the engine and
 * receive its events through one object. The constructor attaches private forwarding handlers to
 * the engine's events when an installer command is executing. Each forwarder raises the catch-all
 * WixEvent and then, where one exists, the matching event; for DetectComplete, PlanComplete and
 * ApplyComplete that event is private and callers join it through the Subscribe and Unsubscribe
 * methods. Properties read Burn string variables through a freshly built EngineVariables wrapper,
 * and Detect, Plan, Apply and Quit pass straight to the engine. The Trigger methods push
 * constructed event arguments through the same forwarders, so subscribers receive them as they
 * would engine callbacks.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Data;
using InstallerBL.Application.Engine.Variables;
using InstallerBL.Application.Interfaces;
using System;
using System.Reflection;
using System.Text;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Application.Engine
{
    /// <summary>
    /// Implements both the engine wrapper and the error-trigger interface, so the events built by
    /// the Trigger methods travel the same forwarding path as real engine callbacks. An instance
    /// stays bound to one bootstrapper application for its lifetime. The constructor decides
    /// whether the engine events are forwarded, and Init must be called separately to add the
    /// verbose cache logging.
    /// </summary>
    public class InstallEngineWrapper : IInstallEngineWrapper, IEngineErrorTrigger
    {
        /// <summary>
        /// Random per-instance id written in the constructor's debug log, so several wrappers
        /// created in one run can be told apart in the log.
        /// </summary>
        private readonly string _objectId = Guid.NewGuid().ToString();

        public InstallEngineWrapper(WixBootstrapperApplication bootstrapperApplication)
        {
            WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", $"Instantiates: ObjectId:{_objectId}");
            BootstrapperApplication = bootstrapperApplication;
            // Forwarding is wired only when the extension check reports that an installer command
            // is executing. Otherwise the engine never raises any of the public events, nor
            // DetectComplete, PlanComplete or ApplyComplete, through this wrapper, although the
            // Trigger methods still raise some of them directly.
            if (BootstrapperApplication.IsInstallerCommandExecuting())
            {
                SubscribeToInstallEvents(BootstrapperApplication);
            }
        }

        /// <summary>
        /// Set once in the constructor. Members guarded with ?. or a null check fall back to a
        /// default when it is null; the others dereference it directly.
        /// </summary>
        private WixBootstrapperApplication BootstrapperApplication { get; }
        /// <summary>
        /// Kept private so that joining and leaving go through the Subscribe and Unsubscribe
        /// methods below, which take a lock and log the resulting subscriber count. The forwarders
        /// raise them the same way as the public events.
        /// </summary>
        private event EventHandler<DetectCompleteEventArgs> DetectComplete;
        private event EventHandler<PlanCompleteEventArgs> PlanComplete;
        private event EventHandler<ApplyCompleteEventArgs> ApplyComplete;


        /// <summary>
        /// Each read builds a new EngineVariables wrapper over the engine's version variables, and
        /// no wrapper is cached between reads; StringVariables below follows the same pattern.
        /// </summary>
        public IEngineVariables<Version> VersionVariables =>
            new EngineVariables<Version>(BootstrapperApplication?.Engine.VersionVariables);

        public IEngineVariables<string> StringVariables =>
            new EngineVariables<string>(BootstrapperApplication?.Engine.StringVariables);

        /// <summary>
        /// Unlike CommandAction, this dereferences the application without a null check.
        /// </summary>
        public Command Command => BootstrapperApplication.Command;

        /// <summary>
        /// Returns LaunchAction.Unknown when no application is bound, otherwise the action carried
        /// by the command. This is also the value written into the Quit log line.
        /// </summary>
        public LaunchAction CommandAction
        {
            get
            {
                var action = LaunchAction.Unknown;
                if (BootstrapperApplication != null)
                {
                    action = BootstrapperApplication.Command.Action;
                }
                return action;
            }
        }

        public string OriginalSource
        {
            get
            {
                var source = string.Empty;
                // The wrapper is stored once, so the Contains check and the indexer read share one
                // EngineVariables instance instead of building two.
                var variables = StringVariables;

                // Yields an empty string when the original-source variable is not defined, so the
                // indexer is reached only for a name that exists.
                if (variables.Contains(InstallerVariables.WixBundleOriginalSourceVariableName))
                {
                    source = variables[InstallerVariables.WixBundleOriginalSourceVariableName];
                }
                return source;
            }
        }

        /// <summary>
        /// Same lookup pattern as OriginalSource, applied to the original-source-folder variable;
        /// it returns empty when that variable is undefined.
        /// </summary>
        public string OriginalSourceFolder
        {
            get
            {
                var source = string.Empty;
                var variables = StringVariables;
                if (variables.Contains(InstallerVariables.WixBundleOriginalSourceFolderVariableName))
                {
                    source = variables[InstallerVariables.WixBundleOriginalSourceFolderVariableName];
                }
                return source;
            }
        }

        /// <summary>
        /// The getter yields an empty string when the layout-directory variable is absent.
        /// </summary>
        public string WixBundleLayoutDirectory
        {
            get
            {
                var layoutDirectory = string.Empty;
                var variables = StringVariables;
                if (variables.Contains(InstallerVariables.WixBundleLayoutDirectoryVariableName))
                {
                    layoutDirectory = variables[InstallerVariables.WixBundleLayoutDirectoryVariableName];
                }
                return layoutDirectory;
            }
            // Updates the variable through the indexer when it already exists and creates it with
            // Add otherwise, so assignment works whether or not the bundle defined it.
            set
            {
                var variables = StringVariables;
                if (variables.Contains(InstallerVariables.WixBundleLayoutDirectoryVariableName))
                {
                    variables[InstallerVariables.WixBundleLayoutDirectoryVariableName] = value;
                }
                else
                {
                    variables.Add(InstallerVariables.WixBundleLayoutDirectoryVariableName, value);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the source-process-path variable is undefined.
        /// </summary>
        public string WixBundleSourceProcessPath
        {
            get
            {
                var source = string.Empty;
                var variables = StringVariables;
                if (variables.Contains(InstallerVariables.WixBundleSourceProcessPathVariableName))
                {
                    source = variables[InstallerVariables.WixBundleSourceProcessPathVariableName];
                }
                return source;
            }
        }

        /// <summary>
        /// Parses the UI level variable as an integer and casts it to WixBundleUILevel. It returns
        /// None when the variable is missing, or when Convert.ToInt32 throws on text such as "abc";
        /// that exception is logged and not rethrown. An enum cast does not check range, so a
        /// number outside the enum's members comes back as an unnamed enum value.
        /// </summary>
        public WixBundleUILevel UiLevel
        {
            get
            {
                var level = WixBundleUILevel.None;
                try
                {
                    var variables = StringVariables;
                    if (variables.Contains(InstallerVariables.WixBundleUiLevelVariableName))
                    {
                        level = (WixBundleUILevel)Convert.ToInt32(variables[InstallerVariables.WixBundleUiLevelVariableName]);
                    }

                }
                catch (Exception e)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, e);
                }
                return level;
            }
        }

        /// <summary>
        /// Uses the same parse as UiLevel on the bundle action variable, with Unknown as the result
        /// when the variable is missing or not numeric.
        /// </summary>
        public WixBundleAction BundleAction
        {
            get
            {
                var action = WixBundleAction.Unknown;
                try
                {
                    var variables = StringVariables;
                    if (variables.Contains(InstallerVariables.WixBundleActionVariableName))
                    {
                        action = (WixBundleAction)Convert.ToInt32(variables[InstallerVariables.WixBundleActionVariableName]);
                    }

                }
                catch (Exception e)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, e);
                }
                return action;
            }
        }

        /// <summary>
        /// True for the Basic and Full UI levels. Each comparison reads UiLevel again, so the
        /// variable can be parsed twice per call.
        /// </summary>
        public bool IsAdminMode => UiLevel == WixBundleUILevel.Basic || UiLevel == WixBundleUILevel.Full;
        /// <summary>
        /// True only for Full, so every case this reports as embedded is also reported as admin by
        /// IsAdminMode.
        /// </summary>
        public bool IsEmbeddedMode => UiLevel == WixBundleUILevel.Full;


        /// <summary>
        /// Raised before the specific handler for every forwarded engine event, including events
        /// with no public counterpart here, and it receives the event's own args object. Listeners
        /// can test the args type to tell the events apart.
        /// </summary>
        public event EventHandler<EventArgs> WixEvent;

        /// <summary>
        /// Raised only by the forwarders in the Wix event handlers region, which run when the
        /// constructor subscribed to the engine or when a Trigger method calls a forwarder
        /// directly.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<ResolveSourceEventArgs> ResolveSource;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        public event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
        public event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
        public event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
        public event EventHandler<CacheCompleteEventArgs> CacheComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
        /// <summary>
        /// Raised from OnShutdown only after that handler has detached itself from the engine.
        /// </summary>
        public event EventHandler<ShutdownEventArgs> Shutdown;

        /// <summary>
        /// Attaches the verbose cache-logging delegates; the constructor does not call it. Those
        /// delegates are anonymous and nothing here detaches them, so calling Init more than once
        /// repeats every cache log line.
        /// </summary>
        public void Init()
        {
            RegisterEvents(BootstrapperApplication);
        }

        /// <summary>
        /// Adds the handler under lock(this), then logs the caller and the resulting handler count.
        /// The lock serialises these six Subscribe and Unsubscribe methods against one another and
        /// against any other code that locks this instance.
        /// </summary>
        public void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                DetectComplete += eventHandler;
                LogSubscriberInformation(DetectComplete, eventHandler);
            }
        }

        /// <summary>
        /// Removing a handler that was never added leaves the event unchanged. The logged count
        /// then shows the remaining handlers, or 0 once the event becomes null.
        /// </summary>
        public void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                DetectComplete -= eventHandler;
                LogSubscriberInformation(DetectComplete, eventHandler);
            }
        }

        public void SubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                PlanComplete += eventHandler;
                LogSubscriberInformation(PlanComplete, eventHandler);
            }
        }

        public void UnsubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                PlanComplete -= eventHandler;
                LogSubscriberInformation(PlanComplete, eventHandler);
            }
        }

        /// <summary>
        /// Follows the same pattern as the DetectComplete pair. ApplyComplete is raised before
        /// _isRunning is cleared, so these handlers still see IsRunning() return true.
        /// </summary>
        public void SubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                ApplyComplete += eventHandler;
                LogSubscriberInformation(ApplyComplete, eventHandler);
            }
        }

        public void UnsubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> eventHandler)
        {
            lock (this)
            {
                ApplyComplete -= eventHandler;
                LogSubscriberInformation(ApplyComplete, eventHandler);
            }
        }

        /// <summary>
        /// Logs the full stack trace so the log shows which code path started detection. With no
        /// application bound, only the log entry is written.
        /// </summary>
        public void Detect()
        {
            WixLogger.Info($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", $"call Engine.Detect() from {Environment.StackTrace}");
            BootstrapperApplication?.Engine.Detect();  
        }

        /// <summary>
        /// Passes the requested action to the engine and returns nothing; the outcome is reported
        /// through the plan events, ending with PlanComplete.
        /// </summary>
        public void Plan(LaunchAction action)
        {
            WixLogger.Info($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", "call Engine.Plan()");
            BootstrapperApplication?.Engine.Plan(action);   
        }

        /// <summary>
        /// The window handle is passed unchanged to the engine's Apply.
        /// </summary>
        public void Apply(IntPtr windowHandle)
        {
            WixLogger.Info($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", "call Engine.Apply()");
            BootstrapperApplication?.Engine.Apply(windowHandle);
        }

        /// <summary>
        /// The order of steps matters. The quit is logged and reported to WixLogger first, then the
        /// forwarders are detached so later engine callbacks other than Shutdown no longer reach
        /// subscribers, then the logger post-processes, and only then is the engine told to quit.
        /// Shutdown is deliberately left attached, so a later engine Shutdown still reaches
        /// OnShutdown.
        /// </summary>
        public void Quit(int exitCode)
        {
            LogMessageQuit(MethodBase.GetCurrentMethod()?.Name, exitCode);
            WixLogger.WixEngineQuit(exitCode);
            UnsubscribeToInstallEvents(BootstrapperApplication);
            WixLogger.PostProcess();
            BootstrapperApplication?.Engine.Quit(exitCode);
        }

        /// <summary>
        /// Starts from a one-element array holding an empty string when no command is available.
        /// The raw arguments always pass through CommandLine and its Arguments are returned, so
        /// callers get that class's processed form rather than the engine's raw array.
        /// </summary>
        public string[] GetCommandLineArgs()
        {
            var args = new[] { string.Empty };
            if (BootstrapperApplication?.Command != null)
            {
                args = BootstrapperApplication.Command.GetCommandLineArgs();
            }

            var commandline = new CommandLine(args);
            return commandline.Arguments;
        }

        public ICommandLine GetCommandLine()
        {
            // GetCommandLineArgs has already passed the arguments through CommandLine once, so the
            // CommandLine built here works on that processed array.
            var commandline = new CommandLine(GetCommandLineArgs());
            return commandline;
        }

        public bool EvaluateCondition(string condition)
        {
            // Returns the engine's evaluation of the Burn condition string directly, with no null
            // guard and no exception handling.
            return BootstrapperApplication.Engine.EvaluateCondition(condition);
        }

        public void EngineLog(LogLevel level, string message)
        {   
            // Every exception from logging is swallowed here. That includes the one raised when no
            // application is bound, because the ?. guards only Engine and not
            // BootstrapperApplication.
            try
            {
                BootstrapperApplication.Engine?.Log(level, message);
            }
            catch
            {
            }
        }

        public bool IsRunning()
        {
            // Reflects _isRunning, which is true from the start of ApplyBegin forwarding to the
            // end of ApplyComplete forwarding.
            return _isRunning;
        }

        /// <summary>
        /// Writes through the indexer only, without the Contains and Add branch that
        /// WixBundleLayoutDirectory uses. Any exception is logged and not rethrown, so callers get
        /// no failure signal.
        /// </summary>
        public void SetBurnVariable(string variableName, string value)
        {
            try
            {
                StringVariables[variableName] = value;
            }
            catch (Exception e)
            {
                WixLogger.Exception($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", e);
            }
        }

        /// <summary>
        /// Returns an empty string when the variable is absent or when reading it throws. Contains
        /// and the read each build their own EngineVariables wrapper.
        /// </summary>
        public string GetBurnVariable(string variableName)
        {
            var value = string.Empty;
            try
            {
                if (StringVariables.Contains(variableName))
                {
                    value = StringVariables[variableName];
                }
            }
            catch (Exception e)
            {
                WixLogger.Exception($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", e);
            }
            return value;
        }

        /// <summary>
        /// Logs the ids, the path and the current stack trace before handing them to the engine.
        /// With no application bound, only the log entry is written.
        /// </summary>
        public void SetLocalSource(string packageOrContainerId, string payloadId, string path)
        {
            LogMessageSetLocalSource(MethodBase.GetCurrentMethod()?.Name, packageOrContainerId, payloadId, path);
            BootstrapperApplication?.Engine.SetLocalSource(packageOrContainerId, payloadId, path);
        }

        /// <summary>
        /// Raises a DetectPackageComplete with a fixed package id, an error status and the Absent
        /// state through OnDetectPackageComplete. WixEvent and DetectPackageComplete subscribers
        /// therefore handle it as if the engine had reported it.
        /// </summary>
        public void TriggerFatalError()
        {
            const int fatalErrorCode = 0x0000065E;
            OnDetectPackageComplete(this, new DetectPackageCompleteEventArgs("PackageX", fatalErrorCode, PackageState.Absent));
        }

        public void TriggerCacheHashCodeError()
        {
            // 0x80091007 exceeds int.MaxValue, so the unchecked cast keeps the bit pattern and
            // yields the negative int that the status argument takes.
            const uint hashErrorCode = 0x80091007;
            OnCacheVerifyComplete(this,
                new CacheVerifyCompleteEventArgs("PackageX", "PayloadX", unchecked((int)hashErrorCode), 0));
        }

        public void TriggerFileNotAvailable()
        {
            // Goes through the same unchecked reinterpretation as the hash code before it reaches
            // OnCacheAcquireComplete.
            const uint fileNotFoundCode = 0x80072EE7;
            OnCacheAcquireComplete(this, new CacheAcquireCompleteEventArgs("PackageX", "PayloadX", unchecked((int)fileNotFoundCode), 0));
        }

        /// <summary>
        /// Raises two events in order. First comes a PlanPackageComplete carrying the first code
        /// with Present states and Install actions, then an Error of type WindowsInstaller with a
        /// different code, so a subscriber to both sees them in that sequence.
        /// </summary>
        public void TriggerProductAlreadyInstalled()
        {
            var colliosionErrorCode = 1638;
            OnPlanPackageComplete(this,
                new PlanPackageCompleteEventArgs("packageX", colliosionErrorCode, PackageState.Present, RequestState.Present, ActionState.Install, ActionState.Install)
                );


            int errorCode = 1604;
            OnError(this, new ErrorEventArgs(ErrorType.WindowsInstaller, "PackageX", errorCode, "ALREADY INSTALLED",
                0, new [] { string.Empty }, 0));
        }

        /// <summary>
        /// Both the package id and the message embed errorCode, and the code is also the first
        /// entry of the data array. For errorCode 42 the package id is PackageX42 and the message
        /// is "Fake generic error 42".
        /// </summary>
        public void TriggerGenericError(int errorCode)
        {
            OnError(this, new ErrorEventArgs(ErrorType.WindowsInstaller, $@"PackageX{errorCode}", errorCode, $"Fake generic error {errorCode}",
                5, new [] { $"{errorCode}", "X:", "7,848", "7,076", }, 2));
        }

        /// <summary>
        /// Raises ExecutePackageComplete with the given code as status and no restart; for
        /// errorCode 7 the package id is bIgPackage7.
        /// </summary>
        public void TriggerExecutePackageCompleteError(int errorCode)
        {
            OnExecutePackageComplete(this,
                new ExecutePackageCompleteEventArgs($@"bIgPackage{errorCode}", errorCode, ApplyRestart.None, 5));
        }

        /// <summary>
        /// The low three bits of index pick the error code, and the bit with value 8 picks the
        /// event. For index 10 (binary 1010), index &amp; 7 is 2, so the code is 0x00000641, and
        /// index &amp; 8 is 8, so an ExecutePackageComplete for bIgPackage10 is raised. For index 3
        /// the code is 0x00000645 and an Error for PackageX3 is raised.
        /// </summary>
        public void TriggerInsufficientDiskSpace(int index)
        {
            var errorCode = 0;
            // Only the values 1 to 4 map to a code. The values 0, 5, 6 and 7 fall through the
            // switch, leave errorCode at 0, and that 0 is still raised like any other code.
            switch (index & 7)
            {
                case 1:
                    errorCode = 0x0000051B;
                    break;
                case 2:
                    errorCode = 0x00000641;
                    break;
                case 3:
                    errorCode = 0x00000645;
                    break;
                case 4:
                    errorCode = 0x000006AF;
                    break;
            }

            if ((index & 8) == 8)
            {
                OnExecutePackageComplete(this,
                    new ExecutePackageCompleteEventArgs($@"bIgPackage{index}", errorCode, ApplyRestart.None, 5));
            }
            else
            {
                OnError(this, new ErrorEventArgs(ErrorType.WindowsInstaller, $@"PackageX{index}", errorCode, "Fake out of disk space",
                    5, new[] { $"{errorCode}", "X:", "7,848", "7,076", }, 0));
            }
        }

        #region Install event handlers

        /// <summary>
        /// Every forwarder shares this path: WixEvent runs first, then the specific handler, both
        /// synchronously on the caller's thread. If any handler throws, the exception is logged and
        /// rethrown with its stack kept, and the handlers after it do not run; this includes the
        /// specific handler when a WixEvent listener throws. Passing null as eventHandler limits
        /// delivery to WixEvent.
        /// </summary>
        private void InvokeWithUnhandledExceptionLogging<T>(EventHandler<T> eventHandler, object sender, T eventArgs)
            where T : EventArgs
        {
            try
            {
                WixEvent?.Invoke(sender, eventArgs);
                eventHandler?.Invoke(sender, eventArgs);
            }
            catch (Exception e)
            {
                WixLogger.Exception($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", e);
                throw;
            }
        }

        /// <summary>
        /// Attaches one forwarder per listed engine event. UnsubscribeToInstallEvents must mirror
        /// this list, except for Shutdown, which OnShutdown detaches itself. Subscribing twice on
        /// one application would make each of these events forward twice.
        /// </summary>
        private void SubscribeToInstallEvents(WixBootstrapperApplication bootstrapperApplication)
        {
            bootstrapperApplication.Progress += OnProgress;
            bootstrapperApplication.DetectBegin += OnDetectBegin;
            bootstrapperApplication.DetectComplete += OnDetectComplete;
            bootstrapperApplication.DetectPackageComplete += OnDetectPackageComplete;
            bootstrapperApplication.DetectMsiFeature += OnDetectMsiFeature;
            bootstrapperApplication.DetectRelatedBundle += OnExistingBundleDetected;
            bootstrapperApplication.ResolveSource += OnResolveSource;
            bootstrapperApplication.Error += OnError;
            bootstrapperApplication.PlanMsiFeature += OnPlanMsiFeature;
            bootstrapperApplication.PlanPackageBegin += OnPlanPackageBegin;
            bootstrapperApplication.PlanComplete += OnPlanComplete;
            bootstrapperApplication.CacheAcquireProgress += OnCacheAcquireProgress;
            bootstrapperApplication.CacheAcquireComplete += OnCacheAcquireComplete;
            bootstrapperApplication.CachePackageComplete += OnCachePackageComplete;
            bootstrapperApplication.CacheVerifyBegin += OnCacheVerifyBegin;
            bootstrapperApplication.CacheVerifyComplete += OnCacheVerifyComplete;
            bootstrapperApplication.CacheComplete += OnCacheComplete;
            bootstrapperApplication.ApplyBegin += OnApplyBegin;
            bootstrapperApplication.ApplyComplete += OnApplyComplete;
            bootstrapperApplication.ExecuteMsiMessage += OnExecuteMsiMessage;
            bootstrapperApplication.PlanPackageComplete += OnPlanPackageComplete;
            bootstrapperApplication.ExecuteProgress += OnExecuteProgress;
            bootstrapperApplication.ExecutePackageBegin += OnExecutePackageBegin;
            bootstrapperApplication.ExecutePackageComplete += OnExecutePackageComplete;
            bootstrapperApplication.ExecuteComplete += OnExecuteComplete;

            // These events have no public counterpart in this class; their forwarders pass null,
            // so only WixEvent listeners see them.
            bootstrapperApplication.Startup += OnStartup;
            bootstrapperApplication.DetectPackageBegin += OnDetectPackageBegin;
            bootstrapperApplication.PlanBegin += OnPlanBegin;
            bootstrapperApplication.ApplyPhaseCount += OnApplyPhaseCount;
            bootstrapperApplication.CacheBegin += OnCacheBegin;
            bootstrapperApplication.Elevate += OnElevate;
            bootstrapperApplication.RegisterBegin += OnRegisterBegin;
            bootstrapperApplication.RegisterComplete += OnRegisterComplete;
            bootstrapperApplication.ExecuteBegin += OnExecuteBegin;
            bootstrapperApplication.UnregisterBegin += OnUnregisterBegin;
            bootstrapperApplication.UnregisterComplete += OnUnregisterComplete;
            bootstrapperApplication.DetectCompatiblePackage += OnDetectCompatiblePackage;
            bootstrapperApplication.DetectForwardCompatibleBundle += OnDetectForwardCompatibleBundle;
            bootstrapperApplication.DetectPriorBundle += OnDetectPriorBundle;
            bootstrapperApplication.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            bootstrapperApplication.DetectTargetMsiPackage += OnDetectTargetMsiPackage;
            bootstrapperApplication.DetectUpdate += OnDetectUpdate;
            bootstrapperApplication.DetectUpdateBegin += OnDetectUpdateBegin;
            bootstrapperApplication.DetectUpdateComplete += OnDetectUpdateComplete;
            bootstrapperApplication.ExecuteFilesInUse += OnExecuteFilesInUse;
            bootstrapperApplication.ExecutePatchTarget += OnExecutePatchTarget;
            bootstrapperApplication.LaunchApprovedExeBegin += OnLaunchApprovedExeBegin;
            bootstrapperApplication.LaunchApprovedExeComplete += OnLaunchApprovedExeComplete;
            bootstrapperApplication.PlanCompatiblePackage += OnPlanCompatiblePackage;
            bootstrapperApplication.PlanRelatedBundle += OnPlanRelatedBundle;
            bootstrapperApplication.PlanTargetMsiPackage += OnPlanTargetMsiPackage;
            bootstrapperApplication.RestartRequired += OnRestartRequired;
            bootstrapperApplication.SystemShutdown += OnSystemShutdown;
            bootstrapperApplication.Shutdown += OnShutdown;
        }

        /// <summary>
        /// Mirrors SubscribeToInstallEvents without Shutdown, which stays attached until OnShutdown
        /// removes it. The order of removal has no effect on delegate removal.
        /// </summary>
        private void UnsubscribeToInstallEvents(WixBootstrapperApplication bootstrapperApplication)
        {
            bootstrapperApplication.Progress -= OnProgress;
            bootstrapperApplication.DetectBegin -= OnDetectBegin;
            bootstrapperApplication.DetectComplete -= OnDetectComplete;
            bootstrapperApplication.DetectPackageComplete -= OnDetectPackageComplete;
            bootstrapperApplication.DetectMsiFeature -= OnDetectMsiFeature;
            bootstrapperApplication.DetectRelatedBundle -= OnExistingBundleDetected;
            bootstrapperApplication.ResolveSource -= OnResolveSource;
            bootstrapperApplication.Error -= OnError;
            bootstrapperApplication.PlanMsiFeature -= OnPlanMsiFeature;
            bootstrapperApplication.PlanPackageBegin -= OnPlanPackageBegin;
            bootstrapperApplication.PlanComplete -= OnPlanComplete;
            bootstrapperApplication.CacheAcquireProgress -= OnCacheAcquireProgress;
            bootstrapperApplication.CacheAcquireComplete -= OnCacheAcquireComplete;
            bootstrapperApplication.CachePackageComplete -= OnCachePackageComplete;
            bootstrapperApplication.CacheVerifyBegin -= OnCacheVerifyBegin;
            bootstrapperApplication.CacheVerifyComplete -= OnCacheVerifyComplete;
            bootstrapperApplication.CacheComplete -= OnCacheComplete;
            bootstrapperApplication.ExecuteMsiMessage -= OnExecuteMsiMessage;
            bootstrapperApplication.ApplyBegin -= OnApplyBegin;
            bootstrapperApplication.ApplyComplete -= OnApplyComplete;
            bootstrapperApplication.PlanPackageComplete -= OnPlanPackageComplete;
            bootstrapperApplication.ExecuteProgress -= OnExecuteProgress;
            bootstrapperApplication.ExecutePackageBegin -= OnExecutePackageBegin;
            bootstrapperApplication.ExecutePackageComplete -= OnExecutePackageComplete;
            bootstrapperApplication.ExecuteComplete -= OnExecuteComplete;
            bootstrapperApplication.Startup -= OnStartup;
            bootstrapperApplication.DetectPackageBegin -= OnDetectPackageBegin;
            bootstrapperApplication.PlanBegin -= OnPlanBegin;
            bootstrapperApplication.ApplyPhaseCount -= OnApplyPhaseCount;
            bootstrapperApplication.CacheBegin -= OnCacheBegin;
            bootstrapperApplication.Elevate -= OnElevate;
            bootstrapperApplication.RegisterBegin -= OnRegisterBegin;
            bootstrapperApplication.RegisterComplete -= OnRegisterComplete;
            bootstrapperApplication.ExecuteBegin -= OnExecuteBegin;
            bootstrapperApplication.UnregisterBegin -= OnUnregisterBegin;
            bootstrapperApplication.UnregisterComplete -= OnUnregisterComplete;
            bootstrapperApplication.DetectCompatiblePackage -= OnDetectCompatiblePackage;
            bootstrapperApplication.DetectForwardCompatibleBundle -= OnDetectForwardCompatibleBundle;
            bootstrapperApplication.DetectPriorBundle -= OnDetectPriorBundle;
            bootstrapperApplication.DetectRelatedMsiPackage -= OnDetectRelatedMsiPackage;
            bootstrapperApplication.DetectTargetMsiPackage -= OnDetectTargetMsiPackage;
            bootstrapperApplication.DetectUpdate -= OnDetectUpdate;
            bootstrapperApplication.DetectUpdateBegin -= OnDetectUpdateBegin;
            bootstrapperApplication.DetectUpdateComplete -= OnDetectUpdateComplete;
            bootstrapperApplication.ExecuteFilesInUse -= OnExecuteFilesInUse;
            bootstrapperApplication.ExecutePatchTarget -= OnExecutePatchTarget;
            bootstrapperApplication.LaunchApprovedExeBegin -= OnLaunchApprovedExeBegin;
            bootstrapperApplication.LaunchApprovedExeComplete -= OnLaunchApprovedExeComplete;
            bootstrapperApplication.PlanCompatiblePackage -= OnPlanCompatiblePackage;
            bootstrapperApplication.PlanRelatedBundle -= OnPlanRelatedBundle;
            bootstrapperApplication.PlanTargetMsiPackage -= OnPlanTargetMsiPackage;
            bootstrapperApplication.RestartRequired -= OnRestartRequired;
            bootstrapperApplication.SystemShutdown -= OnSystemShutdown;
        }

        /// <summary>
        /// Called only from OnShutdown, so Shutdown is the one forwarder that outlives Quit.
        /// </summary>
        private void UnsubscribeToShutDownEvent(WixBootstrapperApplication bootstrapperApplication)
        {
            bootstrapperApplication.Shutdown -= OnShutdown;
        }

        /// <summary>
        /// Adds verbose engine log entries for cache events, written straight to ba.Engine.Log
        /// rather than through WixLogger. The delegates capture ba and nothing in this class
        /// detaches them. CacheAcquireBegin and CachePackageBegin are handled only here; the other
        /// cache events also have forwarders.
        /// </summary>
        private void RegisterEvents(WixBootstrapperApplication ba)
        {
            // Each delegate writes a header line and then one indented line per argument field, so
            // a single event produces several separate log entries.
            ba.CacheAcquireBegin += delegate (object s, CacheAcquireBeginEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheAcquireBegin");
                ba.Engine.Log(LogLevel.Verbose, $"    Operation: {e.Operation}");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageOrContainerId: {e.PackageOrContainerId}");
                ba.Engine.Log(LogLevel.Verbose, $"    PayloadId: {e.PayloadId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Source: {e.Source}");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
            ba.CacheAcquireComplete += delegate (object s, CacheAcquireCompleteEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheAcquireComplete");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageOrContainerId: {e.PackageOrContainerId}");
                ba.Engine.Log(LogLevel.Verbose, $"    PayloadId: {e.PayloadId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Status: {e.Status}");
            };
            ba.CacheAcquireProgress += delegate(object s, CacheAcquireProgressEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheAcquireProgress");
                ba.Engine.Log(LogLevel.Verbose, $"    OverallPercentage: {e.OverallPercentage}");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageOrContainerId: {e.PackageOrContainerId}");
                ba.Engine.Log(LogLevel.Verbose, $"    PayloadId: {e.PayloadId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Progress: {e.Progress}");
                ba.Engine.Log(LogLevel.Verbose, $"    Total: {e.Total}");
            };
            ba.CacheBegin += delegate (object s, CacheBeginEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheBegin");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
            ba.CacheComplete += delegate (object s, CacheCompleteEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheComplete");
                ba.Engine.Log(LogLevel.Verbose, $"    Status: {e.Status}");
            };
            ba.CachePackageBegin += delegate (object s, CachePackageBeginEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CachePackageBegin");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageId: {e.PackageId}");
                ba.Engine.Log(LogLevel.Verbose, $"    CachePayloads: {e.CachePayloads}");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageCacheSize: {e.PackageCacheSize}");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
            ba.CachePackageComplete += delegate (object s, CachePackageCompleteEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CachePackageComplete");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageId: {e.PackageId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Status: {e.Status}");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
            ba.CacheVerifyBegin += delegate (object s, CacheVerifyBeginEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheVerifyBegin");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageId: {e.PackageId}");
                ba.Engine.Log(LogLevel.Verbose, $"    PayloadId: {e.PayloadId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
            ba.CacheVerifyComplete += delegate (object s, CacheVerifyCompleteEventArgs e)
            {   
                ba.Engine.Log(LogLevel.Verbose, "CacheVerifyComplete");
                ba.Engine.Log(LogLevel.Verbose, $"    PackageId: {e.PackageId}");
                ba.Engine.Log(LogLevel.Verbose, $"    PayloadId: {e.PayloadId}");
                ba.Engine.Log(LogLevel.Verbose, $"    Status: {e.Status}");
                ba.Engine.Log(LogLevel.Verbose, $"    Result: {e.Result}");
            };
        }

        #endregion

        #region Wix event handlers

        /// <summary>
        /// Each of these forwarders passes the engine's sender and args unchanged to the shared
        /// invoker together with its matching event. OnExistingBundleDetected is the forwarder for
        /// DetectRelatedBundle.
        /// </summary>
        private void OnDetectBegin(object sender, DetectBeginEventArgs e) { InvokeWithUnhandledExceptionLogging(DetectBegin, sender, e); }
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(DetectComplete, sender, e);
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(DetectPackageComplete, sender, e);
        private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e) => InvokeWithUnhandledExceptionLogging(DetectMsiFeature, sender, e);
        private void OnExistingBundleDetected(object sender, DetectRelatedBundleEventArgs e) => InvokeWithUnhandledExceptionLogging(DetectRelatedBundle, sender, e);
        private void OnResolveSource(object sender, ResolveSourceEventArgs e) => InvokeWithUnhandledExceptionLogging(ResolveSource, sender, e);
        private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e) => InvokeWithUnhandledExceptionLogging(PlanMsiFeature, sender, e);
        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e) => InvokeWithUnhandledExceptionLogging(PlanPackageBegin, sender, e);
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(PlanComplete, sender, e);
        private void OnProgress(object sender, ProgressEventArgs e) => InvokeWithUnhandledExceptionLogging(Progress, sender, e);
        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e) => InvokeWithUnhandledExceptionLogging(CacheAcquireProgress, sender, e);
        private void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(CacheAcquireComplete, sender, e);
        private void OnCachePackageComplete(object sender, CachePackageCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(CachePackageComplete, sender, e);
        private void OnCacheVerifyBegin(object sender, CacheVerifyBeginEventArgs e) => InvokeWithUnhandledExceptionLogging(CacheVerifyBegin, sender, e);
        private void OnCacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(CacheVerifyComplete, sender, e);
        private void OnCacheComplete(object sender, CacheCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(CacheComplete, sender, e);
        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e) => InvokeWithUnhandledExceptionLogging(ExecuteProgress, sender, e);

        /// <summary>
        /// Written only by the ApplyBegin and ApplyComplete forwarders and read by IsRunning.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Sets the flag before subscribers run, so IsRunning() is already true inside ApplyBegin
        /// handlers.
        /// </summary>
        private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            _isRunning = true;
            InvokeWithUnhandledExceptionLogging(ApplyBegin, sender, e);
        }

        /// <summary>
        /// Clears the flag only after subscribers return. If one of them throws, the exception is
        /// rethrown before the clear and the flag stays true.
        /// </summary>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            InvokeWithUnhandledExceptionLogging(ApplyComplete, sender, e); 
            _isRunning = false;
        }

        private void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e) => InvokeWithUnhandledExceptionLogging(ExecuteMsiMessage, sender, e);
        private void OnError(object sender, ErrorEventArgs e) => InvokeWithUnhandledExceptionLogging(Error, sender, e);
        private void OnPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(PlanPackageComplete, sender, e);
        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e) => InvokeWithUnhandledExceptionLogging(ExecutePackageBegin, sender, e);
        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(ExecutePackageComplete, sender, e);
        private void OnExecuteComplete(object sender, ExecuteCompleteEventArgs e) => InvokeWithUnhandledExceptionLogging(ExecuteComplete, sender, e);
        /// <summary>
        /// These forwarders have no public event, so null is passed and only WixEvent listeners
        /// receive them. The explicit type argument is needed because T cannot be inferred from a
        /// null argument.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e) { InvokeWithUnhandledExceptionLogging<StartupEventArgs>(null, sender, e); }
        private void OnDetectPackageBegin(object sender, DetectPackageBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectPackageBeginEventArgs>(null, sender, e); }
        private void OnPlanBegin(object sender, PlanBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<PlanBeginEventArgs>(null, sender, e); }
        private void OnApplyPhaseCount(object sender, ApplyPhaseCountArgs e) { InvokeWithUnhandledExceptionLogging<ApplyPhaseCountArgs>(null, sender, e); }
        private void OnCacheBegin(object sender, CacheBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<CacheBeginEventArgs>(null, sender, e); }
        private void OnElevate(object sender, ElevateEventArgs e) { InvokeWithUnhandledExceptionLogging<ElevateEventArgs>(null, sender, e); }
        private void OnRegisterBegin(object sender, RegisterBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<RegisterBeginEventArgs>(null, sender, e); }
        private void OnRegisterComplete(object sender, RegisterCompleteEventArgs e) { InvokeWithUnhandledExceptionLogging<RegisterCompleteEventArgs>(null, sender, e); }
        private void OnExecuteBegin(object sender, ExecuteBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<ExecuteBeginEventArgs>(null, sender, e); }
        private void OnUnregisterBegin(object sender, UnregisterBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<UnregisterBeginEventArgs>(null, sender, e); }
        private void OnUnregisterComplete(object sender, UnregisterCompleteEventArgs e) { InvokeWithUnhandledExceptionLogging<UnregisterCompleteEventArgs>(null, sender, e); }
        private void OnDetectCompatiblePackage(object sender, DetectCompatiblePackageEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectCompatiblePackageEventArgs>(null, sender, e); }
        private void OnDetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectForwardCompatibleBundleEventArgs>(null, sender, e); }
        private void OnDetectPriorBundle(object sender, DetectPriorBundleEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectPriorBundleEventArgs>(null, sender, e); }
        private void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectRelatedMsiPackageEventArgs>(null, sender, e); }
        private void OnDetectTargetMsiPackage(object sender, DetectTargetMsiPackageEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectTargetMsiPackageEventArgs>(null, sender, e); }
        private void OnDetectUpdate(object sender, DetectUpdateEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectUpdateEventArgs>(null, sender, e); }
        private void OnDetectUpdateBegin(object sender, DetectUpdateBeginEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectUpdateBeginEventArgs>(null, sender, e); }
        private void OnDetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs e) { InvokeWithUnhandledExceptionLogging<DetectUpdateCompleteEventArgs>(null, sender, e); }
        private void OnExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e) { InvokeWithUnhandledExceptionLogging<ExecuteFilesInUseEventArgs>(null, sender, e); }
        private void OnExecutePatchTarget(object sender, ExecutePatchTargetEventArgs e) { InvokeWithUnhandledExceptionLogging<ExecutePatchTargetEventArgs>(null, sender, e); }
        private void OnLaunchApprovedExeBegin(object sender, LaunchApprovedExeBeginArgs e) { InvokeWithUnhandledExceptionLogging<LaunchApprovedExeBeginArgs>(null, sender, e); }
        private void OnLaunchApprovedExeComplete(object sender, LaunchApprovedExeCompleteArgs e) { InvokeWithUnhandledExceptionLogging<LaunchApprovedExeCompleteArgs>(null, sender, e); }
        private void OnPlanCompatiblePackage(object sender, PlanCompatiblePackageEventArgs e) { InvokeWithUnhandledExceptionLogging<PlanCompatiblePackageEventArgs>(null, sender, e); }
        private void OnPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e) { InvokeWithUnhandledExceptionLogging<PlanRelatedBundleEventArgs>(null, sender, e); }
        private void OnPlanTargetMsiPackage(object sender, PlanTargetMsiPackageEventArgs e) { InvokeWithUnhandledExceptionLogging<PlanTargetMsiPackageEventArgs>(null, sender, e); }
        private void OnRestartRequired(object sender, RestartRequiredEventArgs e) { InvokeWithUnhandledExceptionLogging<RestartRequiredEventArgs>(null, sender, e); }
        private void OnSystemShutdown(object sender, SystemShutdownEventArgs e) { InvokeWithUnhandledExceptionLogging<SystemShutdownEventArgs>(null, sender, e); }

        /// <summary>
        /// Detaches itself first, so each subscription delivers the engine's Shutdown to this
        /// wrapper at most once. It then forwards the event to WixEvent and Shutdown.
        /// </summary>
        private void OnShutdown(object sender, ShutdownEventArgs e)
        {
            UnsubscribeToShutDownEvent(BootstrapperApplication);
            InvokeWithUnhandledExceptionLogging(Shutdown, sender, e);
        }

        #endregion
        /// <summary>
        /// Frame 0 is this method, frame 1 its caller, and so on. When a frame's method has no
        /// declaring type, "?" is reported as the class name.
        /// </summary>
        private void GetCallerInformation(int skipFrames, out string className, out string methodName)
        {
            var frame = new System.Diagnostics.StackFrame(skipFrames);
            System.Reflection.MethodBase method = frame.GetMethod();
            Type type = method.DeclaringType;
            className = type != null ? type.Name : "?";
            methodName = method.Name;
        }

        private string GetClassMethodInfo(string methodName)
        {
            // Passes this instance's runtime type, so a subclass would report its own type name.
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #region Logging
        /// <summary>
        /// Used by UiLevel and BundleAction to record parse failures without rethrowing them.
        /// </summary>
        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        /// <summary>
        /// Builds the message by concatenation and appends Environment.StackTrace, so every
        /// SetLocalSource log entry carries the full call stack.
        /// </summary>
        private void LogMessageSetLocalSource(string methodName, string packageOrContainerId, string payloadId,
            string path)
        {
            WixLogger.Info(
                $"{GetClassMethodInfo(methodName)}",
                "Setting packageOrContainerId = '" + packageOrContainerId
                                                   + "', payloadId = '" + payloadId
                                                   + "', path = '" + path + "' from " + Environment.StackTrace
            );
        }

        private void LogMessageQuit(string methodName, int exitCode)
        {
            // Reads CommandAction, so the log shows Unknown as the action when no application is
            // bound.
            WixLogger.Info($"{GetClassMethodInfo(methodName)}",
                $"Quit, action = {CommandAction}, exit code = {exitCode}, stacktrace = {Environment.StackTrace}");
        }

        /// <summary>
        /// Counts the handlers after the change. With two handlers added the count is 2, and once
        /// both are removed the event is null and the count is 0. The frame numbers assume the call
        /// chain Subscribe or Unsubscribe method, then this method, then GetCallerInformation.
        /// Frame 2 names the Subscribe or Unsubscribe method and frame 3 names its caller, so
        /// adding or removing a call layer in that chain shifts which methods are logged.
        /// </summary>
        private void LogSubscriberInformation<T>(EventHandler<T> subscribers, EventHandler<T> subscribingEventHandler)
        {
            var count = 0;
            if (subscribers != null)
            {
                count = subscribers.GetInvocationList().Length;
            }

            var builder = new StringBuilder();
            GetCallerInformation(3, out var subscribingClassName, out var subscribingMethodName);
            GetCallerInformation(2, out var subscribersClassName, out var subscribersMethodName);
            builder.Append(
                $"{subscribingClassName}::{subscribingMethodName} called {subscribersClassName}::{subscribersMethodName}. new count = {count}.");
            // Static handlers have a null Target, so for them only the caller line and the count
            // are logged, without the handler's type and method.
            if (subscribingEventHandler?.Target != null)
                builder.Append("EventHandler = " + subscribingEventHandler.Target.GetType().Name + "::" +
                               subscribingEventHandler.Method.Name);
            WixLogger.Info($"{builder}");
        }

        #endregion
    }
}
