/*
 * Carries an ErrorMessage as event data and exposes the engine event behind it, returning null
 * when either the message or its low-level error is missing.
 */
using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message
{
    public class ErrorMessageEventArgs : EventArgs
    {
        public ErrorMessageEventArgs(ErrorMessage errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// The property is settable, so it may be null even though the constructor takes a non-null
        /// message.
        /// </summary>
        public ErrorMessage? ErrorMessage { get; set; }
        
        public EventArgs? FindOriginalEventArgs()
        {
            EventArgs? eventArgs = null;
            
            if (ErrorMessage is { } errorMessage)
            {
                eventArgs = errorMessage.FindOriginalEventArgs();
            }

            return eventArgs;
        }
    }
}
