/*
 * Carries the previous and new Cia402 operation mode for an operation-mode change; the constructor
 * sets both and private setters stop other classes from changing them afterwards.
 */
using System;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.ManagedProxy.StatusManager.Events
{
    public class Cia402OperationModeChangedEventArgs : EventArgs
    {
        public Cia402OperationModeChangedEventArgs(Cia402OperationMode oldOperationMode, Cia402OperationMode newOperationMode)
        {
            OldOperationMode = oldOperationMode;
            NewOperationMode = newOperationMode;
        }

        public Cia402OperationMode OldOperationMode { get; private set; }
        public Cia402OperationMode NewOperationMode { get; private set; }
    }
}
