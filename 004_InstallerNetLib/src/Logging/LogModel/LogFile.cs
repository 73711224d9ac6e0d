/*
 * Models one log file on disk as a chain of byte ranges, with one LogFileIndex per installer run,
 * each tied to the LogIndex that numbers that run. AddIndex appends a range that starts where the
 * previous one ended and remembers it as LastLogFileIndex, so ranges have to be added in file
 * order. To archive a run, WriteLogFileToArchive finds the range whose run number matches, copies
 * those bytes to a temp file, adds that file to the zip under a name made unique through the
 * caller's counter dictionary, and then deletes the temp file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using InstallerNetLib.Helpers;
using CommonNetLib.Common;

namespace InstallerNetLib.Logging.LogModel
{
    [Serializable]
    public class LogFile
    {
        #region constructors

        /// <summary>
        /// FileSize is read once here and is not refreshed as the file grows. It is 0 when the path
        /// is null or empty, or when the file is missing.
        /// </summary>
        public LogFile(string filePath) : this()
        {
            FilePath = filePath;
            FileSize = LogFileIndex.GetFileSize(filePath);
        }

        public LogFile()
        {
            LogFileIndexes = new List<LogFileIndex>();
        }

        #endregion

        #region properties

        public string FilePath { get; set; }

        public long FileSize { get; set; }

        public List<LogFileIndex> LogFileIndexes { get; set; }

        public LogFileIndex LastLogFileIndex { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Write log file info given the log file index to a ZipStorer archive (zip file). File info for a single log file may
        /// contain many file indexes each of which identify a portion of the whole log file that contains a 
        /// start and end position. 
        /// </summary>
        /// <param name="logDestinationDirectory"></param>
        /// <param name="archive"></param>
        /// <param name="filenameCounters"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool WriteLogFileToArchive(string logDestinationDirectory, ZipStorer archive,
            Dictionary<string, int> filenameCounters, LogIndex index)
        {
            bool bRet = false;
            // When the log file is missing or no run is given, nothing is written and false is
            // returned.
            if (Exists() && (index != null))
            {
                FileInfo fiSourceLogFile = new FileInfo(FilePath);
                // Path.GetTempFileName creates an empty file, so if the range turns out to be
                // empty the copy writes nothing and a zero-byte entry is still archived.
                string tempFile = GetTempFileName(logDestinationDirectory);
                DirHelper.MakeSureDirectoryExists(logDestinationDirectory);
                // Ranges are matched by run number (LogIndex.Index), not by object identity, and
                // the first match wins.
                LogFileIndex logFileIndex = GetLogFileIndex(index.Index);
                if (logFileIndex != null)
                {
                    logFileIndex.CopyIndexContent(FilePath, tempFile);
                    string filename = GetUniqueFilename(fiSourceLogFile.Name, filenameCounters);
                    LogMessageGeneratedFilename(MethodBase.GetCurrentMethod()?.Name, fiSourceLogFile, filename);
                    // The zip entry takes the source log's last write time, not the time of the
                    // temp copy.
                    WriteFileToZipArchive(archive, tempFile, filename, fiSourceLogFile.LastWriteTime);
                    DeleteTempFile(tempFile);
                    bRet = true;
                }
                else
                {
                    LogMessageLogFileIndexIsNull(MethodBase.GetCurrentMethod()?.Name, index);
                }
            }
            return bRet;
        }

        /// <summary>
        /// The dictionary is shared across calls and counts repeats of each original name. The
        /// first "setup.log" is stored with a count of 0 and kept as is, the second becomes
        /// "setup_1.log" with a count of 1, and the third becomes "setup_2.log". With a null
        /// dictionary the name is returned unchanged.
        /// </summary>
        private string GetUniqueFilename(string filename, Dictionary<string, int> filenameCounters)
        {
            string retVal = filename;
            if (filenameCounters != null)
            {
                int numberOfDuplicates;
                if (filenameCounters.TryGetValue(filename, out numberOfDuplicates))
                {
                    // put sequence number + 1 into filename (increments so we get filename_2.zip to indicate a 2nd unique
                    // filename_1.zip.
                    retVal = AddIndexToFilename(filename, (numberOfDuplicates + 1));
                    // update sequence number
                    filenameCounters[filename] = ++numberOfDuplicates;
                }
                else
                {
                    filenameCounters.Add(filename, 0);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Inserts the number before the last dot, so "setup.log" with 2 gives "setup_2.log". A
        /// null or empty name, a name with no dot, or one whose last dot is at position 0 or 1
        /// (such as ".log") comes back unchanged.
        /// </summary>
        private string AddIndexToFilename(string filename, int index)
        {
            string retVal = filename;
            if (!string.IsNullOrEmpty(filename))
            {
                int filenameExtensionIndex = filename.LastIndexOf('.');
                if (filenameExtensionIndex > 1)
                {
                    string filenameNoExt = filename.Substring(0, filenameExtensionIndex);
                    string filenameExt = filename.Substring(filenameExtensionIndex);
                    retVal = $"{filenameNoExt}_{index}{filenameExt}";
                }
            }
            return retVal;

        }

        /// <summary>
        /// Exceptions from opening the temp file or writing the entry are logged and not rethrown,
        /// so the caller carries on.
        /// </summary>
        private void WriteFileToZipArchive(ZipStorer archive, string sourceFilename, string archiveFilename, DateTime modifyTime)
        {
            try
            {
                using (FileStream logFileStream = new FileStream(sourceFilename, FileMode.Open, FileAccess.Read))
                {
                    archive.AddStream(ZipStorer.Compression.Deflate, archiveFilename, logFileStream, modifyTime, string.Empty);
                }
            }
            catch (Exception e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
        }

        public bool Exists()
        {
            FileInfo fi = new FileInfo(FilePath);
            return fi.Exists;
        }

        public void Cleanup()
        {
            LogSerializer.DeleteFile(FilePath);
        }

        private LogFileIndex GetLogFileIndex(int index)
        {
            // Entries that are null or carry no LogIndex are skipped rather than causing an
            // exception.
            return LogFileIndexes.FirstOrDefault(
                fileIndex => (fileIndex?.Index != null) && (fileIndex.Index.Index == index));
        }

        /// <summary>
        /// Lists each run once, in range order. Contains compares LogIndex objects by reference,
        /// because LogIndex does not override Equals, so ranges that share one LogIndex instance
        /// count once.
        /// </summary>
        public List<LogIndex> GetListOfLogIndexes()
        {
            List<LogIndex> retVal = new List<LogIndex>();
            foreach (LogFileIndex logFileIndex in LogFileIndexes)
            {
                // add only unique LogIndex only
                if (!retVal.Contains(logFileIndex.Index))
                {
                    retVal.Add(logFileIndex.Index);
                }
            }
            return retVal;
        }

        public void DeleteAllStateFiles()
        {
            foreach (LogFileIndex logFileIndex in LogFileIndexes)
            {
                logFileIndex.DeleteAllStateFiles();
            }
        }

        /// <summary>
        /// The new range starts at the previous range's EndPosition, or at 0 for the first range;
        /// for example, after a range ending at 4096 the next starts at 4096. LastLogFileIndex is
        /// updated after the Add so the next call chains from this range. Returns false only when
        /// the list is null.
        /// </summary>
        public bool AddIndex(LogIndex index)
        {
            bool bRetVal = false;
            if (LogFileIndexes != null)
            {
                LogFileIndex logFileIndex = new LogFileIndex(FilePath, LastLogFileIndex, index);
                LogFileIndexes.Add(logFileIndex);
                LastLogFileIndex = logFileIndex;
                bRetVal = true;
            }
            return bRetVal;
        }
        #endregion

        #region helpers
        private string GetTempFileName(string logDestinationDirectory)
        {
            return Path.GetTempFileName();
        }

        private void DeleteTempFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        private void LogMessageLogFileIndexIsNull(string methodName, LogIndex index)
        {
            WixLogger.Error($"{GetClassMethodInfo(methodName)}: LogFile: {FilePath} " +
                            $"EndPosition: logFileIndex with index {index.Index} not found. Index info: {index}");
        }

        private void LogMessageGeneratedFilename(string methodName, FileInfo fileInfo, string uniqueFilename)
        {
            WixLogger.Info(
                $"{GetClassMethodInfo(methodName) ?? ""}",
                $"Generated unique filename. Org.Filename= '{fileInfo.Name}' uniqueFilename= '{uniqueFilename}' " +
                $"FilePath = '{FilePath}' Size={FileSize} Length={fileInfo.Length} LastWriteTime= '{fileInfo.LastWriteTime}'");
        }

        private void LogException(string methodName, Exception e)
        {
            string methodInfo = GetClassMethodInfo(methodName);
            WixLogger.Exception($"{methodInfo}:{this}", e);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion
    }
}
