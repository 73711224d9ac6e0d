/*
 * Carries the communication status before and after a change; both values come from the
 * constructor and cannot be set from outside.
 */
using System;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.ManagedProxy.StatusManager.Events
{
    public class CommunicationStatusChangedEventArgs : EventArgs
    {
        public CommunicationStatusChangedEventArgs(CommunicationStatus oldStatus, CommunicationStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public CommunicationStatus OldStatus { get; private set; }
        public CommunicationStatus NewStatus { get; private set; }
    }
}
