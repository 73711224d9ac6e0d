namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors
{
    /// <summary>
    /// Windows Installer exit codes that are only logged, never shown as errors.
    /// </summary>
    public enum MsiExitCodes
    {
        ERROR_SUCCESS = 0,
        ERROR_INSTALL_USEREXIT = 1602,
        ERROR_SUCCESS_REBOOT_INITIATED = 1641
    }

    /// <summary>
    /// Windows Installer error codes read from engine status values.
    /// </summary>
    public enum MsiErrorCodes
    {
        AnotherInstallationOrUninstallationProcessInUse = 1618
    }
}
