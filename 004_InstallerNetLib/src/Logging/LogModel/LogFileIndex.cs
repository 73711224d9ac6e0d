using System;
using System.IO;
using InstallerNetLib.Helpers;

namespace InstallerNetLib.Logging.LogModel
{
    /// <summary>
    /// Tracks a single file index (e.g., single installer execution contained in a single byte offset within the file or stretch of the file).
    /// </summary>
    [Serializable]
    public class LogFileIndex
    {
        #region constructors 

        /// <summary>
        /// filePath is not stored. Each portion begins where the previous one ended, and
        /// EndPosition stays 0 until the caller sets it (WixLogger sets it to the file's end).
        /// </summary>
        public LogFileIndex(string filePath, LogFileIndex lastLogFileIndex, LogIndex index)
        {
            Index = index;
            // For example, if the previous portion ends at 4096, StartPosition is 4096.
            StartPosition = (lastLogFileIndex == null) ? 0 : lastLogFileIndex.EndPosition;
            EndPosition = 0;
        }

        public LogFileIndex()
        {}
        #endregion

        #region properties

        public long StartPosition { get; set; }

        public long EndPosition { get; set; }

        public LogIndex Index { get; set; }


        #endregion

        #region methods

        /// <summary>
        /// Returns 0 for a null, empty or missing path instead of throwing.
        /// </summary>
        public static long GetFileSize(string filePath)
        {
            long retVal = 0;
            if (!string.IsNullOrEmpty(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    retVal = fileInfo.Length;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Copies the portion from StartPosition to EndPosition of the source file. Returns true when
        /// the source is missing or the portion empty, and no destination file is created in that case. Returns false only when an
        /// exception was caught.
        /// </summary>
        public bool CopyIndexContent(string sourceFilePath, string destinationFilePath)
        {
            bool bRetVal = false;
            try
            {
                if (File.Exists(sourceFilePath))
                {
                    // FileShare.ReadWrite lets this read a log that another writer still has open.
                    using (FileStream sourceFileStream = File.Open(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        if (sourceFileStream.CanRead)
                        {
                            long bytesToRead = Math.Min(EndPosition, sourceFileStream.Length) - StartPosition;
                            long startPosition = StartPosition;
                            if (bytesToRead > 0)
                            {
                                using (FileStream destinationStream = File.Open(destinationFilePath, FileMode.Create,
                                    FileAccess.ReadWrite))
                                {
                                    CopyFromSourceToDestinationStream(sourceFileStream, startPosition, bytesToRead,
                                        destinationStream);
                                }
                            }
                        }
                    }
                }
                bRetVal = true;
            }
            catch (Exception)
            {
            }
            return bRetVal;
        }

        public void DeleteAllStateFiles()
        {
            Index?.DeleteAllStateFiles();
        }

        private void CopyFromSourceToDestinationStream(Stream sourceFileStream, long startPosition, long bytesToRead,
            Stream destinationFileStream)
        {
            // The buffer is 1 MiB, and ReadChunkOfBytes is passed the same size so a single read
            // stays within it.
            byte[] buffer = new byte[1048576];
            int totalBytesRead = 0;
            int numBytesRead = 0;
            sourceFileStream.Seek(startPosition, SeekOrigin.Begin);
            numBytesRead = ReadChunkOfBytes(bytesToRead, 1048576, sourceFileStream, buffer, ref totalBytesRead);
            // A read that returns 0 bytes ends the copy.
            while (numBytesRead > 0)
            {
                destinationFileStream.Write(buffer, 0, numBytesRead);
                numBytesRead = ReadChunkOfBytes(bytesToRead, 1048576, sourceFileStream, buffer, ref totalBytesRead);
            }
        }

        private int ReadChunkOfBytes(long bytesToRead, long bufferSize, Stream sourceFileStream, byte[] buffer, ref int totalBytesRead)
        {
            long bytes2Read = bytesToRead - totalBytesRead;
            if (bytes2Read > bufferSize)
            {
                bytes2Read = bufferSize;
            }
            int numBytesRead = ReadBytes(sourceFileStream, buffer, bytes2Read);
            totalBytesRead += numBytesRead;
            return numBytesRead;
        }

        private int ReadBytes(Stream fileStream, byte[] buffer, long bytesToRead)
        {
            int numBytesRead = 0;
            if (fileStream != null && buffer != null)
            {
                numBytesRead = fileStream.Read(buffer, 0, (int)bytesToRead);
            }
            return numBytesRead;
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #endregion

    }
}
