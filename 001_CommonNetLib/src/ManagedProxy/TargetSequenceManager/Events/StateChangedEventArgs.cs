/*
 * Carries the converted state from a target sequence manager change notification; the enum type is
 * nested inside TargetSequenceManagerProxy.
 */
using System;

namespace CommonNetLib.ManagedProxy.TargetSequenceManager.Events
{
    public class StateChangedEventArgs: EventArgs
    {
        public StateChangedEventArgs(TargetSequenceManagerProxy.TargetSequenceManagerState state)
        {
            State = state;
        }

        public TargetSequenceManagerProxy.TargetSequenceManagerState State { get; private set; }
    }
}
