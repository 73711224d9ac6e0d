/*
 * Routes error messages to an ILogger. ReceiveMessage first looks at the event arguments the
 * message came from: a status event is logged on its own; otherwise each inner error is written
 * either as an error or as plain information, depending on its level. Each line is prefixed with
 * class and method information that ReflectHelper builds from this type and the name of the
 * receiving method, ReceiveMessage.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerInterfacesNetLib.Logger;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Reflection;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint
{
    public class LoggerErrorMessageEndpoint : ErrorMessageEndpoint
    {
        public LoggerErrorMessageEndpoint(ILogger logger)
        {
            Logger = logger;
        }

        #region Private Properties
        private ILogger Logger { get; }
        #endregion
        public override void ReceiveMessage(object sender, ErrorMessageEventArgs args)
        {
            // Without a logger or a message nothing is written; a null args reaches this check
            // only through the null-conditional access and is skipped.
            if (Logger != null)
            {
                if (args?.ErrorMessage != null)
                {
                    if (args.ErrorMessage.FindOriginalEventArgs() is StatusEventArgs statusEventArgs)
                    {
                        LogStatusEvent(MethodBase.GetCurrentMethod()?.Name, statusEventArgs);
                        // Returning here means that the inner errors of a message that came from a
                        // status event are not logged.
                        return;
                    }
                    else if (args.ErrorMessage.InnerError != null)
                    {
                        // Only entries whose level is exactly Error go to Logger.Error; every
                        // other level is printed as information.
                        foreach (var error in args.ErrorMessage.InnerError)
                        {
                            if (error.ErrorLevel == InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors.EErrorLevel.Error)
                                LogError(MethodBase.GetCurrentMethod()?.Name, error);
                            else
                                LogMessage(MethodBase.GetCurrentMethod()?.Name, error);
                        }

                        
                    }
                }
            }
        }
        private void LogMessage(string methodName, ErrorMessage error)
        {
            string info = GetClassMethodInfo(methodName);
            Logger?.Print(string.Format("{0}: {1}", info, error));
        }
        private void LogError(string methodName, ErrorMessage error)
        {
            string info = GetClassMethodInfo(methodName);
            Logger?.Error(string.Format("{0}: {1}", info, error));
        }

        private void LogStatusEvent(string methodName, StatusEventArgs statusEventArgs)
        {
            string info = GetClassMethodInfo(methodName);

            if (statusEventArgs != null)
            {
                // Status zero is logged as information and any other status as an error, with the
                // event's properties rendered by ReflectHelper.
                if (statusEventArgs.Status == 0)
                {
                    Logger?.Print(info + ": " + ReflectHelper.ObjectPropertiesToString(statusEventArgs, 
                              "{0} = '{1}', "));
                }
                else
                {
                    Logger?.Error(info + ": " + ReflectHelper.ObjectPropertiesToString(statusEventArgs,
                                      "{0} = '{1}', "));
                }
            }
           
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
