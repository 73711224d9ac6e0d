/*
 * Event data holding four 16-bit numbers: hardware version, software version, application number
 * and application version, all fixed at construction.
 */
using System;

namespace CommonNetLib.Common
{
    public class VersionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the four values as given; nothing is checked or combined.
        /// </summary>
        public VersionChangedEventArgs(ushort hardwareVersion, ushort softwareVersion, ushort applicationNumber, ushort applicationVersion)
        {
            HardwareVersion = hardwareVersion;
            SoftwareVersion = softwareVersion;
            ApplicationNumber = applicationNumber;
            ApplicationVersion = applicationVersion;
        }

        public ushort HardwareVersion { get; }
        public ushort SoftwareVersion { get; }
        public ushort ApplicationNumber { get; }
        public ushort ApplicationVersion { get; }
    }
}
