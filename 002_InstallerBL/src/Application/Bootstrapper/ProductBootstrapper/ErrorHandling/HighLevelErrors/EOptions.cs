using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    /// <summary>
    /// Buttons a high-level error offers; combined as flags.
    /// </summary>
    [Flags]
    public enum EOptions
    {
        None = 0,
        NoOption = 1,
        OK = 2,
        Cancel = 4,
        Retry = 8,
        Yes = 16,
        No = 32
    }

    public enum EErrorLevel
    {
        Error,
        Warning,
        Information
    }
}
