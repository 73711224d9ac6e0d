using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Views.Dialogs.Common.Messages
{
    public class GuiErrorMessageEndpoint : ErrorMessageEndpoint
    {
        public event EventHandler<ErrorMessageEventArgs> EventArrived;

        public override void ReceiveMessage(object sender, ErrorMessageEventArgs args)
        {
            SendEventArrived(sender, args);
        }

        /// <summary>
        /// Only presentable events are considered. A canceled one is not forwarded, and when a
        /// canceled result comes back it resets the ignored events whether or not the event was
        /// forwarded.
        /// </summary>
        private void SendEventArrived(object sender, ErrorMessageEventArgs eventArgs)
        {
            if (IsEventPresentable(eventArgs))
            {
                if (!IsEventCanceled(eventArgs, out ResultStatusEventArgs canceledResult))
                {
                    EventArrived?.Invoke(sender, eventArgs);
                }

                if (canceledResult != null)
                {
                    ResetEventsToIgnore(canceledResult);
                }
            }
        }

        private bool IsEventPresentable(ErrorMessageEventArgs eventArgs)
        {
            return eventArgs.ErrorMessage.IsEventToPresent();
        }
    }
}
