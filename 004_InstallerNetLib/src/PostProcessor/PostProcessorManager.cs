/*
 * Decides, from a LogIndex file written by the installer, which log archives, temporary files,
 * download cache and ProgramData folders to create or remove after an install or uninstall.
 * StartInternalPreProcessing runs in-process and only clears the download cache.
 * StartExternalProcessing runs as a separate process. It loads the index into WixLogger,
 * InstallerVariables and this object's keep options, waits for installer processes to exit, then
 * archives logs, deletes files and folders, and finally removes its own executable.
 * CleanupNotUpgradableBundles is a separate path that relaunches the assembly when the process
 * lacks elevation. The two Start methods log exceptions and swallow them.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Helpers;
using InstallerNetLib.Helpers.Registry;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Logging;
using InstallerNetLib.Logging.LogModel;

namespace InstallerNetLib.PostProcessor
{
    public class PostProcessorManager
    {
        /// <summary>
        /// Backing field for WixLoggerMerger; reach it only through that property so it gets
        /// created.
        /// </summary>
        private IWixLoggerMerger _wixLoggerMerger;
        public bool KeepLogAfterUninstall { get; set; }
        public bool KeepDownloadCacheAfterInstallation { get; set; }
        /// <summary>
        /// Root of the download cache; when null or empty, DeleteCacheFolderFromProgramData does
        /// nothing. Only StartExternalProcessing fills it from the index, so callers of
        /// StartInternalPreProcessing must set it beforehand for any cache to be deleted.
        /// </summary>
        public string DownloadCachePath { get; set; }
        /// <summary>
        /// Builds the merger on first access through the virtual factory, so a subclass overriding
        /// CreateWixLoggerMerger controls every merger call in this class.
        /// </summary>
        private IWixLoggerMerger WixLoggerMerger => _wixLoggerMerger ?? (_wixLoggerMerger = CreateWixLoggerMerger());

        protected virtual IWixLoggerMerger CreateWixLoggerMerger()
        {
            return new WixLoggerMerger();
        }

        /// <summary>
        /// True only for a non-null index that came from the installer bootstrapper and records an
        /// Uninstall; this gates log cleanup and ProgramData removal.
        /// </summary>
        private bool IsUninstalling(LogIndex logIndex)
        {
            var isUninstalling = false;
            if (logIndex != null)
            {
                isUninstalling = logIndex.InstallerBootstrapper &&
                                 logIndex.Action == LaunchAction.Uninstall;
            }
            return isUninstalling;
        }

        /// <summary>
        /// Archives logs unless logging is off, except after a successful uninstall without
        /// KeepLogAfterUninstall. With logging on, Install gives true; Uninstall with exit 0 and
        /// keep false gives false; Uninstall with exit 1 gives true.
        /// </summary>
        private bool IsLogArchiveToBeCreated(LogIndex logIndex)
        {
                return WixLogger.LogLevel != ELogLevel.None
                   && (logIndex.Action != LaunchAction.Uninstall
                    || ((KeepLogAfterUninstall
                         || logIndex.ExitCode != 0) && logIndex.Action == LaunchAction.Uninstall));
        }

        /// <summary>
        /// Example: Uninstall with exit 0 and keep false gives true; a non-zero exit code or any
        /// other action gives false. LogLevel is not considered here.
        /// </summary>
        private bool IsLogFolderToBeDeleted(LogIndex logIndex)
        {
            bool delete = !KeepLogAfterUninstall
                            && logIndex.ExitCode == 0
                            && logIndex.Action == LaunchAction.Uninstall;

            return delete;
        }

        /// <summary>
        /// Every uninstall clears the cache; other actions clear it unless the keep option is set.
        /// Install with keep true gives false, Uninstall with keep true gives true.
        /// </summary>
        private bool IsCacheFolderToBeDeleted(LogIndex logIndex)
        {
            return !KeepDownloadCacheAfterInstallation
                   || logIndex.Action == LaunchAction.Uninstall;
        }

        private bool IsFileExisting(string filePath)
        {
            var logIndexFileInfo = new FileInfo(filePath);
            return logIndexFileInfo.Exists;
        }

        /// <summary>
        /// The out path is set even when the file is missing; the outcome is logged as Info or
        /// Error.
        /// </summary>
        private bool FindIndexLogFile(out string logIndexFilePath)
        {
            logIndexFilePath = Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.LogIndexFilename);
            var result = IsFileExisting(logIndexFilePath);
            LogMessageFindIndexLogFileResult(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), logIndexFilePath, result);
            return result;
        }

        #region Bundle Cleanup
        /// <summary>
        /// Acts only when some registered bundle is not upgradable; the executing assembly's own
        /// path is passed on so it can be started again with the same arguments.
        /// </summary>
        public void CleanupNotUpgradableBundles(string arguments)
        {
            var registryUninstallEntry = new RegistryUninstallEntry();
            if (!registryUninstallEntry.IsAllRegisteredProductBundlesUpgradable())
            {
                var fullPath = Assembly.GetExecutingAssembly().Location;
                CleanupNotUpgradableProductBundlesElevated(registryUninstallEntry, fullPath, arguments);
            }
        }

        /// <summary>
        /// With elevation the cleanup runs in this process; without it the assembly is started as a
        /// child and only its exit code is logged. Failures in either branch are logged, not
        /// rethrown.
        /// </summary>
        private void CleanupNotUpgradableProductBundlesElevated(RegistryUninstallEntry registryUninstallEntry, string fullPath, string arguments)
        {
            var methodInfo = GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            try
            {
                if (registryUninstallEntry.IsCurrentProcessElevated())
                {
                    SessionLogger.Print(methodInfo + " Current process is elevated. Cleanup begins...");
                    registryUninstallEntry.CleanupNotUpgradableProductBundles();
                    SessionLogger.Print(methodInfo + " Cleanup finished. Exit process.");
                }
                else
                {
                    SessionLogger.Print(methodInfo + " Start child process '" + fullPath + "' arguments '" + arguments + "' and wait.");
                    registryUninstallEntry.TemporaryExecuteNewElevatedProcess(fullPath, arguments, out var exitCode);
                    SessionLogger.Print($"{methodInfo} Child process exited. Exit code = {exitCode}");
                }
            }
            catch (Exception e)
            {
                LogException(methodInfo, e);
            }
        }
        #endregion

        #region Internal PreProcessing
        /// <summary>
        /// Keep options are copied before the index is read because IsCacheFolderToBeDeleted reads
        /// them. Nothing is deleted when the index file is missing or cannot be loaded.
        /// </summary>
        public void StartInternalPreProcessing(PostProcessorParameters parameters)
        {
            KeepLogAfterUninstall = parameters.KeepLogAfterUninstall;
            KeepDownloadCacheAfterInstallation = parameters.KeepDownloadCacheAfterInstallation;
            try
            {
                if (FindIndexLogFile(out var logIndexFilePath))
                {
                    LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Read LogIndex.");
                    if (LogHeader.LoadLogIndex(logIndexFilePath, out var logIndex))
                    {
                        DoInternalPreProcessing(logIndex);
                    }
                }
            }
            catch (Exception e)
            {
                LogException(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), e);
            }
        }

        /// <summary>
        /// Pre-processing only touches the download cache; logs and ProgramData are left for
        /// post-processing.
        /// </summary>
        private void DoInternalPreProcessing(LogIndex logIndex)
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                $"Action = '{logIndex.Action}' logFilePath = '{logIndex.LogArchivePath}' loglevel = '{WixLogger.LogLevel}' keepLogAfterUninstall = '{KeepLogAfterUninstall}'");

            if (IsCacheFolderToBeDeleted(logIndex))
            {
                DeleteCacheFolderFromProgramData(logIndex);
            }

            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Finish");
        }
        #endregion
        
        #region Internal PostProcessing
        /// <summary>
        /// Archiving runs before DoInternalFileDelete, whose steps include CleanupLogFiles and
        /// removal of the log folder.
        /// </summary>
        private void DoInternalPostProcessing(LogIndex logIndex)
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),
                $"Action = '{logIndex.Action}' logFilePath = '{logIndex.LogArchivePath}' loglevel = '{WixLogger.LogLevel}' keepLogAfterUninstall = '{KeepLogAfterUninstall}'");

            if (IsLogArchiveToBeCreated(logIndex))
            {
                ProcessLogFiles(logIndex);
            }

            DoInternalFileDelete(logIndex);

            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Finish");
        }

        private void ProcessLogFiles(LogIndex logIndex)
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "ProcessLogFiles");
            // Both out results are discarded; only the call's side effects are used.
            WixLoggerMerger.CreateLogArchives(logIndex, out var _, out var _);
        }

        /// <summary>
        /// Temp files go on every run. Log cleanup and ProgramData removal need a successful
        /// bootstrapper uninstall, and CleanupLogFiles is also skipped when logs are kept.
        /// </summary>
        private void DoInternalFileDelete(LogIndex logIndex)
        {
            DeleteTempFilesFromTempFolder(logIndex);

            if (IsUninstalling(logIndex) && !KeepLogAfterUninstall && logIndex.ExitCode == 0)
            {
                WixLoggerMerger.CleanupLogFiles(logIndex);
            }

            if (IsCacheFolderToBeDeleted(logIndex))
            {
                DeleteCacheFolderFromProgramData(logIndex);
            }

            if (IsUninstalling(logIndex) && logIndex.ExitCode == 0)
            {
                CleanUpProgramData(logIndex);
            }
        }

        /// <summary>
        /// Subfolders are emptied first and the main folder last, because
        /// DeleteProgramDataMainFolderIfEmpty removes it only when no files or subfolders remain.
        /// </summary>
        private void CleanUpProgramData(LogIndex logIndex)
        {
            DeleteProductCatalogFromProgramData();
            DeleteTempFolderFromProgramData();

            if (IsLogFolderToBeDeleted(logIndex))
            {
                DeleteLogFolderFromProgramData();
            }
            DeleteSettingsFromProgramData();
            DeleteProgramDataMainFolderIfEmpty();
        }

        private void DeleteTempFilesFromTempFolder(LogIndex logIndex)
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),"DeleteTempFiles");
            WixLoggerMerger.DeleteTempFiles(logIndex);
        }

        /// <summary>
        /// Two passes with different filters over the same folder. If the first pass leaves it
        /// empty it is removed, and the second pass then stops at the existence check.
        /// </summary>
        private void DeleteCacheFolderFromProgramData(LogIndex logIndex)
        {
            if (!string.IsNullOrEmpty(DownloadCachePath) &&
                DirHelper.IsAllowedToDeleteFolder(DownloadCachePath))
            {
                LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteCacheFromProgramData");
                var directoryInfo = new DirectoryInfo(DownloadCachePath);
                DeleteDirectoryWithContent(directoryInfo, "Msi*.msi");
                DeleteDirectoryWithContent(directoryInfo, "*Metadata.msi");
            }
        }

        private void DeleteLogFolderFromProgramData()
        {
            if (DirHelper.IsAllowedToDeleteFolder(WixLogger.LogArchivePath))
            {
                LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteLogFolderFromProgramData");
                var directoryInfo = new DirectoryInfo(WixLogger.LogArchivePath);
                DeleteLogFilesFromDirectory(directoryInfo);
            }
        }

        private void DeleteSettingsFromProgramData()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),"DeleteSettingsFromProgramData");
            // The settings file's own name becomes the filter, so only that file and same-named
            // files in subfolders are removed; the folder goes only if nothing else remains.
            var folderPath = Path.GetDirectoryName(InstallerVariables.SettingFileFullPath);
            var search = Path.GetFileName(InstallerVariables.SettingFileFullPath);

            if (DirHelper.IsAllowedToDeleteFolder(folderPath))
            {
                var directoryInfo = new DirectoryInfo(folderPath);
                DeleteDirectoryWithContent(directoryInfo, search);
            }
        }

        private void DeleteTempFolderFromProgramData()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteTempFolderFromProgramData");

            var folderPath = FindProgramDataFolderPath(InstallerConstants.TempSubFolderName);
            if (DirHelper.IsAllowedToDeleteFolder(folderPath))
            {
                var directoryInfo = new DirectoryInfo(folderPath);
                DeleteDirectoryWithContent(directoryInfo, InstallerConstants.BootstrapperCustomActionRequestFileNameFilterPattern);
            }
        }

        private void DeleteProductCatalogFromProgramData()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name),"DeleteProductCatalogFromProgramData");
            var productStoreFolderPath = FindProgramDataFolderPath(InstallerConstants.ProductCatalogName);

            if (DirHelper.IsAllowedToDeleteFolder(productStoreFolderPath))
            {
                var directoryInfo = new DirectoryInfo(productStoreFolderPath);
                // The filter is prefix, wildcard and extension, matching every product store file
                // in the catalog folder.
                DeleteDirectoryWithContent(directoryInfo, InstallerConstants.ProductStoreFileNamePrefix + "*" + InstallerConstants.ProductStoreFileNameExtension);
            }
        }

        private void DeleteProgramDataMainFolderIfEmpty()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteProgramDataMainFolder");
            DeleteDirectoryWithoutContent(InstallerVariables.FindProgramDataMainFolder(InstallerVariables.InstallerCompactName));
        }
        #endregion

        #region External PostProcessing
        /// <summary>
        /// Runs as a separate process and reads the log level, paths and compact name from the
        /// index and the keep options from its state files, since later path and log decisions
        /// depend on them.
        /// </summary>
        public void StartExternalProcessing()
        {
            // Work continues only when the index exists, loads and is non-null; otherwise the
            // method ends without cleanup.
            try
            {
                if (FindIndexLogFile(out var logIndexFilePath))
                {
                    LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Read LogIndex.");
                    if (LogHeader.LoadLogIndex(logIndexFilePath, out var logIndex) && logIndex != null)
                    {
                        // Logger settings and the compact name are taken from the index before any
                        // path is built, because WixLogger.LogArchivePath and
                        // FindProgramDataFolderPath read them later in this run.
                        WixLogger.LogLevel = logIndex.LogLevel;
                        WixLogger.LogArchivePath = logIndex.LogArchivePath;
                        DownloadCachePath = logIndex.DownloadCachePath;
                        WixLoggerMerger.FindKeepOptions(logIndex, out var keepLogAfterUninstall, out var keepDownloadCacheAfterInstallation);
                        KeepLogAfterUninstall = keepLogAfterUninstall;
                        KeepDownloadCacheAfterInstallation = keepDownloadCacheAfterInstallation;

                        LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"Read LogIndex. {logIndex}");
                        InstallerVariables.InstallerCompactName = logIndex.InstallerCompactName;
                        LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"LogLevel = {WixLogger.LogLevel}");

                        LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Start waiting on Installer shutdown.");
                        // Waits at most 60 seconds. The check below runs again, so after a timeout
                        // all cleanup is skipped rather than done while an installer process still
                        // runs.
                        WaitOnProcessCompletions(logIndex);

                        if (!ProcessTreeHelper.IsManagedInstallerProcessRunning(ExtractProcessTreeInfo(logIndex)))
                        {
                            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Installer shutdown, continue post processing.");
                            DoInternalPostProcessing(logIndex);
                            // External steps follow the internal ones; they remove state files,
                            // empty folders and finally this executable.
                            DoExternalPostProcessing(logIndex);
                        }
                        else
                        {
                            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Installer not shut down in appropriate time");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogException(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), e);
            }
        }

        /// <summary>
        /// Installer processes are identified by the compact name and the temporary executable file
        /// names recorded in the index.
        /// </summary>
        public ProcessTreeInfo ExtractProcessTreeInfo(LogIndex logIndex)
        {
            return new ProcessTreeInfo {InstallerCompactName = logIndex.InstallerCompactName, TemporaryExecutableFileNames = logIndex.TemporaryExecutableFileNames};
        }

        /// <summary>
        /// Deleting the running post-processor comes last, after every other cleanup step has
        /// finished.
        /// </summary>
        private void DoExternalPostProcessing(LogIndex logIndex)
        {
            WixLoggerMerger.CleanupStateFiles(logIndex);
            DeleteLogFolderFromProgramDataIfEmpty();
            DeleteProgramDataMainFolderIfEmpty();
            DeleteExternalPostProcessor();
        }

        private void DeleteLogFolderFromProgramDataIfEmpty()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteLogFolderFromProgramDataIfEmpty");
            DeleteDirectoryWithoutContent(FindProgramDataFolderPath(InstallerConstants.LogSubFolderName));
        }

        /// <summary>
        /// Polls every 100 ms until no managed installer process remains or 60,000 ms have elapsed,
        /// whichever comes first.
        /// </summary>
        private void WaitOnProcessCompletions(LogIndex logIndex)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            var processTreeInfo = ExtractProcessTreeInfo(logIndex);
            while (ProcessTreeHelper.IsManagedInstallerProcessRunning(processTreeInfo)
                   && stopwatch.ElapsedMilliseconds < 60 * 1000)
                //wait until installers are shut down (or 60 seconds timeout)
            {
                Thread.Sleep(100);
            }
        }

        private void DeleteExternalPostProcessor()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeleteExternalPostProcessor");
            // The folder holding the running executable is the one passed to
            // DeletePostProcessorFromTempFolder.
            var temporaryFolder = DirectoryHelper.GetRunningExecutableFileInfo().DirectoryName;
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Deleting PostProcessor from folder " + temporaryFolder);
            WixLoggerMerger.DeletePostProcessorFromTempFolder(temporaryFolder);
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Finished deleting PostProcessor from folder " + temporaryFolder);

            // With logging off, the post-processor's own log is removed as well; otherwise it is
            // kept.
            if (WixLogger.LogLevel == ELogLevel.None)
            {
                DeleteExternalPostProcessorLog();
            }
            else
            {
                LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Leaving PostProcessorLog");
            }
        }

        /// <summary>
        /// This is needed when uninstalling multiple packages
        /// the last postprocessor log would reduce the log results to just 1kb
        /// that includes every log from the last uninstall
        /// </summary>
        private void DeleteExternalPostProcessorLog()
        {
            LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "DeletePostProcessorLog");
            var folderPath = InstallerVariables.FindProgramDataMainFolder(InstallerConstants.PostProcessorName);
            if (DirHelper.IsAllowedToDeleteFolder(folderPath))
            {
                var directoryInfo = new DirectoryInfo(folderPath);
                DeleteLogFilesFromDirectory(directoryInfo);
            }
        }

        /// <summary>
        /// Each filter gets its own recursive pass over the same directory.
        /// </summary>
        private void DeleteLogFilesFromDirectory(DirectoryInfo logDirectoryInfo)
        {
            DeleteDirectoryWithContent(logDirectoryInfo, "daltelix_*.log");
            DeleteDirectoryWithContent(logDirectoryInfo, "Installer_*_log.zip");
        }

        /// <summary>
        /// Deletes only files matching the filter and recurses into every subdirectory with the
        /// same filter. It then removes this directory if it ended up empty, so a folder holding
        /// non-matching files survives. Each recursive call catches its own exceptions, so a
        /// failure stops only the level where it occurs.
        /// </summary>
        private void DeleteDirectoryWithContent(DirectoryInfo directoryInfo, string fileNameFilter)
        {
            if (!SafelyCheckIfIsDirectoryExisting(directoryInfo))
                return;

            try
            {
                var files = directoryInfo.GetFiles(fileNameFilter);
                var installerFileDeleter = new InstallFileDeleter();
                foreach (var file in files)
                {
                    LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Deleting " + file.FullName + ".");
                    installerFileDeleter.DeleteFileForced(file.FullName);
                }

                var directories = directoryInfo.GetDirectories();
                foreach (var directory in directories)
                {
                    LogMessage(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Deleting " + directory.FullName + ".");
                    DeleteDirectoryWithContent(directory, fileNameFilter);
                }

                DeleteDirectoryWithoutContent(directoryInfo.FullName);
            }
            catch (Exception e)
            {
                LogException(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), e);
            }
        }

        /// <summary>
        /// Returns false for null or when Exists throws, logging the exception instead of passing
        /// it on.
        /// </summary>
        private bool SafelyCheckIfIsDirectoryExisting(DirectoryInfo directoryInfo)
        {
            var exists = false;
            try
            {
                exists = directoryInfo != null && directoryInfo.Exists;
            }
            catch (Exception e)
            {
                LogException(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), e);
            }
            return exists;
        }

        /// <summary>
        /// Removes the directory only when it exists and holds no files or subdirectories; a null
        /// or empty path is ignored.
        /// </summary>
        private static void DeleteDirectoryWithoutContent(string fullPath)
        {
            if (!string.IsNullOrEmpty(fullPath))
            {
                var directoryInfo = new DirectoryInfo(fullPath);
                if (directoryInfo.Exists && directoryInfo.GetFiles().Length == 0 &&
                    directoryInfo.GetDirectories().Length == 0)
                {
                    var installerFileDeleter = new InstallFileDeleter();
                    installerFileDeleter.DeleteDirectoryForced(directoryInfo.FullName);
                }
            }
        }

        /// <summary>
        /// Depends on InstallerVariables.InstallerCompactName, which StartExternalProcessing sets
        /// from the index.
        /// </summary>
        private string FindProgramDataFolderPath(string subFolderPath)
        {
            return Path.Combine(InstallerVariables.FindProgramDataMainFolder(InstallerVariables.InstallerCompactName), subFolderPath);
        }
        #endregion

        #region Log

        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        /// <summary>
        /// A found index is logged as Info with the method as source; a missing one is logged as
        /// Error with the source folded into the message text.
        /// </summary>
        private void LogMessageFindIndexLogFileResult(string methodName, string logIndexFilePath, bool result)
        {
            var description = GetClassMethodInfo(methodName);
            if (result)
            {
                WixLogger.Info(description, "LogIndexPath: " + logIndexFilePath + " Found.");
            }
            else
            {
                WixLogger.Error($"{description}: LogIndexPath: {logIndexFilePath} not found.");
            }
        }

        private void LogMessage(string source, string message)
        {
            WixLogger.Info(source, message);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #endregion
    }
}
