using System;

namespace InstallerBL.Application.Metadata.Events
{
    /// <summary>
    /// Answer to the uninstall question; without a handler the uninstall goes on.
    /// </summary>
    public class UninstallQuestionEventArgs : EventArgs
    {
        public bool Result { get; set; } = true;
    }
}
