using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CommonNetLib.Logging.Output;
using CommonNetLib.Logging.Type;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging.LogModel;
using InstallerNetLib.Logging.Output;
using InstallerNetLib.PostProcessor;

namespace InstallerNetLib.Logging
{
    /// <summary>
    /// The bootstrapper's log: lines at or below LogLevel go to the Burn engine log. At the end of a
    /// run PostProcess records the log files in the state and log index files and hands them to the
    /// PostProcessor, which archives and cleans up after the installer exits.
    /// </summary>
    public static class WixLogger
    {
        #region Properties

        public static ELogLevel LogLevel { get; set; } = InstallerConstants.DefaultLogLevel;

        public static string LogArchivePath { get; set; }

        public static string ProductSetupFilePath { get; set; }

        public static bool IsProductBootstrapper { get; set; }

        public static bool IsOtherTopMostInstanceRunning { get; set; }

        public static Func<PostProcessorParameters> FindPostProcessorParameters { get; set; }

        /// <summary>
        /// "Class::Method" of the method that reads it.
        /// </summary>
        public static string CurrentSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var method = new StackFrame(1).GetMethod();
                return $"{method?.DeclaringType?.Name}::{method?.Name}";
            }
        }

        #endregion

        #region Logging

        public static void Info(string msg) => Write(null, LogMsgType.Info, msg);
        public static void Info(string source, string msg) => Write(source, LogMsgType.Info, msg);
        public static void Debug(string msg) => Write(null, LogMsgType.Debug, msg);
        public static void Debug(string source, string msg) => Write(source, LogMsgType.Debug, msg);
        public static void Print(string msg) => Write(null, LogMsgType.Info2, msg);
        public static void Print(string source, string msg) => Write(source, LogMsgType.Info2, msg);
        public static void Warning(string msg) => Write(null, LogMsgType.Info, "Warning: " + msg);
        public static void Error(string msg) => Write(null, LogMsgType.Fatal, msg);
        public static void Exception(string source, string msg) => Write(source, LogMsgType.Exception, msg);
        public static void Exception(string source, Exception exception) => Write(source, LogMsgType.Exception, GetStringAsOneLineString(exception?.ToString()));

        /// <summary>
        /// Joins the lines of a text such as a stack trace into one line.
        /// </summary>
        public static string GetStringAsOneLineString(string text)
        {
            return text == null ? string.Empty : Regex.Replace(text.Trim(), @"\s*\r?\n\s*", " | ");
        }

        /// <summary>
        /// Debug and Print lines need the detailed level, all others the standard level; None logs nothing.
        /// </summary>
        internal static bool IsLogged(LogMsgType type)
        {
            return LogLevel >= (type == LogMsgType.Debug || type == LogMsgType.Info2 ? ELogLevel.Detailed : ELogLevel.Standard);
        }

        private static void Write(string source, LogMsgType type, string msg)
        {
            if (IsLogged(type))
            {
                _output?.Write(source, type, msg);
            }
        }

        #endregion

        #region Log level conversion

        public static string ConvertToLogLevelToString(ELogLevel logLevel)
        {
            switch (logLevel)
            {
                case ELogLevel.None:
                    return InstallerConstants.LogLevelNone;
                case ELogLevel.Standard:
                    return InstallerConstants.LogLevelStandard;
                case ELogLevel.Detailed:
                    return InstallerConstants.LogLevelDetailed;
            }
            return string.Empty;
        }

        /// <summary>
        /// A text that names no level gives false and UNDEFINED.
        /// </summary>
        public static bool ConvertToLogLevelEnumeration(string logLevelString, out ELogLevel logLevel)
        {
            logLevel = ELogLevel.UNDEFINED;
            foreach (ELogLevel level in new[] { ELogLevel.None, ELogLevel.Standard, ELogLevel.Detailed })
            {
                if (string.Equals(logLevelString?.Trim(), ConvertToLogLevelToString(level), StringComparison.OrdinalIgnoreCase))
                {
                    logLevel = level;
                }
            }
            return logLevel != ELogLevel.UNDEFINED;
        }

        #endregion

        #region Lifecycle

        public static void Create(IInstallEngineWrapper installEngineWrapper)
        {
            _installEngineWrapper = installEngineWrapper;
            _output = new WixLogOutput(installEngineWrapper);
        }

        /// <summary>
        /// Deletes archives and session logs older than TotalLogDaysToKeep and notes where the session
        /// log stands, so that this run's part of it is archived.
        /// </summary>
        public static void DoPreProcessing()
        {
            DeleteOldFiles(LogArchivePath, "Installer_*_log.zip");
            DeleteOldFiles(Path.GetDirectoryName(SessionLogger.LogFilePath), "daltelix_*.log");
            _sessionLogStart = LogFileIndex.GetFileSize(SessionLogger.LogFilePath);
        }

        /// <summary>
        /// Starts a new log index: the next PostProcess writes index 1 again.
        /// </summary>
        public static void ResetLogIndex()
        {
            _logState.RefreshLogPaths();
            LogHeader.ResetLogIndex(_logState.StateFilePath);
        }

        public static void WixEngineQuit(int exitCode)
        {
            _exitCode = exitCode;
            Info(CurrentSource, $"exit code = {exitCode}");
        }

        /// <summary>
        /// The upgraded installer that was started does the post processing.
        /// </summary>
        public static void UpgradePayloadWasStarted()
        {
            _upgradePayloadWasStarted = true;
        }

        /// <summary>
        /// Writes the state and the log index and starts the PostProcessor, unless another top-most
        /// installer or an upgrade goes on; their PostProcessor then takes this run's state file too.
        /// Nothing happens before WixEngineQuit has given the exit code.
        /// </summary>
        public static void PostProcess()
        {
            if (_exitCode == null)
            {
                return;
            }
            try
            {
                var parameters = FindPostProcessorParameters?.Invoke() ?? new PostProcessorParameters();
                _logState.KeepLogAfterUninstall = parameters.KeepLogAfterUninstall;
                _logState.KeepDownloadCacheAfterInstallation = parameters.KeepDownloadCacheAfterInstallation;
                _logState.LogArchivePath = LogArchivePath;
                _logState.OriginalSourceFolder = _installEngineWrapper?.OriginalSourceFolder;
                _logState.RefreshLogPaths();

                var logIndex = LogHeader.CreateNewLogIndex(_logState.StateFilePath, IsProductBootstrapper, LogLevel, LogArchivePath, _exitCode.Value);
                AddLogFile(logIndex, _installEngineWrapper?.GetBurnVariable(InstallerVariables.WixBundleLogVariableName), 0);
                AddLogFile(logIndex, SessionLogger.LogFilePath, _sessionLogStart);
                _logState.Serialize();

                FillLogIndex(logIndex);
                LogHeader.SaveLogIndex(logIndex, _logState.StateFilePath);
                Info(CurrentSource, $"{parameters} {logIndex}");

                if (!IsOtherTopMostInstanceRunning && !_upgradePayloadWasStarted)
                {
                    StartPostProcessor(logIndex.PostProcessorPath);
                }
            }
            catch (Exception exception)
            {
                Exception(CurrentSource, exception);
            }
        }

        /// <summary>
        /// Records the part of the file this run wrote, from start to its present end.
        /// </summary>
        private static void AddLogFile(LogIndex logIndex, string filePath, long start)
        {
            if (!string.IsNullOrEmpty(filePath) && _logState.FindLogFile(filePath) == null)
            {
                var logFile = new LogFile(filePath);
                _logState.MergeLogFileListWithExistingList(logIndex, new List<LogFile> { logFile });
                logFile.LastLogFileIndex.StartPosition = start;
                logFile.LastLogFileIndex.EndPosition = logFile.FileSize;
            }
        }

        private static void FillLogIndex(LogIndex logIndex)
        {
            logIndex.TempPath = Path.GetTempPath();
            logIndex.PostProcessorPath = Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.PostProcessorExecutableFileName);
            logIndex.InstallerCompactName = InstallerVariables.InstallerCompactName;
            logIndex.InstallerBootstrapper = !IsProductBootstrapper;
            logIndex.DownloadCachePath = _installEngineWrapper?.WixBundleLayoutDirectory;
            if (_installEngineWrapper != null)
            {
                logIndex.Action = _installEngineWrapper.CommandAction;
            }

            var temporaryFileNames = new List<string>();
            var temporaryExecutableFileNames = new List<string>();
            var processTreeInfo = new ProcessTreeInfo { InstallerCompactName = logIndex.InstallerCompactName };
            ProcessTreeHelper.FindTemporaryFileNames(Process.GetCurrentProcess(), processTreeInfo, ProductSetupFilePath, ref temporaryFileNames, ref temporaryExecutableFileNames);
            temporaryFileNames.ForEach(logIndex.AddTemporaryFileName);
            temporaryExecutableFileNames.ForEach(logIndex.AddTemporaryExecutableFileName);
        }

        /// <summary>
        /// Copies the PostProcessor and the libraries it loads from this assembly's folder into the
        /// temporary folder, so that it can delete the installer's files, and starts it there.
        /// Without a PostProcessor beside this assembly nothing is copied.
        /// </summary>
        private static void StartPostProcessor(string postProcessorPath)
        {
            var sourceFolder = Path.GetDirectoryName(typeof(WixLogger).Assembly.Location) ?? string.Empty;
            var targetFolder = Path.GetDirectoryName(postProcessorPath) ?? string.Empty;
            if (!File.Exists(Path.Combine(sourceFolder, InstallerConstants.PostProcessorExecutableFileName)))
            {
                return;
            }
            foreach (var fileName in PostProcessorFileNames)
            {
                var source = Path.Combine(sourceFolder, fileName);
                if (File.Exists(source))
                {
                    File.Copy(source, Path.Combine(targetFolder, fileName), true);
                }
            }

            Info(CurrentSource, $"start '{postProcessorPath}'");
            Process.Start(new ProcessStartInfo(postProcessorPath) { UseShellExecute = false, CreateNoWindow = true, WorkingDirectory = targetFolder });
        }

        private static void DeleteOldFiles(string folder, string pattern)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in new DirectoryInfo(folder).GetFiles(pattern))
            {
                if ((DateTime.Now - file.LastWriteTime).TotalDays > InstallerConstants.TotalLogDaysToKeep)
                {
                    LogSerializer.DeleteFile(file.FullName);
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The PostProcessor and the files it needs beside it in the temporary folder.
        /// </summary>
        internal static readonly string[] PostProcessorFileNames =
        {
            InstallerConstants.PostProcessorExecutableFileName, InstallerConstants.PostProcessorPdbFileName,
            InstallerConstants.BootstrapperCoreDllFileName, InstallerConstants.BootstrapperCoreXmlFileName,
            InstallerConstants.CommonNetLibDllFileName, InstallerConstants.CommonNetLibPdbFileName,
            InstallerConstants.InstallerInterfacesDllFileName, InstallerConstants.InstallerInterfacesPdbFileName,
            InstallerConstants.InstallerBlDllFileName, InstallerConstants.InstallerBlPdbFileName,
            InstallerConstants.InstallerNetLibDllFileName, InstallerConstants.InstallerNetLibPdbFileName,
            InstallerConstants.MsWindowsInstallerDllFileName, InstallerConstants.MsWindowsInstallerXmlFileName,
            InstallerConstants.WixDllFileName
        };

        private static ILogOutput _output;
        private static IInstallEngineWrapper _installEngineWrapper;
        private static readonly LogState _logState = new LogState();
        private static long _sessionLogStart;
        private static int? _exitCode;
        private static bool _upgradePayloadWasStarted;

        #endregion
    }
}
