/*
 * Keeps one LogIndex per installer state directory, stored as an XML file named by
 * InstallerConstants.LogIndexFilename beside the state file. CreateNewLogIndex and
 * SaveStateFileUnderCurrentLogIndex load that file, add the state file path and write it back
 * while holding a static lock; when the file cannot be read they create a fresh LogIndex numbered
 * 1. LogIndex records the run number with a start time for each number, the state files, temporary
 * files, archive path, log level, exit code and related paths, and it can delete the state files
 * it lists. A path with no directory part yields an empty index path, so reads and writes fail
 * inside LogSerializer, which returns false instead of throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using InstallerNetLib.Definitions;

namespace InstallerNetLib.Logging.LogModel
{
    [Serializable]
    public static class LogHeader
    {
        #region Methods

        /// <summary>
        /// Create or update the log index file with the state file, the exit code, the log level
        /// and the log archive file name.
        /// </summary>
        /// <param name="stateFilePath"></param>
        /// <param name="isProductBootstrapper"></param>
        /// <param name="logLevel"></param>
        /// <param name="logArchivePath"></param>
        /// <param name="exitCode"></param>
        public static LogIndex CreateNewLogIndex(string stateFilePath, bool isProductBootstrapper, ELogLevel logLevel, string logArchivePath, int exitCode)
        {
            LogIndex index;
            string logIndexFilepath = GetLogIndexFilePath(stateFilePath);
            lock (_lockObject)
            {
                // The loaded index keeps its number and times; only the state file is added, and a
                // path already listed is ignored.
                if (LogSerializer.DeserializeObjectGraph(logIndexFilepath, out index))
                {
                    index.AddStateFile(stateFilePath);
                }
                else
                {
                    index = new LogIndex(stateFilePath);
                }
                // The exit code is overwritten on every call.
                index.ExitCode = exitCode;
                // A product bootstrapper always sets the archive path and log level; any other
                // caller sets them only while no archive path is stored. For example, if a first
                // call stored "a.zip", a later non-product call with "b.zip" keeps "a.zip" and the
                // earlier log level.
                if (isProductBootstrapper || string.IsNullOrEmpty(index.LogArchivePath))
                {
                    index.LogArchivePath = logArchivePath;
                    index.LogLevel = logLevel;
                }
                // SerializeObjectGraph deletes the old file before writing, and a failed write is
                // not reported here; the in-memory index is returned either way.
                LogSerializer.SerializeObjectGraph(logIndexFilepath, index);
            }
            return index;
        }

        /// <summary>
        /// Save/Update the latest state file name at the end of the log index file.
        /// </summary>
        /// <param name="stateFilePath"> The file path to the state file</param>
        public static LogIndex SaveStateFileUnderCurrentLogIndex(string stateFilePath)
        {
            LogIndex index;
            string logIndexFilepath = GetLogIndexFilePath(stateFilePath);
            lock (_lockObject)
            {
                if (LogSerializer.DeserializeObjectGraph(logIndexFilepath, out index))
                {
                    index.AddStateFile(stateFilePath);
                }
                else
                {
                    index = new LogIndex(stateFilePath);
                }
                LogSerializer.SerializeObjectGraph(logIndexFilepath, index);
            }
            return index;
        }

        /// <summary>
        /// Writes the given index as is, replacing the file, and does not take _lockObject.
        /// </summary>
        public static void SaveLogIndex(LogIndex logIndex, string stateFilePath)
        {
            string logIndexFilepath = GetLogIndexFilePath(stateFilePath);
            LogSerializer.SerializeObjectGraph(logIndexFilepath, logIndex);
        }

        /// <summary>
        /// Load the log index file that lies in the directory of the given path.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="logIndex"></param>
        /// <returns></returns>
        public static bool LoadLogIndex(string path, out LogIndex logIndex)
        {
            // Only the directory of path is used, so any file path in the state directory works.
            // Returns false with a null index when the file is missing or cannot be read.
            return LogSerializer.DeserializeObjectGraph(GetLogIndexFilePath(path), out logIndex);
        }

        public static void CleanupLogIndexFile(string stateFilePath)
        {
            LogSerializer.DeleteFile(GetLogIndexFilePath(stateFilePath));
        }

        /// <summary>
        /// For "C:\State\run.xml" the result is "C:\State" combined with LogIndexFilename. A null
        /// path, a bare file name or a root such as "C:\" gives an empty string.
        /// </summary>
        private static string GetLogIndexFilePath(string stateFilePath)
        {
            string filepath = string.Empty;
            if (stateFilePath != null)
            {
                string directory = Path.GetDirectoryName(stateFilePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    filepath = Path.Combine(directory, InstallerConstants.LogIndexFilename);
                }
            }

            return filepath;
        }

        /// <summary>
        /// Reset the log index file.
        /// </summary>
        /// <param name="stateFilePath">The current state file path.</param>
        public static void ResetLogIndex(string stateFilePath)
        {
            // Deletes the same file as CleanupLogIndexFile.
            LogSerializer.DeleteFile(GetLogIndexFilePath(stateFilePath));
        }

        #endregion

        #region Fields
        /// <summary>
        /// Serializes the load, modify and save steps of the two updating methods across threads of
        /// this process.
        /// </summary>
        private static object _lockObject = new Object();
        #endregion
    }

    /// <summary>
    /// Maintains a numeric index where each index is an instance of an installer being run from the point
    /// in time it is started until it has exited. Typically an index is created each time the installer
    /// runs, but in some cases, such as a restart of the installer, it may be the same index, typically
    /// when the log file gets locked.
    /// </summary>
    [Serializable]
    public class LogIndex
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer creates instances through this constructor, so Index stays 0 and the lists
        /// stay null unless the XML supplies them or an Add method creates them.
        /// </summary>
        public LogIndex()
        {
            PostProcessorPath = string.Empty;
        }

        /// <summary>
        /// A new run gets number 1 and has its start time stored as the first IndexDateTimes entry,
        /// so entry Index-1 always holds the start time of run Index.
        /// </summary>
        public LogIndex(string stateFilePath)
        {
            Index = 1;
            LogDateTime = DateTime.Now;
            AddIndexDateTime(LogDateTime);
            AddStateFile(stateFilePath);
        }

        #endregion

        #region Properties
        public int Index { get; set; }

        public DateTime LogDateTime { get; set; }

        public List<string> StateFiles { get; set; }

        public List<DateTime> IndexDateTimes { get; set; }

        public string TempPath { get; set; }

        public string PostProcessorPath { get; set; }

        public string InstallerCompactName { get; set; }

        public List<string> TemporaryFileNames { get; set; }

        public List<string> TemporaryExecutableFileNames { get; set; }

        public ELogLevel LogLevel { get; set; }

        /// <summary>
        /// True once TempPath holds text that is not just whitespace.
        /// </summary>
        public bool IsInitialized => !string.IsNullOrWhiteSpace(TempPath);

        /// <summary>
        /// Both lists must be non-null; if either one is null the result is false, even when the
        /// other has entries.
        /// </summary>
        public bool IsTemporaryFilesFound
        {
            get
            {
                bool bRetVal = false;
                if (TemporaryFileNames != null && TemporaryExecutableFileNames != null)
                {
                    if (TemporaryFileNames.Count > 0 || TemporaryExecutableFileNames.Count > 0)
                        bRetVal = true;
                }
                return bRetVal;
            }
        }

        public Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction Action { get; set; }

        public string LogArchivePath { get; set; }

        public string DownloadCachePath { get; set; }

        public bool InstallerBootstrapper { get; set; }

        public int ExitCode { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a dump that spans several lines: each list that is present ends with a line
        /// break, and null strings print as null.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"Index = {Index} ");
            sb.Append($"LogDateTime = {LogDateTime} ");

            sb.Append(StateFiles != null ? $"StateFiles.Count = {StateFiles.Count} " : "StateFiles = null ");
            if (StateFiles != null)
                sb.AppendLine("StateFiles: " + ListToString(StateFiles));

            sb.Append(IndexDateTimes != null ? $"IndexDateTimes.Count = {IndexDateTimes.Count} " : "IndexDateTimes = null ");
            if (IndexDateTimes != null)
            {
                sb.Append("IndexDateTimes: ");
                foreach (DateTime aDateTime in IndexDateTimes)
                {
                    sb.Append($"\"{aDateTime}\" ");
                }
                sb.AppendLine();
            }

            sb.Append("TempPath = " + (TempPath ?? "null") + " ");
            sb.Append("PostProcessorPath = " + (PostProcessorPath ?? "null") + " ");
            sb.Append("InstallerCompactName = " + (InstallerCompactName ?? "null") + " ");
            if (TemporaryFileNames != null)
                sb.AppendLine("TemporaryFileNames: " + ListToString(TemporaryFileNames));

            if (TemporaryExecutableFileNames != null)
                sb.AppendLine("TemporaryExecutableFileNames: " + ListToString(TemporaryExecutableFileNames));

            sb.Append($"Action = {Action} ");
            sb.Append("LogArchivePath = " + (LogArchivePath ?? "null") + " ");
            sb.Append("DownloadCachePath = " + (DownloadCachePath ?? "null") + " ");
            sb.Append($"InstallerBootstrapper = {InstallerBootstrapper} ");
            sb.Append($"ExitCode = {ExitCode} ");

            return sb.ToString();
        }

        public string FindTemporaryFileNamesAsOneString()
        {
            return TemporaryFileNames != null ? ListToString(TemporaryFileNames) : string.Empty;
        }

        public string FindTemporaryExecutableFileNamesAsOneString()
        {
            return TemporaryExecutableFileNames != null ? ListToString(TemporaryExecutableFileNames) : string.Empty;
        }

        private string ListToString(List<string> list)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string str in list)
            {
                sb.Append("\"" + (str != null ? $"{str}" : "null") + "\" ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keeps IndexDateTimes in step with Index: moving from 2 to 3 appends the current time as
        /// the third entry.
        /// </summary>
        public void IncrementIndex()
        {
            ++Index;
            LogDateTime = DateTime.Now;
            AddIndexDateTime(LogDateTime);
        }

        public void AddIndexDateTime(DateTime datetime)
        {
            if (IndexDateTimes == null)
                IndexDateTimes = new List<DateTime>();
            IndexDateTimes.Add(datetime);
        }

        /// <summary>
        /// The index is 1-based, so with three stored times, index 3 reads entry 2. When the list
        /// is null or shorter than the index, dateTime is set to the current time and false is
        /// returned.
        /// </summary>
        public bool GetDateTimeOfIndex(int index, out DateTime dateTime)
        {
            bool bRetVal = false;

            if (IndexDateTimes != null)
            {
                if (IndexDateTimes.Count >= index)
                {
                    dateTime = IndexDateTimes[index - 1];
                    bRetVal = true;
                }
                else
                {
                    dateTime = DateTime.Now;
                }
            }
            else
            {
                dateTime = DateTime.Now;
            }

            return bRetVal;
        }

        /// <summary>
        /// Creates the list on first use and skips null, empty and already listed paths. The check
        /// is an exact, case-sensitive string match, so "C:\A" and "c:\a" are both kept.
        /// </summary>
        public void AddStateFile(string stateFilePath)
        {
            if (StateFiles == null)
            {
                StateFiles = new List<string>();
            }

            if (!string.IsNullOrEmpty(stateFilePath) && !StateFiles.Contains(stateFilePath))
            {
                StateFiles.Add(stateFilePath);
            }
        }

        /// <summary>
        /// Follows the same rules as AddStateFile, applied to the temporary file list.
        /// </summary>
        public void AddTemporaryFileName(string temporaryFilename)
        {
            if (TemporaryFileNames == null)
            {
                TemporaryFileNames = new List<string>();
            }

            if (!string.IsNullOrEmpty(temporaryFilename) && !TemporaryFileNames.Contains(temporaryFilename))
            {
                TemporaryFileNames.Add(temporaryFilename);
            }
        }

        /// <summary>
        /// Follows the same rules as AddStateFile, applied to the temporary executable list.
        /// </summary>
        public void AddTemporaryExecutableFileName(string temporaryExecutableFileName)
        {
            if (TemporaryExecutableFileNames == null)
            {
                TemporaryExecutableFileNames = new List<string>();
            }

            if (!string.IsNullOrEmpty(temporaryExecutableFileName) && !TemporaryExecutableFileNames.Contains(temporaryExecutableFileName))
            {
                TemporaryExecutableFileNames.Add(temporaryExecutableFileName);
            }
        }

        /// <summary>
        /// Deletes each listed state file from disk but leaves the StateFiles list unchanged.
        /// </summary>
        public void DeleteAllStateFiles()
        {
            if (StateFiles != null)
            {
                foreach (string stateFile in StateFiles)
                {
                    LogSerializer.DeleteFile(stateFile);
                }
            }
        }

        #endregion
    }
}
