/*
 * Joins the state files listed in a log index and tidies up after the installer. LoadStates reads
 * and deserializes those files lazily, so every pass over them reads them again and skips any file
 * that does not load. CreateLogArchives takes the keep options from one pass. It then folds all
 * states into one empty LogState, widening each log file's portion for the index, and the merged
 * state writes the archives. The cleanup methods remove the log files named in each state, the
 * state files and the log index file, the PostProcessor files and the temporary files named in the
 * index.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Logging.LogModel;
using InstallerNetLib.PostProcessor;

namespace InstallerNetLib.Logging
{
    /// <summary>
    /// Joins the state files of all installer processes of a log index into one state, archives
    /// the log files and removes what the installer left behind.
    /// </summary>
    public class WixLoggerMerger : IWixLoggerMerger
    {
        public void CreateLogArchives(LogIndex logIndex, out bool keepLogAfterUninstall, out bool keepDownloadCacheAfterInstallation)
        {
            // This is a pass over the state files of its own, so the method reads each state file
            // twice.
            FindKeepOptions(logIndex, out keepLogAfterUninstall, out keepDownloadCacheAfterInstallation);
            var merged = new LogState();
            foreach (var state in LoadStates(logIndex))
            {
                MergeState(merged, state, logIndex);
            }
            merged.CreateLogArchives(logIndex);
        }

        public void FindKeepOptions(LogIndex logIndex, out bool keepLogAfterUninstall, out bool keepDownloadCacheAfterInstallation)
        {
            // The defaults of a new PostProcessorParameters stay in force when the index has no
            // state file that loads.
            var parameters = new PostProcessorParameters();
            keepLogAfterUninstall = parameters.KeepLogAfterUninstall;
            keepDownloadCacheAfterInstallation = parameters.KeepDownloadCacheAfterInstallation;
            foreach (var state in LoadStates(logIndex))
            {
                // The last process's settings count.
                keepLogAfterUninstall = state.KeepLogAfterUninstall;
                keepDownloadCacheAfterInstallation = state.KeepDownloadCacheAfterInstallation;
            }
        }

        public void CleanupLogFiles(LogIndex logIndex)
        {
            foreach (var state in LoadStates(logIndex))
            {
                state.CleanupLogFiles();
            }
        }

        public void CleanupStateFiles(LogIndex logIndex)
        {
            // The log index file is taken from the temporary post-processor folder, not from any
            // path in logIndex.
            logIndex.DeleteAllStateFiles();
            LogHeader.CleanupLogIndexFile(Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.LogIndexFilename));
        }

        /// <summary>
        /// The running PostProcessor cannot delete itself; the deleter leaves it for the next reboot.
        /// </summary>
        public void DeletePostProcessorFromTempFolder(string path)
        {
            var deleter = new InstallFileDeleter();
            foreach (var fileName in WixLogger.PostProcessorFileNames)
            {
                deleter.DeleteFileForced(Path.Combine(path, fileName));
            }
        }

        public void DeleteTempFiles(LogIndex logIndex)
        {
            var deleter = new InstallFileDeleter();
            // A null list counts as empty, so an index with only one of the two lists still has
            // that list deleted.
            var fileNames = (logIndex.TemporaryFileNames ?? new List<string>()).Concat(logIndex.TemporaryExecutableFileNames ?? new List<string>());
            foreach (var fileName in fileNames)
            {
                // Without a TempPath the names are taken as relative to the system's temp folder.
                deleter.DeleteFileForced(Path.Combine(logIndex.TempPath ?? Path.GetTempPath(), fileName));
            }
        }

        /// <summary>
        /// A file whose Deserialize reports failure, or that yields a null state, is passed over
        /// without a stop.
        /// </summary>
        private static IEnumerable<LogState> LoadStates(LogIndex logIndex)
        {
            foreach (var stateFile in logIndex.StateFiles ?? new List<string>())
            {
                if (LogState.Deserialize(stateFile, out var state) && state != null)
                {
                    yield return state;
                }
            }
        }

        /// <summary>
        /// A log file that several processes wrote gets one portion for the index, reaching from the
        /// first start to the last end.
        /// </summary>
        private static void MergeState(LogState merged, LogState state, LogIndex logIndex)
        {
            // After this call the merged list must hold a file for each path in state.LogFiles,
            // with a portion for logIndex.Index; First on the next lines throws otherwise.
            merged.MergeLogFileListWithExistingList(logIndex, state.LogFiles);
            foreach (var logFile in state.LogFiles)
            {
                var portion = logFile.LogFileIndexes.FirstOrDefault(i => i.Index?.Index == logIndex.Index);
                var target = merged.FindLogFile(logFile.FilePath).LogFileIndexes.First(i => i.Index?.Index == logIndex.Index);
                // The comparison is by reference: when the merge took over this very portion,
                // nothing is left to widen. Example: target 100–500 and portion 50–300 give
                // 50–500.
                if (portion != null && portion != target)
                {
                    target.StartPosition = System.Math.Min(target.StartPosition, portion.StartPosition);
                    target.EndPosition = System.Math.Max(target.EndPosition, portion.EndPosition);
                }
            }
        }
    }
}
