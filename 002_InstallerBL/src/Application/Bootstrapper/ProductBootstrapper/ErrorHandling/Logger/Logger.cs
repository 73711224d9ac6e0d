/*
 * Implements ILogger by forwarding plain and source-tagged messages to WixLogger.Info and errors
 * to WixLogger.Error. The constructor builds a LoggerErrorMessageEndpoint around this instance, so
 * the endpoint's output comes back through these same methods.
 */
using InstallerInterfacesNetLib.Logger;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger
{


    public class Logger : ILogger
    {
        public Logger()
        {
            ErrorMessageEndpoint = new LoggerErrorMessageEndpoint(this);
        }

        #region Private Properties
        private LoggerErrorMessageEndpoint ErrorMessageEndpoint { get; set; }
        #endregion

        #region Public Methods
        public void Print(string msg)
        {
            WixLogger.Info(msg);
        }

        public void Print(string source, string msg)
        {
            WixLogger.Info(source, msg);
        }
        #endregion

        public void Error(string msg)
        {
            WixLogger.Error(msg);
        }
    }


}
