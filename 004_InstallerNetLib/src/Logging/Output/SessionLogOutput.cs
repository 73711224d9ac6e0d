using System.Collections.Generic;
using CommonNetLib.Logging.Formatter;
using CommonNetLib.Logging.Output;
using CommonNetLib.Logging.Type;
using InstallerNetLib.Logging.Formatter;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerNetLib.Logging.Output
{
    /// <summary>
    /// Sends formatted messages to the Windows Installer session log. The session may be null, and
    /// it can be replaced later through Session.
    /// </summary>
    class SessionLogOutput : ILogOutput
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session"></param>
        public SessionLogOutput(Session session)
        {
            _session = session;
            _formatter = new SessionFormatter();
        }

        #endregion

        #region Properties

        public IFormatter Formatter => _formatter;

        public string Name
        {
            get { return "Session"; }
        }

        /// <summary>
        /// Get or set Session
        /// </summary>
        public Session Session
        {
            get { return _session; }
            set { _session = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Write a log message to the installer session object using the session log function.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        /// <param name="newLine"></param>
        public void Write(string source, LogMsgType type, string msg, bool newLine = true)
        {
            string message = Formatter.Format(source, type, msg);
            // The type appears twice: once in this prefix and once inside the formatted text. When
            // the session is null the message is dropped without an error.
            _session?.Log($"{type}: {message}");
        }

        public List<string> GetUsedLogFilePaths()
        {
            // Messages go into the installer's own log, so there are no separate files to report
            // here.
            return new List<string>();
        }

        #endregion

        #region Fields

        private IFormatter _formatter;
        private Session _session;

        #endregion
    }
}
