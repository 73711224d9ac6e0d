/*
 * Event data that carries a single UpgradeStatus value to its handlers.
 */
using InstallerBL.Application.Upgrade.Definitions;
using System;

namespace InstallerBL.Application.Upgrade.Events
{
    public class UpgraderStatusEventArgs : EventArgs
    {
        public UpgradeStatus Status { get; set; }
    }
}
