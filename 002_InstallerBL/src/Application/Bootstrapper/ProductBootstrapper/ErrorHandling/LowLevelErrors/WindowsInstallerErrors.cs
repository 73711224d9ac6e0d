using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors
{
    /// <summary>
    /// A class for errors that appear at the Windows Installer low level
    /// </summary>
    public class WindowsInstallerErrors : LowLevelError 
    {
        /// <summary>
        /// Carries only the engine event arguments; all behaviour comes from the LowLevelError
        /// base.
        /// </summary>
        public WindowsInstallerErrors(EventArgs eventArgs) : base(eventArgs)
        {
        }
    }
}
