using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CommonNetLib.Logging.Type;
using InstallerNetLib.Logging.Output;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerNetLib.Logging
{
    /// <summary>
    /// The session log that the installer processes and the custom actions share: each line is
    /// appended to the daily file in the log folder, opened shared, and inside a custom action also
    /// written to the Windows Installer session. The threads of one process take turns at the lock,
    /// the processes at a lock on one byte far past the file's end, which no reader touches.
    /// </summary>
    public static class SessionLogger
    {
        public static string LogFilePath { get; private set; }

        /// <summary>
        /// Set by a custom action to write into its installer session as well.
        /// </summary>
        public static Session Session
        {
            set => _sessionLogOutput.Session = value;
        }

        public static void SetLogFolder(string logFolderPath)
        {
            LogFilePath = Path.Combine(logFolderPath, $"daltelix_{DateTime.Now:yyyy-MM-dd}.log");
        }

        public static void Print(string msg) => Write(LogMsgType.Info2, msg);
        public static void Info(string msg) => Write(LogMsgType.Info, msg);
        public static void Debug(string msg) => Write(LogMsgType.Debug, msg);
        public static void Warning(string msg) => Write(LogMsgType.Info, "Warning: " + msg);
        public static void Error(string msg) => Write(LogMsgType.Fatal, msg);
        public static void Exception(string msg) => Write(LogMsgType.Exception, msg);
        public static void Exception(string msg, Exception exception) => Write(LogMsgType.Exception, msg + " " + WixLogger.GetStringAsOneLineString(exception?.ToString()));

        private static void Write(LogMsgType type, string msg)
        {
            if (!WixLogger.IsLogged(type))
            {
                return;
            }
            _sessionLogOutput.Write(null, type, msg);
            if (LogFilePath == null)
            {
                return;
            }
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{Process.GetCurrentProcess().Id}] {_sessionLogOutput.Formatter.Format(null, type, msg)}{Environment.NewLine}";
            lock (_lockObject)
            {
                try
                {
                    using (var stream = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    using (var writer = new StreamWriter(stream))
                    {
                        LockAgainstOtherProcesses(stream);
                        stream.Seek(0, SeekOrigin.End);
                        writer.Write(line);
                        writer.Flush();
                        stream.Unlock(ProcessLockPosition, 1);
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The line is lost, the installation goes on.
                }
            }
        }

        /// <summary>
        /// Waits while another process appends; after the last attempt the IOException is thrown.
        /// </summary>
        private static void LockAgainstOtherProcesses(FileStream stream)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    stream.Lock(ProcessLockPosition, 1);
                    return;
                }
                catch (IOException) when (attempt < LockAttempts)
                {
                    Thread.Sleep(10);
                }
            }
        }

        private const long ProcessLockPosition = long.MaxValue - 1;
        private const int LockAttempts = 100;
        private static readonly SessionLogOutput _sessionLogOutput = new SessionLogOutput(null);
        private static readonly object _lockObject = new object();
    }
}
