/*
 * Keeps the list of log files written by one process, tags each file with the log indexes
 * (sessions) it belongs to, and packs them into zip archives. Files enter through
 * MergeLogFileListWithExistingList, which merges by file path and attaches the index.
 * RefreshLogPaths must run before Serialize, since it alone sets StateFilePath, a per-process XML
 * file in the temporary PostProcessor folder. CreateLogArchives gathers the distinct indexes
 * across all files and writes one zip per index, with each LogFile adding its own entries. One
 * filename-counter dictionary is shared by every archive in a call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using CommonNetLib.Common;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;

namespace InstallerNetLib.Logging.LogModel
{
    [Serializable]
    public class LogState
    {
        /// <summary>
        /// Stamps the new state with the current process id and local time and starts with an empty
        /// file list.
        /// </summary>
        public LogState()
        {
            LogFiles = new List<LogFile>();
            ProcessId = Process.GetCurrentProcess().Id;
            CreateTime = DateTime.Now;
        }

        public DateTime CreateTime { get; set; }

        public string LogArchivePath { get; set; }

        public string StateFilePath { get; set; }

        public int ProcessId { get; set; }

        public List<LogFile> LogFiles { get; set; }

        public string OriginalSourceFolder { get; set; }

        public bool KeepLogAfterUninstall { get; set; }

        public bool KeepDownloadCacheAfterInstallation { get; set; }

        public void RefreshLogPaths()
        {
            StateFilePath = FindStateFilePath();
        }

        /// <summary>
        /// Searches for existing file entry at a certain path. If the file path is found in later stage of the Engine,
        /// all file information is updated. If a new UI is started, the log state is read back and used further.
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <returns>The log file found with the requested file path, otherwise null</returns>
        public LogFile FindLogFile(string filePath)
        {
            // Matching ignores case and surrounding whitespace, so " C:\Log\A.txt" matches
            // "c:\log\a.txt"; a null filePath or a stored null FilePath throws
            // NullReferenceException.
            return LogFiles.FirstOrDefault(logFile => logFile.FilePath.ToLower().Trim().Equals(filePath.ToLower().Trim()));
        }


        private string FindIndexLogArchiveFilename(LogIndex index, DateTime referenceDateTime)
        {
            // Gives names such as Installer_yyyy-MM-dd_HHmmss_3_log.zip for index 3; a null index
            // puts "null" in the index slot.
            return string.Format("Installer_{0:yyyy-MM-dd_HHmmss}_{1}_log.zip", referenceDateTime, index?.Index.ToString() ?? "null");
        }

        private LogIndex FindLogIndex(List<LogIndex> logIndexes, int index)
        {
            return logIndexes.FirstOrDefault(logIndex => logIndex.Index == index);
        }

        /// <summary>
        /// Builds the union of indexes over all files, keeping the first LogIndex seen for each
        /// Index number; the lookup is a linear search.
        /// </summary>
        private List<LogIndex> FindListOfLogIndexes()
        {
            var result = new List<LogIndex>();
            foreach (var logFile in LogFiles)
            {
                var logIndexes = logFile.GetListOfLogIndexes();
                foreach (var logIndex in logIndexes)
                {
                    if (FindLogIndex(result, logIndex.Index) == null)
                    {
                        result.Add(logIndex);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The folder is created and granted FullControl only when it is missing; the name uses the
        /// running process id, not the ProcessId property, e.g. Log_1234_state.xml.
        /// </summary>
        private string FindStateFilePath()
        {
            var processDataPath = InstallerVariables.TemporaryPostProcessorFolder;
            if (!Directory.Exists(processDataPath))
            {
                DirHelper.MakeSureDirectoryExists(processDataPath);
                FileSystem.FileAccessRightsHelper.AddAccessRightsToDirectory(processDataPath, FileSystemRights.FullControl);
            }
            return Path.Combine(processDataPath, string.Format("Log_{0}_state.xml", Process.GetCurrentProcess().Id));
        }

        public string FindLogArchiveFolder(string logArchivePath)
        {
            var result = logArchivePath;
            // A null or empty path falls back to DefaultLogFolderPath, which creates that folder
            // and throws ArgumentException when no installer compact name is available.
            if (string.IsNullOrEmpty(logArchivePath))
            {
                result = InstallerVariables.DefaultLogFolderPath;
            }
            return result;
        }

        private string FindSessionFilename(string logArchivePath, LogIndex logIndex, LogIndex referenceLogIndex)
        {
            // Without an index the current time is used; otherwise the reference index supplies
            // the time for that index number through its out parameter.
            var referenceDateTime = DateTime.Now;
            if (logIndex != null)
            {
                referenceLogIndex.GetDateTimeOfIndex(logIndex.Index, out referenceDateTime);
            }
            string filename = FindIndexLogArchiveFilename(logIndex, referenceDateTime);
            return Path.Combine(logArchivePath, filename);
        }

        public int CreateLogArchives(LogIndex logIndex)
        {
            // Returns the number of files written, not the success flag; the flag is only logged.
            var result = WriteArchiveFilesToPath(logIndex, out var numberOfFilesWrittenToArchive);
            LogMessageCreateArchive(MethodBase.GetCurrentMethod()?.Name, logIndex, numberOfFilesWrittenToArchive, result);
            return numberOfFilesWrittenToArchive;
        }

        private bool WriteArchiveFilesToPath(LogIndex referenceLogIndex, out int numberOfFilesWrittenToArchive)
        {
            // Starts true and is ANDed per archive, so one failed archive makes the whole result
            // false; an exception stops the remaining archives, is logged, and keeps the result
            // gathered so far.
            var result = true;
            numberOfFilesWrittenToArchive = 0;
            // Shared across every archive of this call and handed to each LogFile.
            var filenameCounters = new Dictionary<string, int>();
            try
            {
                string logArchivePath = referenceLogIndex.LogArchivePath;
                logArchivePath = FindLogArchiveFolder(logArchivePath);
                DirHelper.MakeSureDirectoryExists(logArchivePath);

                foreach (var logIndex in FindListOfLogIndexes())
                {
                    string logArchiveFilename = FindSessionFilename(logArchivePath, logIndex, referenceLogIndex);
                    result &= WriteArchiveFileToPath(logArchiveFilename, logArchivePath, ref numberOfFilesWrittenToArchive, filenameCounters, logIndex);
                }
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
            return result;
        }

        private bool WriteArchiveFileToPath(string logArchiveFilename, string logArchivePath, ref int numberOfFilesWrittenToArchive, Dictionary<string, int> filenameCounters, LogIndex logIndex)
        {
            var result = false;
            // Checked before opening, because OpenOrCreate creates the file and it would then
            // always look existing; this decides between creating a new zip and appending to an
            // old one.
            var fileExists = new FileInfo(logArchiveFilename).Exists;

            using (var stream = new FileStream(logArchiveFilename, FileMode.OpenOrCreate))
            {
                if (stream.CanWrite)
                {
                    using (var archive = OpenArchive(stream, fileExists))
                    {
                        numberOfFilesWrittenToArchive += WriteLogFilesToArchive(logArchivePath, archive, filenameCounters, logIndex);
                    }
                    // Counts as success once the stream is writable, even if no file was added.
                    result = true;
                    LogMessageArchiveCreated(MethodBase.GetCurrentMethod()?.Name, logArchiveFilename, logArchivePath);
                }
            }

            return result;
        }

        private static ZipStorer OpenArchive(FileStream stream, bool open)
        {
            // A new file gets an empty zip with an empty comment; an existing file is opened
            // read-write so new entries are appended.
            if (!open)
                return ZipStorer.Create(stream, string.Empty);
            return ZipStorer.Open(stream, FileAccess.ReadWrite);
        }

        private int WriteLogFilesToArchive(string logArchivePath, ZipStorer archive, Dictionary<string, int> filenameCounters, LogIndex logIndex)
        {
            var result = 0;
            if (LogFiles != null)
            {
                // Each LogFile decides whether it belongs to logIndex and writes itself; only true
                // results are counted.
                foreach (var logFile in LogFiles)
                {
                    var writeResult = logFile.WriteLogFileToArchive(logArchivePath, archive, filenameCounters, logIndex);
                    if (writeResult) result++;
                }
            }
            return result;
        }

        public void MergeLogFileListWithExistingList(LogIndex index, List<LogFile> logFiles)
        {
            if (logFiles != null)
            {
                foreach (var logFile in logFiles)
                {
                    AddLogFile(index, logFile);
                }
            }
        }

        private void AddLogFile(LogIndex index, LogFile logFile)
        {
            // A null index or file is ignored.
            if (index != null && logFile != null)
            {
                var existingLogFile = FindLogFile(logFile.FilePath);
                // Only files with an unknown path are added; for a known path the incoming object
                // is dropped and the stored entry receives the index instead.
                if (existingLogFile == null)
                {
                    LogFiles.Add(logFile);
                    existingLogFile = logFile;
                }
                existingLogFile.AddIndex(index);
            }
        }

        public void DeleteAllStateFiles()
        {
            if (LogFiles != null)
            {
                foreach (var fileEntry in LogFiles)
                {
                    fileEntry.DeleteAllStateFiles();
                }
            }
        }

        public void CleanupLogFiles()
        {
            if (LogFiles != null)
            {
                foreach (var logFile in LogFiles)
                {
                    logFile.Cleanup();
                }
            }
        }

        public bool Serialize()
        {
            // Writes to StateFilePath, which stays null until RefreshLogPaths has run.
            return LogSerializer.SerializeObjectGraph(StateFilePath, this);
        }

        public static bool Deserialize(string filepath, out LogState logState)
        {
            // The success flag is the return value; the restored state comes back through
            // logState.
            return LogSerializer.DeserializeObjectGraph(filepath, out logState);
        }

        private void LogMessageArchiveCreated(string methodName, string logArchiveFilename, string logArchivePath)
        {
            Logging.WixLogger.Info(GetClassMethodInfo(methodName), $@"created log archive='{logArchiveFilename}' logArchivePath='{logArchivePath}' source meta data='{StateFilePath}'");
        }

        private void LogMessageCreateArchive(string methodName, LogIndex logIndex, int numberOfFilesWrittenToArchive, bool result)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $@"Write LogArchive '{logIndex.LogArchivePath}'. NumberOfFilesWritten = {numberOfFilesWrittenToArchive} Result = {result}. LogIndex='{logIndex}'");
        }

        private void LogException(string methodName, Exception exception)
        {
            Logging.WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
