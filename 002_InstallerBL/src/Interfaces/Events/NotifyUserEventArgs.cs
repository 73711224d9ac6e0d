/*
 * Event data that holds a user notification's text, its display mode and the longest time to wait.
 */
using System;
using InstallerBL.Interfaces.Definitions;

namespace InstallerBL.Interfaces.Events
{
    public class NotifyUserEventArgs
    {
        public NotifyUserEventArgs()
        {
            // Starts at three minutes; callers can overwrite it through the public setter after
            // construction.
            MaxWaitTime = TimeSpan.FromMinutes(3.0);
        }
        public string Text { get; set; }
        public NotifyUserMode Mode { get; set; }
        public TimeSpan MaxWaitTime { get; set; }
    }
}
