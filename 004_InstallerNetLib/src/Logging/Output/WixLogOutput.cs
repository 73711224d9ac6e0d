/*
 * Sends log messages to the WiX bootstrapper engine log through the wrapper given at construction.
 * Each message is formatted by a WixFormatter and passed along with a WiX LogLevel chosen from the
 * message type.
 */
using CommonNetLib.Logging.Formatter;
using CommonNetLib.Logging.Output;
using CommonNetLib.Logging.Type;
using InstallerNetLib.Logging.Formatter;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerNetLib.Logging.Output
{
    class WixLogOutput : ILogOutput
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="installEngineWrapper"></param>
        public WixLogOutput(IInstallEngineWrapper installEngineWrapper)
        {
            // Write calls the wrapper without a null check, so a wrapper is required before any
            // message is written.
            _installEngineWrapper = installEngineWrapper;
            _formatter = new WixFormatter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The formatter is fixed to a WixFormatter when the output is built.
        /// </summary>
        public IFormatter Formatter => _formatter;

        public string Name
        {
            get { return "Wix"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Write a log message to the WIX engine log using engine EngineLog() function. 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        /// <param name="newLine"></param>
        public void Write(string source, LogMsgType type, string msg, bool newLine = true)
        {
            // The level and the text are computed separately from the same type. For example, a
            // Fatal message goes out at level Error with text such as "[7] FATAL: msg".
            _installEngineWrapper.EngineLog(LogTypeToWixLogLevelConverter(type), Formatter.Format(source, type, msg));
        }

        /// <summary>
        /// Debug and Info2 map to Verbose, Exception and Fatal map to Error, and Info and Timing
        /// map to Standard. Frame, and any type not listed, map to None.
        /// </summary>
        private Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel LogTypeToWixLogLevelConverter(LogMsgType logType)
        {
            Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.None;
            switch (logType)
            {
                case LogMsgType.Debug:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose;
                    break;
                case LogMsgType.Exception:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error;
                    break;
                case LogMsgType.Fatal:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error;
                    break;
                case LogMsgType.Info:
                case LogMsgType.Timing:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard;
                    break;
                case LogMsgType.Frame:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.None;
                    break;
                case LogMsgType.Info2:
                    level = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose;
                    break;
            }
            return level;
        }

        #endregion

        #region Fields

        private IFormatter _formatter;
        private IInstallEngineWrapper _installEngineWrapper;

        #endregion
    }
}
