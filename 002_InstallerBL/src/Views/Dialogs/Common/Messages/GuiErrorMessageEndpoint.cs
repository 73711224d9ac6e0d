using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Interfaces;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Views.Dialogs.Common.Messages
{
    public class GuiErrorMessageEndpoint : ErrorMessageEndpoint
    {
        public GuiErrorMessageEndpoint(IErrorManager errorManager, IBootstrapperManager bootstrapperManager, ApplicationDispatcher applicationDispatcher)
        {
            ErrorManager = errorManager;
            BootstrapperManager = bootstrapperManager;
            ApplicationDispatcher = applicationDispatcher;
        }

        /// <summary>
        /// Raised only while the UI dispatcher runs; the handler shows the error dialog.
        /// </summary>
        public event EventHandler<ErrorMessageEventArgs> EventArrived;

        private IErrorManager ErrorManager { get; }
        private IBootstrapperManager BootstrapperManager { get; }
        private ApplicationDispatcher ApplicationDispatcher { get; }

        public override void ReceiveMessage(object sender, ErrorMessageEventArgs args)
        {
            SendEventArrived(sender, args);
        }

        /// <summary>
        /// Only presentable events are considered. A canceled one is not forwarded, and when a
        /// canceled result comes back it resets the ignored events whether or not the event was
        /// forwarded. The answer, or without a UI (a quiet run) the default option, is handed
        /// back to the engine.
        /// </summary>
        private void SendEventArrived(object sender, ErrorMessageEventArgs eventArgs)
        {
            if (IsEventPresentable(eventArgs))
            {
                if (!IsEventCanceled(eventArgs, out ResultStatusEventArgs canceledResult))
                {
                    if (ApplicationDispatcher?.DispatcherStarted == true)
                    {
                        EventArrived?.Invoke(sender, eventArgs);
                    }

                    BootstrapperManager.CancelAction(ErrorManager.IsActionToBeCanceled(eventArgs, BootstrapperManager.IsAdminMode), eventArgs.ErrorMessage.HighLevelErrorCode);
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
