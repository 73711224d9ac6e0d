using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
	/// <summary>
	/// Interface for subscription on the "ErrorMessageGenerated" event to the end point where error messages are to be delivered.
	/// </summary>
	public interface IErrorSubscription
    {
        /// <summary>
        /// Requests to register the handler for the "ErrorMessageGenerated" event and so to get informed about arrived error messages.
        /// </summary>
        /// <param name="errorMessageEndPoint">The end point device through which messages are sent to.</param>
        /// <returns>Returns true, when the request was granted in favor. False, when it is locked by another usecase.</returns>
        bool SubscribeToErrorMessages(ErrorMessageEndpoint errorMessageEndPoint);

        /// <summary>
        /// Resets the lock on the subscription request.
        /// It needs to be called after the subscription has been terminated.
        /// </summary>
        void Reset();

        /// <summary>
        /// Returns the event to which the handler should be registered.
        /// </summary>
        event EventHandler<ErrorMessageEventArgs> ErrorMessageGenerated;
    }
}
