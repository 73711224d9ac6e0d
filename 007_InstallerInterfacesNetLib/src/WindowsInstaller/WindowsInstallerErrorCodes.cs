/*
 * Names Windows Installer return and message numbers, so that results can be compared against
 * named values instead of raw numbers.
 */
namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// Windows Installer error and message numbers that the error detectors look for.
    /// </summary>
    public enum WindowsInstallerErrorCodes
    {
        /// <summary>
        /// Zero is success and also the enum's default, so an unset field of this type reads as
        /// ERROR_SUCCESS.
        /// </summary>
        ERROR_SUCCESS = 0,
        CurrentDirectory = 16,
        DriveLocked = 108,
        OpenFailed = 110,
        InstallSys = 1303,
        FileInUse = 1306,
        SourceAlreadyInUse = 1500,
        ERROR_INSTALL_DISK_FULL = 1601,
        ERROR_INSTALL_SERVICE_FAILURE = 1601,
        /// <summary>
        /// Some members share a number, as here and at 1618, so a value equals both names and a
        /// switch can list only one of them as a case.
        /// </summary>
        UserCancelled = 1602,
        ERROR_INSTALL_USEREXIT = 1602,
        FatalError = 1603,
        InstallerSuspended = 1604,
        UnableToInstallBecauseInstallerAlreadyRunning = 1618,
        ERROR_INSTALL_ALREADY_RUNNING = 1618,
        ERROR_FUNCTION_FAILED = 2330,
        InstallTemp = 1632,
        ERROR_INSTALL_WRONG_OPERATING_SYSTEM = 1633,
        ERROR_INSTALL_NOTUSED = 1634,
        ERROR_INSTALL_TRANSFORM_NOT_PERFORMED_ADMIN_IMAGE = 1636,
        ERROR_INSTALL_SERVICE_SAFEBOOT = 1652,
        ERROR_INSTALL_MIN_WINDOWS_VER_MSG = 1703,
        MSI_INSTALLATION_COMPLETED = 1707,
        InstallFailure = 1708,
        ERROR_REMOVE_PRODUCT_VERSION_FOUND = 1714,
        MSI_REMOVAL_COMPLETED = 1724,
        MSI_ADVERTISEMENT_COMPLETED = 1726,
        MSI_CONFIGURATION_COMPLETED = 1728,
        ERROR_INSTALLFEATURE_CHANGE_PATH_MEDIA_DIFFERENT_DISK = 1733,
        ERROR_FAIL_SET_DISPLAY_VERSION = 1734,
        ERROR_OPEN_PRODUCT_VERSION_NOT_AVAILABLE = 1735,
        ERROR_WRONG_COMPANION_PRODUCT = 1736,
        RegisterFontFailed = 1907,
        ERROR_SHORTCUT_SAME_NAME_COMPONENT = 1909,
        UnableToUpdatePrivateProfileFile = 1913,
        /// <summary>
        /// Restart-required results appear under three numbers here, 3011, 1931 and 3010, so a
        /// restart check has to compare against each.
        /// </summary>
        ERROR_SUCCESS_REBOOT_REQUIRED_7 = 3011,
        ERROR_SUCCESS_REBOOT_REQUIRED_31 = 1931,
        ERROR_INSTALL_REBOOT_REQUIRED = 3010
    }
}
