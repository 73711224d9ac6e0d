/*
 * Carries the previous and new Cia402 device state for a device-state change; the constructor sets
 * both and the private setters keep them fixed for readers.
 */
using System;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.ManagedProxy.StatusManager.Events
{
    public class Cia402DeviceStateChangedEventArgs : EventArgs {
        public Cia402DeviceStateChangedEventArgs(Cia402DeviceState oldDeviceState, Cia402DeviceState newDeviceState) {
            OldDeviceState = oldDeviceState;
            NewDeviceState = newDeviceState;
        }
        
        public Cia402DeviceState NewDeviceState { get; private set; }
        public Cia402DeviceState OldDeviceState { get; private set; }
    }
}
