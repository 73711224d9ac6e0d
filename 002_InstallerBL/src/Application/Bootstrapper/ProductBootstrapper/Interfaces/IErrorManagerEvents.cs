using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
	/// <summary>
	/// Interface for the event invoking the error display.
	/// </summary>
	public interface IErrorManagerEvents
    {
        /// <summary>
        /// Event to handle displaying errors.
        /// </summary>
        event EventHandler<DaltelixErrorEventArgs> DravovanEvent;

        /// <summary>
        /// Triggers the error with error source and message, 
        /// </summary>
        /// <param name="source"> The source of the error aka. Old caller-id 'mapping' </param>
        /// <param name="msg"> The error message content</param>
        /// <returns>Action Result of the error message service invoked</returns>
        Result Error(string source, string msg);

        /// <summary>
        /// Triggers the error with the message only,
        /// </summary>
        /// <param name="msg"> The error message content</param>
        /// <returns>Action Result of the error message service invoked</returns>
        Result Error(string msg);

        /// <summary>
        /// Triggers the error with the message to the selected message service, message source by design still the caller object. 
        /// </summary>
        /// <param name="sender">The caller object invoking</param>
        /// <param name="daltelixError"> The daltelixError caller function</param>
        /// <param name="source"> The caller object class name by design </param>
        /// <param name="msg">The error message itself</param>
        Result Error(object sender,DaltelixErrors daltelixError, string source, string msg);
        /// <summary>
        /// Triggers the error with the message to the selected message service,  by design the error message is of type execute with the source as the  message source
        /// </summary>
        /// <param name="sender">The caller object invoking</param>
        /// <param name="daltelixError"> The daltelixError caller function</param>
        /// <param name="source"> The caller object class name by design </param>
        /// <param name="action"> The action that was tried </param>
        /// <param name="msg">The error message itself</param>
        Result Error(object sender,DaltelixErrors daltelixError, string source, string action, string msg);
        /// <summary>
        /// Triggers the error with the message to the selected message service, message source by design still the caller object. 
        /// </summary>
        /// <param name="sender">The caller object invoking</param>
        /// <param name="daltelixError"> The daltelixError caller function</param>
        /// <param name="msg">The error message itself</param>
        Result Error(object sender,DaltelixErrors daltelixError, string msg);

        /// <summary>
        /// Reports an exception-type error under the given error code without returning a result,
        /// so the caller cannot react to a user choice here.
        /// </summary>
        void Exception(object sender, DaltelixErrors daltelixError, string msg);
        /// <summary>
        /// Same as above, with the caller class name given as the error source.
        /// </summary>
        void Exception(object sender, DaltelixErrors daltelixError, string source, string msg);
        /// <summary>
        /// Takes the exception object itself in place of a message text, with the caller class name
        /// as the source.
        /// </summary>
        void Exception(object sender, DaltelixErrors daltelixError, string source, Exception exception);
	}
}
