/*
 * Carries the old and new Cia402 status for a status change, fixed by the constructor because both
 * setters are private.
 */
using System;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.ManagedProxy.StatusManager.Events
{
    public class Cia402StatusChangedEventArgs : EventArgs
    {
        public Cia402StatusChangedEventArgs(Cia402Status oldStatus, Cia402Status newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public Cia402Status OldStatus { get; private set; }
        public Cia402Status NewStatus { get; private set; }
    }
}
