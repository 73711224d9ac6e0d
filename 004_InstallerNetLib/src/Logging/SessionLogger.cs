using System;
using System.Diagnostics;
using System.IO;
using CommonNetLib.Logging.Type;
using InstallerNetLib.Logging.Formatter;
using InstallerNetLib.Logging.Output;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerNetLib.Logging
{
    /// <summary>
    /// The session log that the installer processes and the custom actions share: each line is
    /// appended to the daily file in the log folder, opened shared, and inside a custom action also
    /// written to the Windows Installer session.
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
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{Process.GetCurrentProcess().Id}] {_formatter.Format(null, type, msg)}{Environment.NewLine}";
            lock (_lockObject)
            {
                try
                {
                    using (var stream = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(line);
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The line is lost, the installation goes on.
                }
            }
        }

        private static readonly SessionFormatter _formatter = new SessionFormatter();
        private static readonly SessionLogOutput _sessionLogOutput = new SessionLogOutput(null);
        private static readonly object _lockObject = new object();
    }
}
