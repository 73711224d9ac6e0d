namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors
{
    /// <summary>
    /// Whether a low-level error event reports an error or an exception.
    /// </summary>
    public enum Verbosity
    {
        Error,
        Exception
    }
}
