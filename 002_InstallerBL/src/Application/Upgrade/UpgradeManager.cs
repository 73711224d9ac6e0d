/*
 * Checks an installer catalog for a newer installer than the running bundle. It downloads that
 * installer's payload to a fresh temp folder and starts it with the current command line plus
 * log-level and spawn tokens. ShouldUpgrade must run first: it walks the catalog's upgrade chain
 * and stores the final node in LatestInstallerNode, which Upgrade reads; without that call Upgrade
 * reports PayloadNotFound. Status changes are raised on the dispatcher thread, but download
 * progress is raised on whichever thread the download client reports from. In admin mode the
 * launched installer runs quiet, is waited for, and its exit code ends this process.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Upgrade.Definitions;
using InstallerBL.Application.Upgrade.Events;
using InstallerBL.Application.Upgrade.Helpers;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Commandline;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

#nullable enable
#pragma warning disable SA1009, SA1111

namespace InstallerBL.Application.Upgrade
{
    public class UpgradeManager
    {
        public UpgradeManager(IBootstrapperMetaReader bootstrapperMetaReader, IErrorManagerEvents errorManagerEvents)
        {
            BootstrapperMetaReader = bootstrapperMetaReader;
            ErrorManagerEvents = errorManagerEvents;
            LogMessageConstructorCalled(MethodBase.GetCurrentMethod()?.Name);
        }

        #region Delegates and Events

        public event EventHandler<UpgraderStatusEventArgs>? UpgradeStatusChanged;
        public event EventHandler<DownloadProgressEventArgs>? DownloadProgressChanged;

        #endregion

        #region Properties

        private IErrorManagerEvents ErrorManagerEvents { get; }

        private IBootstrapperMetaReader BootstrapperMetaReader { get; }

        /// <summary>
        /// When null, IsAdminMode is false and the relaunch command line starts from a single empty
        /// argument.
        /// </summary>
        public IInstallEngineWrapper? EngineWrapper { get; set; }

        public ICommandLineInterpreter? CommandLineInterpreter { get; set; }

        /// <summary>
        /// Starting point of the catalog search, compared with the latest version found and used in
        /// the download file name; if it is null, GetDestinationFilePath throws internally and
        /// returns an empty path.
        /// </summary>
        public string? BundleVersion { get; set; }

        private InstallerCatalogDocument? InstallerCatalog => BootstrapperMetaReader.InstallerCatalog;

        /// <summary>
        /// Set by UpdateLatestVersion to the node from its last lookup, which is null when the
        /// running version has no active node.
        /// </summary>
        private InstallerNode? LatestInstallerNode { get; set; }

        private Dispatcher Dispatcher => System.Windows.Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Once true, later ShouldUpgrade calls return false without checking again;
        /// UpgradeIsToBeDone keeps the first answer.
        /// </summary>
        public bool UpgradeStateValid { get; private set; }

        public bool UpgradeIsToBeDone { get; private set; }

        #endregion

        #region Methods

        private void OnUpgradeStatusChanged(UpgradeStatus status)
        {
            LogMessageChangingUpgradeStatus(MethodBase.GetCurrentMethod()?.Name, status);
            if (Dispatcher != null)
            {
                // On the dispatcher thread handlers run synchronously; from any other thread they
                // are queued with BeginInvoke, so they may run after this method and Upgrade have
                // moved on.
                if (Dispatcher.CheckAccess())
                {
                    UpgradeStatusChanged?.Invoke(this, new UpgraderStatusEventArgs { Status = status });
                }
                else
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        UpgradeStatusChanged?.Invoke(this, new UpgraderStatusEventArgs { Status = status });
                    }));
                }
            }
            else
            {
                InvokeDispatcherResolvingFailedErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void OnDownloadProgressChanged(double? progressPercentage, long totalBytesDownloaded, long? totalFileSize)
        {
            // Not marshalled to the dispatcher, unlike status changes, so handlers that touch UI
            // must do that themselves.
            DownloadProgressChanged?.Invoke(this, new DownloadProgressEventArgs {ProgressPercentage = progressPercentage, TotalBytesDownloaded = totalBytesDownloaded, TotalFileSize = totalFileSize});
        }

        public bool ShouldUpgrade()
        {
            bool result = false;
            // Without a catalog nothing is checked and UpgradeStateValid stays false, so a later
            // call can still check.
            if (InstallerCatalog != null && !UpgradeStateValid)
            {
                string? latestVersion = UpdateLatestVersion();

                // Plain string inequality, not version ordering: for example "1.2" against
                // BundleVersion "1.2.0" counts as an upgrade.
                if (!(string.IsNullOrEmpty(latestVersion)) && latestVersion != BundleVersion)
                {
                    LogMessageInstallerUpgradeFound(MethodBase.GetCurrentMethod()?.Name, latestVersion);

                    UpgradeIsToBeDone = true;
                    result = true;
                }

                // Set even when no upgrade was found, so the catalog chain is walked at most once.
                UpgradeStateValid = true;
            }
            return result;
        }

        public async Task<bool> Upgrade()
        {
            bool result = false;
            // Null when ShouldUpgrade has not run or the running version had no active node in the
            // catalog.
            PayloadNode? payload = LatestInstallerNode?.Payload;
            if (payload != null)
            {
                string destinationFilePath = GetDestinationFilePath();
                // Started is raised before the path is checked, so FileSystemError always follows
                // a Started status.
                OnUpgradeStatusChanged(UpgradeStatus.Started);
                if (!string.IsNullOrEmpty(destinationFilePath))
                {
                    result = await DownloadPayload(payload, destinationFilePath);

                    if (result)
                    {
                        OnUpgradeStatusChanged(UpgradeStatus.DownloadFinished);
                        result = RunPayload(destinationFilePath, out var exitCode);
                        if (result)
                        {
                            OnUpgradeStatusChanged(UpgradeStatus.Finished);
                        }
                        else
                        {
                            OnUpgradeStatusChanged(UpgradeStatus.PayloadExecFailed);
                        }
                        // In admin mode the process exits on both success and failure, so the
                        // awaited result never reaches the caller; exitCode is -1 if the payload
                        // threw or was not waited for.
                        if (IsAdminMode())
                        {
                            Environment.Exit(exitCode);
                        }
                    }
                    else
                    {
                        OnUpgradeStatusChanged(UpgradeStatus.DownloadFailed);
                    }
                }
                else
                {
                    OnUpgradeStatusChanged(UpgradeStatus.FileSystemError);
                }
            }
            else
            {
                OnUpgradeStatusChanged(UpgradeStatus.PayloadNotFound);
            }

            return result;
        }

        /// <summary>
        /// Follows Upgrade links from the running version to the end of the chain. Example: 1.0
        /// points to 1.1 and 1.1 points to 1.2, which has no link. Pass one sets result "1.1", pass
        /// two sets "1.2", and pass three finds no link and stops. LatestInstallerNode then holds
        /// the 1.2 node and "1.2" is returned.
        /// </summary>
        private string? UpdateLatestVersion()
        {
            string? result = BundleVersion;
            
            InstallerNode? upgradeFoundNode;
            do
            {
                // Each pass looks up the version reached so far, so LatestInstallerNode always
                // matches the returned version when the chain was followed.
                LatestInstallerNode = InstallerCatalog?.FindActiveInstallerNode(result);
                
                if (LatestInstallerNode != null)
                {
                    upgradeFoundNode = null;

                    string? foundVersion = LatestInstallerNode.Upgrade;
                    // A link to a version with no active node ends the loop with the current node
                    // and version kept.
                    if (!string.IsNullOrEmpty(foundVersion) && foundVersion != result)
                    {
                        upgradeFoundNode = InstallerCatalog?.FindActiveInstallerNode(foundVersion);
                        if (upgradeFoundNode != null)
                        {
                            result = upgradeFoundNode.Version;
                        }
                    }
                }
                else
                {
                    upgradeFoundNode = null;
                }
            } while (upgradeFoundNode != null && LatestInstallerNode != null && upgradeFoundNode != LatestInstallerNode);

            return result;
        }

        private string GetDestinationFilePath()
        {
            string result = string.Empty;

            try
            {
                // A new folder of its own with a random name, so the file that is run is not at a
                // path known beforehand in the shared temp folder.
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                // Example: process "Setup" with BundleVersion "2.1.0" gives "Setup_2_1_0.exe"; the
                // name carries the running version, not the downloaded one.
                result = Path.Combine(folder, Process.GetCurrentProcess().ProcessName + "_" + BundleVersion!.Replace('.', '_') + ".exe");
                // The folder was just created, so the file is normally absent; any failure leaves
                // the empty string, which Upgrade reports as FileSystemError.
                if (File.Exists(result))
                {
                    File.Delete(result);
                }
            }
            catch (Exception e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }

            return result;
        }

        private async Task<bool> DownloadPayload(PayloadNode payload, string destinationFilePath)
        {
            string? downloadFileUrl = payload.DownloadUrl;
            // Passed on as a nullable size, but an int here is never null, so the client always
            // receives a total size.
            int downloadFileSize = payload.DownloadSize;
            OnUpgradeStatusChanged(UpgradeStatus.DownloadStarted);
            return await DownloadFileAsync(downloadFileUrl, destinationFilePath, downloadFileSize);
        }

        private async Task<bool> DownloadFileAsync(string? downloadFileUrl, string destinationFilePath, int? downloadFileSize)
        {
            bool result = false;

            try
            {
                using (var client = new HttpClientDownloadWithProgress(downloadFileUrl, destinationFilePath))
                {
                    if (downloadFileSize != null)
                    {
                        client.TotalFileSize = (int)downloadFileSize;
                    }
                    // The client reports its values in the order size, bytes, percentage, and they
                    // are reordered here to match OnDownloadProgressChanged's parameters.
                    client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                    {
                        OnDownloadProgressChanged(progressPercentage, totalBytesDownloaded, totalFileSize);
                    };

                    // Progress handlers are attached before the download starts; any exception,
                    // including from the constructor, is logged and yields false, and the client
                    // is disposed before returning.
                    result = await client.StartDownload(LogString);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }

            return result;
        }

        private void LogString(string message)
        {
            WixLogger.Print(message);
        }

        /// <summary>
        /// Returns whether Process.Start reported starting a process. Outside admin mode it does
        /// not wait, so exitCode stays -1.
        /// </summary>
        private bool RunPayload(string executeFilename, out int exitCode)
        {
            bool result = false;
            exitCode = -1;
            try
            {
                Process process = new Process();
                // The current process id goes into the spawn token of the new installer's
                // arguments.
                string arguments = GetCommandLineArgs(Process.GetCurrentProcess().Id);
                process.StartInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = executeFilename,
                    Arguments = arguments,
                    WorkingDirectory = Environment.CurrentDirectory
                };

                LogMessageStartingUpgradeInstaller(MethodBase.GetCurrentMethod()?.Name, executeFilename);
                result = process.Start();
                if (IsAdminMode())
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
                // Reached after any Start call that did not throw, even one that returned false.
                WixLogger.UpgradePayloadWasStarted();
            }
            catch (Exception e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }

            return result;
        }

        /// <summary>
        /// Builds the relaunch arguments in a fixed order: engine arguments, then log level, then
        /// spawn with this process id, then quiet only in admin mode.
        /// </summary>
        private string GetCommandLineArgs(int processId)
        {
            string[] args = new[] { string.Empty };

            if (EngineWrapper != null)
            {
                args = EngineWrapper.GetCommandLineArgs();
            }

            string result = Tokenizer.FormatCommandLine(args);
            result = AddLogLevel(result);
            result = AddSpawn(result, processId); 
            if (IsAdminMode())
            {
                result = AddQuiet(result);
            }

            return result;
        }

        private bool IsAdminMode()
        {
            bool result = false;
            if (EngineWrapper != null)
            {
                // Also decides whether RunPayload waits and whether Upgrade ends this process.
                result = EngineWrapper.IsAdminMode;
            }

            return result;
        }

        private string AddQuiet(string arguments)
        {
            Tokenizer.AddMissingTokenIfNeeded(InstallerConstants.QuietCommand, ref arguments);

            return arguments;
        }
        private string AddLogLevel(string arguments)
        {
            // Passes the current log level, converted to its string form, and the log archive path
            // as the token's two arguments.
            Tokenizer.AddMissingTokenWithTwoArguments(InstallerConstants.LogLevelCommand, WixLogger.ConvertToLogLevelToString(WixLogger.LogLevel), WixLogger.LogArchivePath, ref arguments);

            return arguments;
        }

        private string AddSpawn(string arguments, int processId)
        {
            // The process id is passed in its decimal text form.
            Tokenizer.AddMissingTokenWithOneArgument(InstallerConstants.SpawnCommand, $"{processId}", ref arguments);

            return arguments;
        }

        private void InvokeDispatcherResolvingFailedErrorEvent(string? methodName)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            // Reported through the error manager rather than only logged, with the class and
            // method prefix in the message.
            ErrorManagerEvents.Error(this, DaltelixErrors.DispatcherResolvingFailed, classMethodInfo + ": Dispatcher resolving failed");
        }

        private void LogException(string? methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        private void LogMessageConstructorCalled(string? methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $"Instantiates: {this}");
        }

        private void LogMessageStartingUpgradeInstaller(string? methodName, string? executeFilename)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Upgrade installer '" + executeFilename + "' starting");
        }

        private void LogMessageInstallerUpgradeFound(string? methodName, string? latestVersion)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "found upgrade installer version: " + latestVersion);
        }

        private void LogMessageChangingUpgradeStatus(string? methodName, UpgradeStatus status)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Changing Status to '{status}'");
        }

        /// <summary>
        /// Builds the class and method prefix shared by every log message and error report in this
        /// class.
        /// </summary>
        private string GetClassMethodInfo(string? methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion
    }
}
