/*
 * Forwards error messages from an ErrorMessageAdapter to subscribed endpoints. The constructor
 * hooks the adapter's ErrorMessageCreated event, and each message is re-raised as
 * ErrorMessageGenerated with the original sender. Endpoints join through SubscribeToErrorMessages.
 */
using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Adapter;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Subscription
{
    public class ErrorSubscription : IErrorSubscription
    {
        public event EventHandler<ErrorMessageEventArgs>? ErrorMessageGenerated;
        
        public ErrorSubscription(ErrorMessageAdapter errorMessageAdapter)
        {
            ErrorMessageAdapter = errorMessageAdapter;

            ErrorMessageAdapter.ErrorMessageCreated += OnErrorMessageCreated;
        }
        
        private ErrorMessageAdapter ErrorMessageAdapter { get; }
        
        public bool SubscribeToErrorMessages(ErrorMessageEndpoint errorMessageEndPoint)
        {
            var isSubscribed = false;
            
            // A null endpoint is refused with false; subscribing the same endpoint twice makes it
            // receive each message twice.
            if (errorMessageEndPoint != null)
            {
                ErrorMessageGenerated += errorMessageEndPoint.ReceiveMessage;
                isSubscribed = true;
            }

            return isSubscribed;
        }
        
        /// <summary>
        /// Delegates to the adapter, so every other user of the same adapter sees the reset too.
        /// </summary>
        public void Reset() => ErrorMessageAdapter?.Reset();

        private void OnErrorMessageCreated(object? sender, ErrorMessageEventArgs e) => ErrorMessageGenerated?.Invoke(sender, e);
    }
}
