/*
 * Turns raw bootstrapper engine events into user-facing error messages and writes a decision back
 * into each event. Every event from the engine wrapper, or from an error-manager source added
 * later, goes through HandleOriginalEvent under a lock. There it becomes a LowLevelError, is run
 * through an ordered chain of HighLevelDetector objects, and is wrapped in an ErrorMessage.
 * Visible errors are raised through ErrorMessageCreated. The Result chosen for the message is then
 * copied back into the original event args. Errors that cancel are kept in a shared history that
 * later detections and messages can see. Once a detected error cancels the action, every later
 * event is dropped until Reset is called.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Adapter
{
    /// <summary>
    /// Owns the detector chain, the error history and the cancel flag, and is the only place where
    /// engine events are turned into ErrorMessageCreated notifications.
    /// </summary>
    public class ErrorMessageAdapter
    {
        /// <summary>
        /// Holds only messages whose high-level error had Cancel set. Every detector receives it,
        /// and it is attached as inner errors to every message that is presented.
        /// </summary>
        private List<ErrorMessage> _previousErrorMessages;
        /// <summary>
        /// Holds the detectors in priority order. DetectHighLevelError stops at the first one that
        /// reports a match.
        /// </summary>
        private List<HighLevelDetector> _highLevelDetectors;

        /// <summary>
        /// The constructor fills the detector list before it subscribes to WixEvent, so no event
        /// can reach DetectHighLevelError while the chain is still empty.
        /// </summary>
        public ErrorMessageAdapter(IInstallEngineWrapper installEngineWrapper)
        {
            // This reaches the virtual CreateHighLevelDetectorList through the lazy
            // HighLevelDetectors property. A subclass override therefore runs during base
            // construction, before the subclass's own constructor body.
            RegisterTargetErrorTypes();
            InstallEngineWrapper = installEngineWrapper;
            // The same handler method serves this subscription and any added through
            // SubscribeToDravovanEvents, so all sources share one lock, one history and one cancel
            // flag.
            InstallEngineWrapper.WixEvent += OnInstallEngineWrapperEvent;
        }

        /// <summary>
        /// Supplies the event source and CommandAction, the launch action stamped on every
        /// ErrorMessage created here.
        /// </summary>
        private IInstallEngineWrapper InstallEngineWrapper { get; }

        /// <summary>
        /// Creates the list on first access through the virtual factory and returns that same
        /// instance afterwards.
        /// </summary>
        private List<HighLevelDetector> HighLevelDetectors => _highLevelDetectors ?? (_highLevelDetectors = CreateHighLevelDetectorList());

        /// <summary>
        /// Created lazily on first use. Reset clears this instance rather than replacing it.
        /// </summary>
        private List<ErrorMessage> PreviousErrorMessages => _previousErrorMessages ?? (_previousErrorMessages = CreatePreviousErrorMessagesList());

        /// <summary>
        /// Once true, HandleOriginalEvent returns right away for every event, so no detection,
        /// presentation or write-back takes place. ReactOnHighLevelError sets it, and Reset or an
        /// outside caller clears it.
        /// </summary>
        public bool ActionCanceled { get; set; }

        /// <summary>
        /// Receives the raw events of the <see cref="InstallEngineWrapper"/> and passes them on to the error handling,
        /// which may raise the <see cref="ErrorMessageCreated"/> event.
        /// </summary>
        /// <param name="sender">The source of the event / the invoker.</param>
        /// <param name="originalEventArgs">The raw event arguments that has been created by the <see cref="InstallEngineWrapper"/>.</param>
        private void OnInstallEngineWrapperEvent(object sender, EventArgs originalEventArgs)
        {
            // Events from both subscriptions come through this method.
            HandleOriginalEvent(sender, originalEventArgs);
        }

        /// <summary>
        /// Whatever this returns is cleared by RegisterTargetErrorTypes during construction and
        /// then refilled with the fixed detector set. An override can only supply the list
        /// instance, not its starting contents.
        /// </summary>
        protected virtual List<HighLevelDetector> CreateHighLevelDetectorList()
        {
            return new List<HighLevelDetector>();
        }

        /// <summary>
        /// Subclasses can supply their own history list instance here. Reset clears it in place.
        /// </summary>
        protected virtual List<ErrorMessage> CreatePreviousErrorMessagesList()
        {
            return new List<ErrorMessage>();
        }

        /// <summary>
        /// The argument order differs from the ErrorMessage constructor, which takes the high-level
        /// error second and the launch action last.
        /// </summary>
        private ErrorMessage CreateErrorMessage(LowLevelError lowLevelError, LaunchAction commandAction, HighLevelError highLevelError)
        {
            return new ErrorMessage(lowLevelError, highLevelError, commandAction);
        }

        /// <summary>
        /// Subscribers run synchronously inside the lock held by HandleOriginalEvent.
        /// ReactOnHighLevelError reads the message's Result only after all of them have returned.
        /// </summary>
        public event EventHandler<ErrorMessageEventArgs> ErrorMessageCreated;

        /// <summary>
        /// Returns true only when one of the five recognised event families produced a non-null
        /// LowLevelError. An unrecognised event type, an unknown ErrorType or an exception in any
        /// builder yields false, and the caller then drops the event.
        /// </summary>
        private static bool CreateLowLevelError(EventArgs eventArgs, out LowLevelError errorCode)
        {
            bool createErrorMessage = false;
            // The out parameter must be assigned on every path. When no case matches, this
            // placeholder is returned together with false.
            errorCode = new LowLevelError(eventArgs);
            try
            {
                // Type patterns are tested top to bottom and the first match wins. An event
                // matching several cases is handled by the earliest one, so reordering the cases
                // changes which builder runs.
                switch (eventArgs)
                {
                    case DaltelixErrorEventArgs daltelixErrorEventArgs:
                        errorCode = CreateDravovanEventArgsError(daltelixErrorEventArgs);
                        createErrorMessage = errorCode != null;
                        break;
                    case StatusEventArgs statusEventArgs:
                        errorCode = CreateStatusEventArgsError(statusEventArgs);
                        createErrorMessage = errorCode != null;
                        break;
                    case ErrorEventArgs errorEventArgs:
                        errorCode = CreateErrorEventArgsError(errorEventArgs);
                        createErrorMessage = errorCode != null;
                        break;
                    case ResultStatusEventArgs resultStatusEventArgs:
                        errorCode = CreateResultStatusEventArgsError(resultStatusEventArgs);
                        createErrorMessage = errorCode != null;
                        break;
                    case ResultEventArgs resultEventArgs:
                        errorCode = CreateResultEventArgsError(resultEventArgs);
                        createErrorMessage = errorCode != null;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. createErrorMessage keeps its earlier
                // value of false, so the faulting event is treated as not being an error.
                WixLogger.Exception($"{MethodBase.GetCurrentMethod()?.DeclaringType}::{MethodBase.GetCurrentMethod()?.Name}", ex);
            }

            // The Status, ResultStatus and Result builders return non-null on every path, so for
            // those families this is true unless an exception occurred.
            return createErrorMessage;
        }

        /// <summary>
        /// Wraps the args directly with no sub-type handling and no logging. This path always
        /// produces a candidate error.
        /// </summary>
        private static LowLevelError CreateDravovanEventArgsError(DaltelixErrorEventArgs eventArgs)
        {
            return new LowLevelError(eventArgs);
        }

        /// <summary>
        /// Every branch, default included, builds a ResultEventMessage from the args. The specific
        /// cases differ only in what they log, so any ResultEventArgs subtype leads to a candidate
        /// error.
        /// </summary>
        private static LowLevelError CreateResultEventArgsError(ResultEventArgs resultEventArgs)
        {
            LowLevelError lowLevelErrorResultEvent;
            // Worked once here and reused by every branch, so each log line is tagged with the
            // declaring type and this method's name.
            string source = $"{MethodBase.GetCurrentMethod()?.DeclaringType}::{MethodBase.GetCurrentMethod()?.Name}";

            // Each case logs the fields that belong to that event type before the shared return.
            // Adding a new subtype only needs a case here if it should get its own log text.
            switch (resultEventArgs)
            {
                case ExecuteMsiMessageEventArgs executeMsiMessageEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(executeMsiMessageEventArgs);
                    DebugLogInfo(source, $"case ExecuteMsiMessageEventArgs Found {resultEventArgs.GetType()}" +
                                                    $" Message: {executeMsiMessageEventArgs.Message}" +
                                                    $" PackageId: {executeMsiMessageEventArgs.PackageId}" +
                                                    $" MessageType: {executeMsiMessageEventArgs.MessageType}" +
                                                    $" Result: {executeMsiMessageEventArgs.Result}");
                    break;
                case DetectUpdateEventArgs detectUpdateEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(detectUpdateEventArgs);
                    LogMessageDetectUpdateEventArgs(source, detectUpdateEventArgs, lowLevelErrorResultEvent);
                    break;
                case DetectUpdateBeginEventArgs detectUpdateBeginEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(detectUpdateBeginEventArgs);
                    DebugLogInfo(source, $"case DetectUpdateBeginEventArgs Found {detectUpdateBeginEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" Details: UpdateLocation: {detectUpdateBeginEventArgs.UpdateLocation}" +
                                                    $" Result: {resultEventArgs.Result}");
                    break;
                case CachePackageBeginEventArgs cachePackageBeginEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(cachePackageBeginEventArgs);
                    DebugLogInfo(source, $"case CachePackageBeginEventArgs Found {cachePackageBeginEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" PackageId: {cachePackageBeginEventArgs.PackageId}" +
                                                    $" CachePayloads: {cachePackageBeginEventArgs.CachePayloads}" +
                                                    $" PackageCacheSize: {cachePackageBeginEventArgs.PackageCacheSize}" +
                                                    $" Result: {cachePackageBeginEventArgs.Result}");
                    break;
                case ResolveSourceEventArgs resolveSourceEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(resolveSourceEventArgs);
                    DebugLogInfo(source, $"case ResolveSourceEventArgs Found {resolveSourceEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" PayloadId: {resolveSourceEventArgs.PayloadId}" +
                                                    $" PackageOrContainerId: {resolveSourceEventArgs.PackageOrContainerId}" +
                                                    $" LocalSource: {resolveSourceEventArgs.LocalSource}" +
                                                    $" DownloadSource: {resolveSourceEventArgs.DownloadSource}" +
                                                    $" Result: {resolveSourceEventArgs.Result}");
                    break;
                case CacheAcquireBeginEventArgs cacheAcquireBeginEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(cacheAcquireBeginEventArgs);
                    DebugLogInfo(source, $"case CacheAcquireBeginEventArgs Found {cacheAcquireBeginEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" PayloadId: {cacheAcquireBeginEventArgs.PayloadId}" +
                                                    $" PackageOrContainerId: {cacheAcquireBeginEventArgs.PackageOrContainerId}" +
                                                    $" Operation: {cacheAcquireBeginEventArgs.Operation}" +
                                                    $" Source: {cacheAcquireBeginEventArgs.Source}" +
                                                    $" Result: {cacheAcquireBeginEventArgs.Result}");
                    break;
                case CacheAcquireProgressEventArgs acquireProgressEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(acquireProgressEventArgs);
                    DebugLogInfo(source, $"case CacheAcquireProgressEventArgs Found {acquireProgressEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" PayloadId: {acquireProgressEventArgs.PayloadId}" +
                                                    $" PackageOrContainerId: {acquireProgressEventArgs.PackageOrContainerId}" +
                                                    $" Progress: {acquireProgressEventArgs.Progress}" +
                                                    $" OverallPercentage: {acquireProgressEventArgs.OverallPercentage}" +
                                                    $" Result: {acquireProgressEventArgs.Result}");
                    break;
                case DetectForwardCompatibleBundleEventArgs detectForwardCompatibleBundleEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(detectForwardCompatibleBundleEventArgs);
                    DebugLogInfo(source, $"case DetectForwardCompatibleBundleEventArgs Found {detectForwardCompatibleBundleEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" Version: {detectForwardCompatibleBundleEventArgs.Version}" +
                                                    $" PerMachine: {detectForwardCompatibleBundleEventArgs.PerMachine}" +
                                                    $" BundleId: {detectForwardCompatibleBundleEventArgs.BundleId}" +
                                                    $" BundleTag: {detectForwardCompatibleBundleEventArgs.BundleTag}" +
                                                    $" PerMachine: {detectForwardCompatibleBundleEventArgs.PerMachine}" +
                                                    $" RelationType: {detectForwardCompatibleBundleEventArgs.RelationType}" +
                                                    $" Result: {detectForwardCompatibleBundleEventArgs.Result}");
                    break;
                case DetectRelatedBundleEventArgs detectRelatedBundleEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(detectRelatedBundleEventArgs);
                    DebugLogInfo(source, $"case DetectRelatedBundleEventArgs Found {detectRelatedBundleEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" Version: {detectRelatedBundleEventArgs.Version}" +
                                                    $" PerMachine: {detectRelatedBundleEventArgs.PerMachine}" +
                                                    $" ProductCode: {detectRelatedBundleEventArgs.ProductCode}" +
                                                    $" BundleTag: {detectRelatedBundleEventArgs.BundleTag}" +
                                                    $" PerMachine: {detectRelatedBundleEventArgs.PerMachine}" +
                                                    $" RelationType: {detectRelatedBundleEventArgs.RelationType}" +
                                                    $" Result: {detectRelatedBundleEventArgs.Result}");
                    break;
                case DetectRelatedMsiPackageEventArgs detectRelatedMsiPackageEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(detectRelatedMsiPackageEventArgs);
                    DebugLogInfo(source, $"case DetectRelatedMsiPackageEventArgs Found {detectRelatedMsiPackageEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" Version: {detectRelatedMsiPackageEventArgs.Version}" +
                                                    $" PerMachine: {detectRelatedMsiPackageEventArgs.PerMachine}" +
                                                    $" ProductCode: {detectRelatedMsiPackageEventArgs.ProductCode}" +
                                                    $" PackageId: {detectRelatedMsiPackageEventArgs.PackageId}" +
                                                    $" PerMachine: {detectRelatedMsiPackageEventArgs.PerMachine}" +
                                                    $" RelationType: {detectRelatedMsiPackageEventArgs.Operation}" +
                                                    $" Result: {detectRelatedMsiPackageEventArgs.Result}");
                    break;
                case ExecuteFilesInUseEventArgs executeFilesInUseEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(executeFilesInUseEventArgs);
                    // The file list has variable length, so the log line is assembled piece by
                    // piece. For example, two files give "... File: 'a' File: 'b' Result: ...".
                    StringBuilder logMsg = new StringBuilder();
                    logMsg.Append($"case ExecuteFilesInUseEventArgs Found {executeFilesInUseEventArgs.GetType()}" +
                                  $" Result: {lowLevelErrorResultEvent}" +
                                  $" PackageId: {executeFilesInUseEventArgs.PackageId}");
                    // If enumerating Files throws, the exception propagates to
                    // CreateLowLevelError, which logs it, and the event is then ignored.
                    foreach (string file in executeFilesInUseEventArgs.Files.ToList())
                    {
                        logMsg.Append($" File: '{file}'");
                    }
                    logMsg.Append($" Result: {executeFilesInUseEventArgs.Result}");
                    DebugLogInfo(source, logMsg.ToString());
                    break;
                case SystemShutdownEventArgs systemShutdownEventArgs:
                    lowLevelErrorResultEvent = new ResultEventMessage(systemShutdownEventArgs);
                    DebugLogInfo(source, $"case SystemShutdownEventArgs Found {systemShutdownEventArgs.GetType()}" +
                                                    $" Result: {lowLevelErrorResultEvent}" +
                                                    $" Reasons: {systemShutdownEventArgs.Reasons}" +
                                                    $" Result: {systemShutdownEventArgs.Result}");
                    break;
                // Catches any other ResultEventArgs subtype, so no event of this family falls out
                // of the switch unhandled.
                default:
                    DebugLogInfo(source, $"case ResultEventArgs Found {resultEventArgs.GetType()}" +
                                                    $" Result: {resultEventArgs.Result}");
                    lowLevelErrorResultEvent = new ResultEventMessage(resultEventArgs);
                    break;
            }

            return lowLevelErrorResultEvent;
        }

        /// <summary>
        /// Each branch wraps the event's Status in an MsiResultLowLevelError, so the status code is
        /// what later decides whether this counts as an error.
        /// </summary>
        private static ResultLowLevelError CreateStatusEventArgsError(StatusEventArgs eventArgs)
        {
            // Passed to the logging helpers so that their log source names this method rather than
            // the helper.
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            ResultLowLevelError resultLowLevelError;
            switch (eventArgs)
            {
                case LaunchApprovedExeCompleteArgs launchApprovedExeCompleteArgs:
                    resultLowLevelError = new MsiResultLowLevelError(launchApprovedExeCompleteArgs.Status, launchApprovedExeCompleteArgs);
                    LogMessageLaunchApprovedExeCompleteArgs(methodName, launchApprovedExeCompleteArgs, resultLowLevelError);
                    break;
                case DetectPackageCompleteEventArgs detectPackageCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(detectPackageCompleteEventArgs.Status, detectPackageCompleteEventArgs);
                    LogMessageDetectPackageCompleteEventArgs(methodName, detectPackageCompleteEventArgs, resultLowLevelError);
                    break;
                case PlanPackageCompleteEventArgs planPackageCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(planPackageCompleteEventArgs.Status, planPackageCompleteEventArgs);
                    LogMessagePlanPackageComplete(methodName, planPackageCompleteEventArgs, resultLowLevelError);
                    break;
                case DetectUpdateCompleteEventArgs detectUpdateCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(detectUpdateCompleteEventArgs.Status, detectUpdateCompleteEventArgs);
                    LogMessageDetectUpdateCompleteEventArgs(methodName, detectUpdateCompleteEventArgs, resultLowLevelError);
                    break;
                // Any StatusEventArgs subtype not listed above still yields a result error from
                // its Status, so this method never returns null.
                default:
                    resultLowLevelError = new MsiResultLowLevelError(eventArgs.Status, eventArgs);
                    DebugLogInfo($"{MethodBase.GetCurrentMethod()?.DeclaringType}::{MethodBase.GetCurrentMethod()?.Name}", $"default StatusEventArgs Found {eventArgs.GetType()} Result: {resultLowLevelError}");
                    break;
            }

            return resultLowLevelError;
        }

        /// <summary>
        /// Has the same shape as CreateStatusEventArgsError, but covers events that carry both a
        /// Status and a Result. Only the logging differs between the branches.
        /// </summary>
        private static ResultLowLevelError CreateResultStatusEventArgsError(ResultStatusEventArgs eventArgs)
        {
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            ResultLowLevelError resultLowLevelError;
            // CreateLowLevelError has already routed these args here because they did not match an
            // earlier case such as StatusEventArgs.
            switch (eventArgs)
            {
                case CacheAcquireCompleteEventArgs cacheAcquireCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(cacheAcquireCompleteEventArgs.Status, cacheAcquireCompleteEventArgs);
                    LogMessageCacheAcquireCompleteEventArgs(methodName, cacheAcquireCompleteEventArgs, resultLowLevelError);
                    break;
                case CacheVerifyCompleteEventArgs verifyCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(verifyCompleteEventArgs.Status, verifyCompleteEventArgs);
                    LogMessageCacheVerifyCompleteEventArgs(methodName, verifyCompleteEventArgs, resultLowLevelError);
                    break;
                case CachePackageCompleteEventArgs cachePackageCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(cachePackageCompleteEventArgs.Status, cachePackageCompleteEventArgs);
                    LogMessageCachePackageCompleteEventArgs(methodName, cachePackageCompleteEventArgs, resultLowLevelError);
                    break;
                case ExecutePackageCompleteEventArgs executePackageCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(executePackageCompleteEventArgs.Status, executePackageCompleteEventArgs);
                    LogMessageExecutePackageCompleteEventArgs(methodName, executePackageCompleteEventArgs, resultLowLevelError);
                    break;
                case ApplyCompleteEventArgs applyCompleteEventArgs:
                    resultLowLevelError = new MsiResultLowLevelError(applyCompleteEventArgs.Status, applyCompleteEventArgs);
                    LogMessageApplyCompleteEventArgs(methodName, applyCompleteEventArgs, resultLowLevelError);
                    break;
                // Like the status variant, the fallback still builds a non-null error from Status.
                default:
                    resultLowLevelError = new MsiResultLowLevelError(eventArgs.Status, eventArgs);
                    DebugLogInfo($"{MethodBase.GetCurrentMethod()?.DeclaringType}::{MethodBase.GetCurrentMethod()?.Name}", $"default ResultStatusEventArgs Found {eventArgs.GetType()} Result: {resultLowLevelError}");
                    break;
            }

            return resultLowLevelError;
        }

        /// <summary>
        /// Maps the engine's ErrorType to a dedicated LowLevelError subtype, which lets detectors
        /// tell the categories apart.
        /// </summary>
        private static ResultLowLevelError CreateErrorEventArgsError(ErrorEventArgs errorEventArgs)
        {
            ResultLowLevelError resultLowLevelErrorErrorEvent;

            // Only the six listed categories are turned into errors. Any other value returns null,
            // which makes CreateLowLevelError report false, so the event is left unanswered.
            switch (errorEventArgs.ErrorType)
            {
                case ErrorType.Apply:
                    resultLowLevelErrorErrorEvent = new ApplyResultLowLevelError(errorEventArgs);
                    break;
                case ErrorType.Elevate:
                    resultLowLevelErrorErrorEvent = new ElevateResultLowLevelError(errorEventArgs);
                    break;
                case ErrorType.ExePackage:
                    resultLowLevelErrorErrorEvent = new ExePackageResultLowLevelError(errorEventArgs);
                    break;
                case ErrorType.HttpProxyAuthentication:
                    resultLowLevelErrorErrorEvent = new HttpProxyAuthenticationResultLowLevelError(errorEventArgs);
                    break;
                case ErrorType.HttpServerAuthentication:
                    resultLowLevelErrorErrorEvent = new HttpServerAuthenticationResultLowLevelError(errorEventArgs);
                    break;
                case ErrorType.WindowsInstaller:
                    resultLowLevelErrorErrorEvent = new WindowsInstallerResultLowLevelError(errorEventArgs);
                    break;
                // Logged at info level so that unmapped error categories can still be seen even
                // though they are dropped.
                default:
                    WixLogger.Info($"{MethodBase.GetCurrentMethod()?.DeclaringType}::{MethodBase.GetCurrentMethod()?.Name}", $"default ErrorEventArgs Found {errorEventArgs.GetType()} Result: error type not found.");
                    resultLowLevelErrorErrorEvent = null;
                    break;
            }

            return resultLowLevelErrorErrorEvent;
        }

        /// <summary>
        /// The order of the Add calls is the detection priority. An earlier detector that matches
        /// hides every later one for the same low-level error.
        /// </summary>
        private void RegisterTargetErrorTypes()
        {
            // Clearing first means a call to this method always leaves exactly the detectors
            // listed below, whatever the factory returned.
            HighLevelDetectors.Clear();

            // Placed first so it is tested before every other detector.
            HighLevelDetectors.Add(new InstallerAlreadyRunningDetector());
            HighLevelDetectors.Add(new InstallationNotPermittedHighLevelDetector());
            HighLevelDetectors.Add(new ResolveSourceHighLevelDetector());
            HighLevelDetectors.Add(new FileNotAvailableHighLevelDetector());
            HighLevelDetectors.Add(new CacheHashCodeWrongHighLevelDetector());
            HighLevelDetectors.Add(new SourceFileNotFoundHighLevelDetector());
            HighLevelDetectors.Add(new HigherVersionAlreadyInstalledHighLevelDetector());
            HighLevelDetectors.Add(new AlreadyInstalledProductHighLevelDetector());
            HighLevelDetectors.Add(new InsufficientPrivilegesHighLevelDetector());
            HighLevelDetectors.Add(new InsufficientDiskSpaceHighLevelDetector());
            HighLevelDetectors.Add(new InvalidLanguageSelectionHighLevelDetector());
            HighLevelDetectors.Add(new CannotCreateFileHighLevelDetector());
            HighLevelDetectors.Add(new WindowsVersionNotSupportedHighLevelDetector());
            HighLevelDetectors.Add(new OneOrMoreInvalidArgumentsDetector());
            HighLevelDetectors.Add(new DriveNotAvailableHighLevelDetector());
            HighLevelDetectors.Add(new FileInUseHighLevelDetector());
            HighLevelDetectors.Add(new InstallLocationPathTooLongHighLevelDetector());
            HighLevelDetectors.Add(new FileSystemErrorHighLevelDetector());
            HighLevelDetectors.Add(new WindowsRegistryAccessHighLevelDetector());
            HighLevelDetectors.Add(new ElevationFailedHighLevelDetector());
            HighLevelDetectors.Add(new WindowsNotActivatedHighLevelDetector());
            HighLevelDetectors.Add(new LayoutTargetFolderNotEmptyHighLevelDetector());
            HighLevelDetectors.Add(new ApplySecuritySettingsErrorHighLevelDetector());
            HighLevelDetectors.Add(new InstallationProcessRunningForAnotherUserDetector());
            HighLevelDetectors.Add(new ProductCanNotBeUninstalledDetector());
            HighLevelDetectors.Add(new MissingPrerequisitesDetector());
            HighLevelDetectors.Add(new OutOfMemoryHighLevelDetector());
            HighLevelDetectors.Add(new NotSignedOrCorruptedFileHighLevelDetector());
            HighLevelDetectors.Add(new RebootRequiredHighLevelDetector());
            HighLevelDetectors.Add(new InstallerLogDetector());
            HighLevelDetectors.Add(new ProductIsRunningWhileUninstallInstallerHighLevelErrorDetector());
            HighLevelDetectors.Add(new ProductIsRunningWhileChangingProductHighLevelErrorDetector());
            HighLevelDetectors.Add(new PreviousInstallationDetectedHighLevelDetector());
            // Placed last, so it can only match when none of the more specific detectors above has
            // claimed the error.
            HighLevelDetectors.Add(new FatalErrorHighLevelDetector());
        }

        /// <summary>
        /// Call this before starting a new action. Without it, a cancel from the previous run keeps
        /// every new event ignored, and the old history stays visible to detectors and presented
        /// messages.
        /// </summary>
        public void Reset()
        {
            ActionCanceled = false;
            PreviousErrorMessages.Clear();
            LogMessageResetPreviousErrorMessages(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// Feeds a second event source into the same pipeline. Calling it twice with the same
        /// source adds the handler twice, so each event would be handled twice.
        /// </summary>
        public void SubscribeToDravovanEvents(IErrorManagerEvents errorManagerEvents)
        {
            errorManagerEvents.DravovanEvent += OnInstallEngineWrapperEvent;
        }

        /// <summary>
        /// This is the single entry point for all subscribed events. It filters, logs, and then
        /// hands real errors on for classification and write-back.
        /// </summary>
        private void HandleOriginalEvent(object sender, EventArgs originalEventArgs)
        {
            // The lock serialises events from all sources, so the detectors' LowLevelError
            // property, the history and ActionCanceled are never changed by two events at once.
            lock (this)
            {
                // Cancelled state and events that cannot be converted end here. No Result is
                // written, so the event args keep whatever value the engine gave them.
                if (ActionCanceled || !CreateLowLevelError(originalEventArgs, out LowLevelError lowLevelError) || lowLevelError == null)
                {
                    return;
                }

                LogErrorInformation(MethodBase.GetCurrentMethod()?.Name, lowLevelError);
                // Ignored errors are logged but not classified, presented or answered, which
                // leaves the event's Result unchanged.
                if (!lowLevelError.IsToIgnore())
                {
                    HandleLowLevelError(sender, originalEventArgs, lowLevelError);
                }
            }
        }

        /// <summary>
        /// Order matters here. The default is read before detection, the history is updated before
        /// presentation, and the Result is written back last.
        /// </summary>
        private void HandleLowLevelError(object sender, EventArgs originalEventArgs, LowLevelError lowLevelError)
        {
            // Captured before any handler runs. It is the answer returned when no high-level error
            // is found.
            Result defaultResult = FindDefaultResult(originalEventArgs);

            // Detectors see the history as it stood before this error, because the current message
            // is only added after detection.
            HighLevelError highLevelError = DetectHighLevelError(PreviousErrorMessages, lowLevelError);

            // The message is created even for NoHighLevelError, because later steps read from it
            // only when a real high-level error exists.
            ErrorMessage errorMessage = CreateErrorMessage(lowLevelError, InstallEngineWrapper.CommandAction, highLevelError);

            // Only cancelling errors are remembered. Because this happens before presentation, the
            // history attached to a presented cancelling message already contains that message
            // itself.
            if (!(highLevelError is NoHighLevelError) && highLevelError.Cancel)
            {
                AddErrorToListOfPreviousErrors(errorMessage);
            }

            // Returns the default result for NoHighLevelError, and otherwise the message's Result
            // after the subscribers have run.
            Result messageResult = HandleHighLevelError(sender, errorMessage, highLevelError, defaultResult);

            // For NoHighLevelError this writes back the same value that was read from the same
            // args, so the engine sees no change.
            ReturnResultToOriginalEvent(originalEventArgs, messageResult);
        }

        /// <summary>
        /// Reads the engine's current answer from any args type that carries one. For example, a
        /// ResultEventArgs with Result = Ok yields Ok, while null args or a StatusEventArgs, which
        /// has no Result, yields Abort.
        /// </summary>
        public static Result FindDefaultResult(EventArgs originalEventArgs)
        {
            // Abort is the fallback for args that carry no Result at all.
            Result defaultResult = Result.Abort;
            if (originalEventArgs != null)
            {
                switch (originalEventArgs)
                {
                    // Tested before ResultEventArgs, in the same order ReturnResultToOriginalEvent
                    // writes, so reading and writing use the same branch for any args type.
                    case ResultStatusEventArgs resultStatusEventArgs:
                        defaultResult = resultStatusEventArgs.Result;
                        break;
                    case ResultEventArgs resultEventArgs:
                        defaultResult = resultEventArgs.Result;
                        break;
                    case DaltelixErrorEventArgs daltelixErrorEventArgs:
                        defaultResult = daltelixErrorEventArgs.Result;
                        break;
                }
            }

            return defaultResult;
        }

        /// <summary>
        /// Presentation and reaction are separate steps, so hidden errors are still reacted to and
        /// can still cancel the action without raising ErrorMessageCreated.
        /// </summary>
        private Result HandleHighLevelError(object sender, ErrorMessage errorMessage, HighLevelError highLevelError, Result defaultResult)
        {
            // Only real, non-hidden high-level errors are shown. NoHighLevelError is never shown.
            if (!(highLevelError is NoHighLevelError) && !highLevelError.Hidden)
            {
                InvokeErrorPresentation(sender, errorMessage);
            }

            return ReactOnHighLevelError(defaultResult, errorMessage, highLevelError);
        }

        /// <summary>
        /// Mirrors FindDefaultResult. Args that carry no Result, such as a bare StatusEventArgs,
        /// are left untouched.
        /// </summary>
        private void ReturnResultToOriginalEvent(EventArgs originalEventArgs, Result result)
        {
            // The first matching pattern receives the value, so each args object is written at
            // most once.
            switch (originalEventArgs)
            {
                case ResultStatusEventArgs resultStatusEventArgs:
                    resultStatusEventArgs.Result = result;
                    break;
                case ResultEventArgs resultEventArgs:
                    resultEventArgs.Result = result;
                    break;
                case DaltelixErrorEventArgs daltelixErrorEventArgs:
                    daltelixErrorEventArgs.Result = result;
                    break;
            }
        }

        /// <summary>
        /// Returns the incoming default for NoHighLevelError. Otherwise the message's Result
        /// replaces it, and the detected error decides from that Result whether the whole action is
        /// cancelled.
        /// </summary>
        private Result ReactOnHighLevelError(Result result, ErrorMessage errorMessage, HighLevelError highLevelError)
        {
            if (!(highLevelError is NoHighLevelError))
            {
                result = errorMessage.Result;
                // After this flag is set, the current event still gets its Result, but every later
                // event is skipped in HandleOriginalEvent.
                if (highLevelError.IsActionToBeCanceled(errorMessage.Result))
                {
                    ActionCanceled = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Only called for cancelling high-level errors. Entries stay until Reset clears the list.
        /// </summary>
        private void AddErrorToListOfPreviousErrors(ErrorMessage errorMessage)
        {
            PreviousErrorMessages.Add(errorMessage);
        }

        /// <summary>
        /// Returns the high-level error of the first detector that matches in list order. When none
        /// matches, or when lowLevelError is null, it returns a NoHighLevelError.
        /// </summary>
        private HighLevelError DetectHighLevelError(List<ErrorMessage> previousErrorMessages, LowLevelError lowLevelError)
        {
            DetectResultEventArgs detectResult = null;
            HighLevelError highLevelError = null;
            bool isDetectedError = false;

            if (lowLevelError != null)
            {
                // Stops at the first match. Later detectors are not run for this error, so their
                // state from earlier events is left as it was.
                foreach (HighLevelDetector highLevelDetector in HighLevelDetectors)
                {
                    // The detector receives its input through a property instead of a parameter.
                    // Setting it and calling DetectError must stay together inside the lock.
                    highLevelDetector.LowLevelError = lowLevelError;
                    isDetectedError = highLevelDetector.DetectError(previousErrorMessages, out DetectResultEventArgs detectResultEventArgs);
                    // Only a detector that reports success supplies the result that is used. The
                    // out values of detectors that did not match are discarded.
                    if (isDetectedError)
                    {
                        detectResult = detectResultEventArgs;
                        break;
                    }
                }
            }

            // Builds the NoHighLevelError fallback so that callers always receive a high-level
            // error object they can pattern-match on.
            if (!isDetectedError)
            {
                detectResult = new DetectResultEventArgs(new DetectResult(lowLevelError, new NoHighLevelError()));
            }

            // Guards against a matching detector that supplied no DetectResult. In that case
            // nothing is logged and the method returns null.
            if (detectResult?.DetectResult != null)
            {
                highLevelError = detectResult.DetectResult.HighLevelError;
                LogHighLevelError(MethodBase.GetCurrentMethod()?.Name, highLevelError);
            }

            return highLevelError;
        }

        /// <summary>
        /// Attaches the current history as inner errors before raising the event, so subscribers
        /// see earlier cancelling errors together with this one.
        /// </summary>
        private void InvokeErrorPresentation(object sender, ErrorMessage errorMessage)
        {
            // At this point the history may already include this message, namely when its error
            // had Cancel set.
            errorMessage.AddPreviousErrorsAsInnerErrors(PreviousErrorMessages);
            var errorMessageCreatedEventArgs = new ErrorMessageEventArgs(errorMessage);
            InvokeErrorMessageCreatedEvent(sender, errorMessageCreatedEventArgs);
        }

        /// <summary>
        /// Calls each subscriber on its own instead of invoking the whole multicast delegate, so a
        /// subscriber that throws does not stop the ones after it.
        /// </summary>
        private void InvokeErrorMessageCreatedEvent(object sender, ErrorMessageEventArgs eventArgs)
        {
            if (ErrorMessageCreated != null)
            {
                // GetInvocationList takes a snapshot, so subscribers added or removed during the
                // loop do not affect this raise.
                foreach (Delegate invocationTarget in ErrorMessageCreated.GetInvocationList())
                {
                    // A subscriber's exception is swallowed here. It does not reach the engine
                    // event and does not change the Result the message carries.
                    try
                    {
                        if (invocationTarget is EventHandler<ErrorMessageEventArgs> invokable)
                        {
                            invokable.Invoke(sender, eventArgs);
                        }
                    }
                    catch (Exception)
                    {
                        // ignore binging errors
                    }
                }

            }
        }

        /// <summary>
        /// Writes a single debug line whose content depends on the LowLevelError subtype. It has no
        /// effect on handling.
        /// </summary>
        private void LogErrorInformation(string methodName, LowLevelError lowLevelError)
        {
            string source = GetClassMethodInfo(methodName);
            // The first matching case wins. Result errors with an ErrorCode of 0 fall through to
            // the generic IsAnError line.
            switch (lowLevelError)
            {
                case ResultEventMessage resultEventError:
                    DebugLogInfo(source, $"{resultEventError}");
                    break;
                // The guard means a zero code logs "IsError = ..." instead of "ErrorCode = ...".
                case ResultLowLevelError resultLowLevelError when resultLowLevelError.ErrorCode != 0:
                    DebugLogInfo(source, $"ErrorCode = {lowLevelError}");
                    break;
                default:
                    DebugLogInfo(source, $"LowLevelError: IsError = {lowLevelError.IsAnError()}");
                    break;
            }
        }

        /// <summary>
        /// A null high-level error is not logged. That is the case when a matching detector
        /// supplied no DetectResult.
        /// </summary>
        private static void LogHighLevelError(string methodName, HighLevelError highLevelError)
        {
            string source = GetClassMethodInfo(methodName);
            if (highLevelError != null)
            {
                DebugLogInfo(source, $"Found {highLevelError.GetType()}");
            }
        }

        /// <summary>
        /// Marks in the log the point where the error history was emptied.
        /// </summary>
        private static void LogMessageResetPreviousErrorMessages(string methodName)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), "Reset PreviousErrorMessages");
        }

        /// <summary>
        /// Like the other LogMessage helpers, this one takes the calling method's name so the log
        /// source shows where the error was built.
        /// </summary>
        private static void LogMessageLaunchApprovedExeCompleteArgs(string methodName, LaunchApprovedExeCompleteArgs launchApprovedExeCompleteArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case LaunchApprovedExeCompleteArgs Found {launchApprovedExeCompleteArgs.GetType()} Result: {errorCode} Details: ProcessId: {launchApprovedExeCompleteArgs.ProcessId} Status: {launchApprovedExeCompleteArgs.Status}:: {errorCode}");
        }

        private static void LogMessageDetectUpdateCompleteEventArgs(string methodName, DetectUpdateCompleteEventArgs detectUpdateCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case DetectUpdateCompleteEventArgs Found {detectUpdateCompleteEventArgs.GetType()} Result: {errorCode} Details: UpdateLocation: {detectUpdateCompleteEventArgs.UpdateLocation} Recommendation: {detectUpdateCompleteEventArgs.Status}:: {errorCode}");
        }
        /// <summary>
        /// The Recommendation field here prints the event's Result.
        /// </summary>
        private static void LogMessageDetectUpdateEventArgs(string methodName, DetectUpdateEventArgs detectUpdateEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case DetectUpdateEventArgs Found {detectUpdateEventArgs.GetType()} Result: {errorCode} Details: UpdateLocation: {detectUpdateEventArgs.UpdateLocation} Size: {detectUpdateEventArgs.Size} Content: {detectUpdateEventArgs.Content} ContentType: {detectUpdateEventArgs.ContentType} Summary: {detectUpdateEventArgs.Summary} Title: {detectUpdateEventArgs.Title} Version: {detectUpdateEventArgs.Version} Recommendation: {detectUpdateEventArgs.Result}:: {errorCode}");
        }

        private static void LogMessageApplyCompleteEventArgs(string methodName, ApplyCompleteEventArgs applyCompleteEventArgs, LowLevelError errorCode)
        {
             DebugLogInfo(GetClassMethodInfo(methodName), $"case ApplyCompleteEventArgs Found {applyCompleteEventArgs.GetType()} Result: {errorCode} Details: Restart: {applyCompleteEventArgs.Restart} Recommendation: {applyCompleteEventArgs.Result} :: {errorCode}");
        }

        private static void LogMessageExecutePackageCompleteEventArgs(string methodName, ExecutePackageCompleteEventArgs executePackageCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case ExecutePackageCompleteEventArgs Found {executePackageCompleteEventArgs.GetType()} Result: {errorCode} Details: PackageId: {executePackageCompleteEventArgs.PackageId} Restart: {executePackageCompleteEventArgs.Restart} Recommendation: {executePackageCompleteEventArgs.Result}:: {errorCode}");
        }

        private static void LogMessageCachePackageCompleteEventArgs(string methodName, CachePackageCompleteEventArgs cachePackageComplete, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case CachePackageCompleteEventArgs Found {cachePackageComplete.GetType()} Result: {errorCode} Details: PackageId: {cachePackageComplete.PackageId} Recommendation: {cachePackageComplete.Result} :: {errorCode}");
        }

        private static void LogMessageCacheVerifyCompleteEventArgs(string methodName, CacheVerifyCompleteEventArgs cacheVerifyCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case CacheVerifyCompleteEventArgs Found {cacheVerifyCompleteEventArgs.GetType()} Result: {errorCode} Details: PackageId: {cacheVerifyCompleteEventArgs.PackageId} PayloadId: {cacheVerifyCompleteEventArgs.PayloadId} Recommendation: {cacheVerifyCompleteEventArgs.Result} :: {errorCode}");
        }

        private static void LogMessageCacheAcquireCompleteEventArgs(string methodName, CacheAcquireCompleteEventArgs cacheAcquireCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case CacheAcquireCompleteEventArgs Found {cacheAcquireCompleteEventArgs.GetType()} Result: {errorCode} Details: PackageOrContainerId: {cacheAcquireCompleteEventArgs.PackageOrContainerId} PayloadId: {cacheAcquireCompleteEventArgs.PayloadId} Recommendation: {cacheAcquireCompleteEventArgs.Result} :: {errorCode}");
        }

        private static void LogMessageDetectPackageCompleteEventArgs(string methodName, DetectPackageCompleteEventArgs detectPackageCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case DetectPackageCompleteEventArgs Found {detectPackageCompleteEventArgs.GetType()} Result: {errorCode} Details: PackageId: {detectPackageCompleteEventArgs.PackageId} State: {detectPackageCompleteEventArgs.State} :: {errorCode}");
        }

        private static void LogMessagePlanPackageComplete(string methodName, PlanPackageCompleteEventArgs planPackageCompleteEventArgs, LowLevelError errorCode)
        {
            DebugLogInfo(GetClassMethodInfo(methodName), $"case PlanPackageCompleteEventArgs Found {planPackageCompleteEventArgs.GetType()} Result: {errorCode} Details: {DetailsToString(planPackageCompleteEventArgs)} :: {errorCode}");
        }

        /// <summary>
        /// Keeps the plan-complete log line readable by collecting its five fields in one place.
        /// </summary>
        private static string DetailsToString(PlanPackageCompleteEventArgs e)
        {
            return $"Execute: {e.Execute} PackageId: {e.PackageId} Requested: {e.Requested} Rollback: {e.Rollback} State: {e.State}";
        }

        /// <summary>
        /// Combines this class's declaring type with the caller's method name, which gives the log
        /// source text.
        /// </summary>
        private static string GetClassMethodInfo(string methodName)
        {
            // GetCurrentMethod refers to this helper itself, so DeclaringType is this class even
            // when a subclass is running, while the method name comes from the caller.
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }

        /// <summary>
        /// Every debug trace in this class goes through this method at info level, so changing its
        /// log level here changes it for all of them.
        /// </summary>
        private static void DebugLogInfo(string source, string msg)
        {
            WixLogger.Info(source, msg);
        }
    }
}
