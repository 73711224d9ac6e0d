/*
 * Carries the Ethercat status before and after a change, set once in the constructor and read-only
 * to other classes.
 */
using System;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.ManagedProxy.StatusManager.Events
{
    public class EthercatStatusChangedEventArgs : EventArgs {
        public EthercatStatusChangedEventArgs(EthercatStatus oldStatus, EthercatStatus newStatus) {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }
        
        public EthercatStatus OldStatus { get; private set; }
        public EthercatStatus NewStatus { get; private set; }
    }
}
