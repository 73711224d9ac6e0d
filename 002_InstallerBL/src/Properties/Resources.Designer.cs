using System.Globalization;
using System.Resources;

namespace InstallerBL.Properties
{
    /// <summary>
    /// Strongly-typed access to the strings of Resources.resx (public: the bootstrapper UIs use it).
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceManager;

        internal Resources()
        {
        }

        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("InstallerBL.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Culture of the lookups; null uses the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string AboutUrl => ResourceManager.GetString("AboutUrl", Culture);
        public static string AddAdditionalLanguagePacks => ResourceManager.GetString("AddAdditionalLanguagePacks", Culture);
        public static string Alpha => ResourceManager.GetString("Alpha", Culture);
        public static string AppName => ResourceManager.GetString("AppName", Culture);
        public static string ApplicationWasNotClosed => ResourceManager.GetString("ApplicationWasNotClosed", Culture);
        public static string BeforeWeGetStarted => ResourceManager.GetString("BeforeWeGetStarted", Culture);
        public static string Beta => ResourceManager.GetString("Beta", Culture);
        public static string Bytes => ResourceManager.GetString("Bytes", Culture);
        public static string Cancel => ResourceManager.GetString("Cancel", Culture);
        public static string DowngradeInfo => ResourceManager.GetString("DowngradeInfo", Culture);
        public static string Downloading => ResourceManager.GetString("Downloading", Culture);
        public static string EndOfLife => ResourceManager.GetString("EndOfLife", Culture);
        public static string FileSystemError => ResourceManager.GetString("FileSystemError", Culture);
        public static string GeneralAvailability => ResourceManager.GetString("GeneralAvailability", Culture);
        public static string Helpfile => ResourceManager.GetString("Helpfile", Culture);
        public static string InstallerRunning => ResourceManager.GetString("InstallerRunning", Culture);
        public static string Installing => ResourceManager.GetString("Installing", Culture);
        public static string LabelChinese => ResourceManager.GetString("LabelChinese", Culture);
        public static string LabelDanish => ResourceManager.GetString("LabelDanish", Culture);
        public static string LabelEnglish => ResourceManager.GetString("LabelEnglish", Culture);
        public static string LabelFrench => ResourceManager.GetString("LabelFrench", Culture);
        public static string LabelGerman => ResourceManager.GetString("LabelGerman", Culture);
        public static string LabelItalian => ResourceManager.GetString("LabelItalian", Culture);
        public static string LabelKorean => ResourceManager.GetString("LabelKorean", Culture);
        public static string LabelPolish => ResourceManager.GetString("LabelPolish", Culture);
        public static string LabelRussian => ResourceManager.GetString("LabelRussian", Culture);
        public static string LabelSpanish => ResourceManager.GetString("LabelSpanish", Culture);
        public static string Modified => ResourceManager.GetString("Modified", Culture);
        public static string Modifing => ResourceManager.GetString("Modifing", Culture);
        public static string MsgRebootWillBeNeeded => ResourceManager.GetString("MsgRebootWillBeNeeded", Culture);
        public static string No => ResourceManager.GetString("No", Culture);
        public static string OK => ResourceManager.GetString("OK", Culture);
        public static string Preparing => ResourceManager.GetString("Preparing", Culture);
        public static string ReleaseCandidate => ResourceManager.GetString("ReleaseCandidate", Culture);
        public static string Removing => ResourceManager.GetString("Removing", Culture);
        public static string RemovingPackage => ResourceManager.GetString("RemovingPackage", Culture);
        public static string RemovingPackageDetails => ResourceManager.GetString("RemovingPackageDetails", Culture);
        public static string RestartIsNeeded => ResourceManager.GetString("RestartIsNeeded", Culture);
        public static string RestartNowQuestion => ResourceManager.GetString("RestartNowQuestion", Culture);
        public static string Retry => ResourceManager.GetString("Retry", Culture);
        public static string SaveYourWorkBeforeContinuingTheFollowingApplicationHaveToBeClosed => ResourceManager.GetString("SaveYourWorkBeforeContinuingTheFollowingApplicationHaveToBeClosed", Culture);
        public static string SelectLanguagePackToContinue => ResourceManager.GetString("SelectLanguagePackToContinue", Culture);
        public static string Undefined => ResourceManager.GetString("Undefined", Culture);
        public static string UninstallQuestion => ResourceManager.GetString("UninstallQuestion", Culture);
        public static string UpgradeDownloadFailed => ResourceManager.GetString("UpgradeDownloadFailed", Culture);
        public static string UpgradeExecFailed => ResourceManager.GetString("UpgradeExecFailed", Culture);
        public static string Yes => ResourceManager.GetString("Yes", Culture);
        public static string MsgAlreadyInstalledProduct => ResourceManager.GetString("MsgAlreadyInstalledProduct", Culture);
        public static string ReasonAlreadyInstalledProduct => ResourceManager.GetString("ReasonAlreadyInstalledProduct", Culture);
        public static string AdviceAlreadyInstalledProduct => ResourceManager.GetString("AdviceAlreadyInstalledProduct", Culture);
        public static string MsgApplySecuritySettingsError => ResourceManager.GetString("MsgApplySecuritySettingsError", Culture);
        public static string ReasonApplySecuritySettingsError => ResourceManager.GetString("ReasonApplySecuritySettingsError", Culture);
        public static string AdviceApplySecuritySettingsError => ResourceManager.GetString("AdviceApplySecuritySettingsError", Culture);
        public static string MsgCacheHashCodeWrong => ResourceManager.GetString("MsgCacheHashCodeWrong", Culture);
        public static string ReasonCacheHashCodeWrong => ResourceManager.GetString("ReasonCacheHashCodeWrong", Culture);
        public static string AdviceCacheHashCodeWrong => ResourceManager.GetString("AdviceCacheHashCodeWrong", Culture);
        public static string MsgCanNotCreateFileTarget => ResourceManager.GetString("MsgCanNotCreateFileTarget", Culture);
        public static string ReasonCanNotCreateFileTarget => ResourceManager.GetString("ReasonCanNotCreateFileTarget", Culture);
        public static string AdviceCanNotCreateFileTarget => ResourceManager.GetString("AdviceCanNotCreateFileTarget", Culture);
        public static string MsgDriveNotAvailable => ResourceManager.GetString("MsgDriveNotAvailable", Culture);
        public static string ReasonDriveNotAvailable => ResourceManager.GetString("ReasonDriveNotAvailable", Culture);
        public static string AdviceDriveNotAvailable => ResourceManager.GetString("AdviceDriveNotAvailable", Culture);
        public static string MsgElevationFailed => ResourceManager.GetString("MsgElevationFailed", Culture);
        public static string ReasonElevationFailed => ResourceManager.GetString("ReasonElevationFailed", Culture);
        public static string AdviceElevationFailed => ResourceManager.GetString("AdviceElevationFailed", Culture);
        public static string MsgFileInUse => ResourceManager.GetString("MsgFileInUse", Culture);
        public static string ReasonFileInUse => ResourceManager.GetString("ReasonFileInUse", Culture);
        public static string AdviceFileInUse => ResourceManager.GetString("AdviceFileInUse", Culture);
        public static string MsgFileNotAvailable => ResourceManager.GetString("MsgFileNotAvailable", Culture);
        public static string ReasonFileNotAvailable => ResourceManager.GetString("ReasonFileNotAvailable", Culture);
        public static string AdviceFileNotAvailable => ResourceManager.GetString("AdviceFileNotAvailable", Culture);
        public static string MsgFileSystemError => ResourceManager.GetString("MsgFileSystemError", Culture);
        public static string ReasonFileSystemError => ResourceManager.GetString("ReasonFileSystemError", Culture);
        public static string AdviceFileSystemError => ResourceManager.GetString("AdviceFileSystemError", Culture);
        public static string MsgHigherVersionAlreadyInstalled => ResourceManager.GetString("MsgHigherVersionAlreadyInstalled", Culture);
        public static string ReasonHigherVersionAlreadyInstalled => ResourceManager.GetString("ReasonHigherVersionAlreadyInstalled", Culture);
        public static string AdviceHigherVersionAlreadyInstalled => ResourceManager.GetString("AdviceHigherVersionAlreadyInstalled", Culture);
        public static string MsgInstallLocationPathToLong => ResourceManager.GetString("MsgInstallLocationPathToLong", Culture);
        public static string ReasonInstallLocationPathToLong => ResourceManager.GetString("ReasonInstallLocationPathToLong", Culture);
        public static string AdviceInstallLocationPathToLong => ResourceManager.GetString("AdviceInstallLocationPathToLong", Culture);
        public static string MsgInstallationIsNotPermittedBySystemPolicy => ResourceManager.GetString("MsgInstallationIsNotPermittedBySystemPolicy", Culture);
        public static string ReasonInstallationIsNotPermittedBySystemPolicy => ResourceManager.GetString("ReasonInstallationIsNotPermittedBySystemPolicy", Culture);
        public static string AdviceInstallationIsNotPermittedBySystemPolicy => ResourceManager.GetString("AdviceInstallationIsNotPermittedBySystemPolicy", Culture);
        public static string MsgInstallationProcessRunningForAnotherUser => ResourceManager.GetString("MsgInstallationProcessRunningForAnotherUser", Culture);
        public static string ReasonInstallationProcessRunningForAnotherUser => ResourceManager.GetString("ReasonInstallationProcessRunningForAnotherUser", Culture);
        public static string AdviceInstallationProcessRunningForAnotherUser => ResourceManager.GetString("AdviceInstallationProcessRunningForAnotherUser", Culture);
        public static string MsgInstallerAlreadyRunning => ResourceManager.GetString("MsgInstallerAlreadyRunning", Culture);
        public static string ReasonInstallerAlreadyRunning => ResourceManager.GetString("ReasonInstallerAlreadyRunning", Culture);
        public static string AdviceInstallerAlreadyRunning => ResourceManager.GetString("AdviceInstallerAlreadyRunning", Culture);
        public static string MsgInstallerFatalError => ResourceManager.GetString("MsgInstallerFatalError", Culture);
        public static string ReasonInstallerFatalError => ResourceManager.GetString("ReasonInstallerFatalError", Culture);
        public static string AdviceInstallerFatalError => ResourceManager.GetString("AdviceInstallerFatalError", Culture);
        public static string MsgInsufficientPrivileges => ResourceManager.GetString("MsgInsufficientPrivileges", Culture);
        public static string ReasonInsufficientPrivileges => ResourceManager.GetString("ReasonInsufficientPrivileges", Culture);
        public static string AdviceInsufficientPrivileges => ResourceManager.GetString("AdviceInsufficientPrivileges", Culture);
        public static string MsgInvalidLanguageSelection => ResourceManager.GetString("MsgInvalidLanguageSelection", Culture);
        public static string ReasonInvalidLanguageSelection => ResourceManager.GetString("ReasonInvalidLanguageSelection", Culture);
        public static string AdviceInvalidLanguageSelection => ResourceManager.GetString("AdviceInvalidLanguageSelection", Culture);
        public static string MsgLayoutTargetFolderNotEmpty => ResourceManager.GetString("MsgLayoutTargetFolderNotEmpty", Culture);
        public static string ReasonLayoutTargetFolderNotEmpty => ResourceManager.GetString("ReasonLayoutTargetFolderNotEmpty", Culture);
        public static string AdviceLayoutTargetFolderNotEmpty => ResourceManager.GetString("AdviceLayoutTargetFolderNotEmpty", Culture);
        public static string MsgMissingPrerequisites => ResourceManager.GetString("MsgMissingPrerequisites", Culture);
        public static string ReasonMissingPrerequisites => ResourceManager.GetString("ReasonMissingPrerequisites", Culture);
        public static string AdviceMissingPrerequisites => ResourceManager.GetString("AdviceMissingPrerequisites", Culture);
        public static string MsgNoInternetConnection => ResourceManager.GetString("MsgNoInternetConnection", Culture);
        public static string ReasonNoInternetConnection => ResourceManager.GetString("ReasonNoInternetConnection", Culture);
        public static string AdviceNoInternetConnection => ResourceManager.GetString("AdviceNoInternetConnection", Culture);
        public static string MsgNotSignedOrCorruptedFile => ResourceManager.GetString("MsgNotSignedOrCorruptedFile", Culture);
        public static string ReasonNotSignedOrCorruptedFile => ResourceManager.GetString("ReasonNotSignedOrCorruptedFile", Culture);
        public static string AdviceNotSignedOrCorruptedFile => ResourceManager.GetString("AdviceNotSignedOrCorruptedFile", Culture);
        public static string MsgOneOrMoreInvalidArguments => ResourceManager.GetString("MsgOneOrMoreInvalidArguments", Culture);
        public static string ReasonOneOrMoreInvalidArguments => ResourceManager.GetString("ReasonOneOrMoreInvalidArguments", Culture);
        public static string AdviceOneOrMoreInvalidArguments => ResourceManager.GetString("AdviceOneOrMoreInvalidArguments", Culture);
        public static string MsgOutOfDiskSpace => ResourceManager.GetString("MsgOutOfDiskSpace", Culture);
        public static string ReasonOutOfDiskSpace => ResourceManager.GetString("ReasonOutOfDiskSpace", Culture);
        public static string AdviceOutOfDiskSpace => ResourceManager.GetString("AdviceOutOfDiskSpace", Culture);
        public static string MsgOutOfMemory => ResourceManager.GetString("MsgOutOfMemory", Culture);
        public static string ReasonOutOfMemory => ResourceManager.GetString("ReasonOutOfMemory", Culture);
        public static string AdviceOutOfMemory => ResourceManager.GetString("AdviceOutOfMemory", Culture);
        public static string MsgPreviousInstallationDetected => ResourceManager.GetString("MsgPreviousInstallationDetected", Culture);
        public static string ReasonPreviousInstallationDetected => ResourceManager.GetString("ReasonPreviousInstallationDetected", Culture);
        public static string AdvicePreviousInstallationDetected => ResourceManager.GetString("AdvicePreviousInstallationDetected", Culture);
        public static string MsgProductCanNotBeUninstalled => ResourceManager.GetString("MsgProductCanNotBeUninstalled", Culture);
        public static string ReasonProductCanNotBeUninstalled => ResourceManager.GetString("ReasonProductCanNotBeUninstalled", Culture);
        public static string AdviceProductCanNotBeUninstalled => ResourceManager.GetString("AdviceProductCanNotBeUninstalled", Culture);
        public static string MsgProductIsRunning => ResourceManager.GetString("MsgProductIsRunning", Culture);
        public static string ReasonProductIsRunning => ResourceManager.GetString("ReasonProductIsRunning", Culture);
        public static string AdviceProductIsRunning => ResourceManager.GetString("AdviceProductIsRunning", Culture);
        public static string MsgWebServerNotAvailable => ResourceManager.GetString("MsgWebServerNotAvailable", Culture);
        public static string ReasonWebServerNotAvailable => ResourceManager.GetString("ReasonWebServerNotAvailable", Culture);
        public static string AdviceWebServerNotAvailable => ResourceManager.GetString("AdviceWebServerNotAvailable", Culture);
        public static string MsgWindowsNotActivated => ResourceManager.GetString("MsgWindowsNotActivated", Culture);
        public static string ReasonWindowsNotActivated => ResourceManager.GetString("ReasonWindowsNotActivated", Culture);
        public static string AdviceWindowsNotActivated => ResourceManager.GetString("AdviceWindowsNotActivated", Culture);
        public static string MsgWindowsRegistryAccessError => ResourceManager.GetString("MsgWindowsRegistryAccessError", Culture);
        public static string ReasonWindowsRegistryAccessError => ResourceManager.GetString("ReasonWindowsRegistryAccessError", Culture);
        public static string AdviceWindowsRegistryAccessError => ResourceManager.GetString("AdviceWindowsRegistryAccessError", Culture);
        public static string MsgWindowsVersionNotSupported => ResourceManager.GetString("MsgWindowsVersionNotSupported", Culture);
        public static string ReasonWindowsVersionNotSupported => ResourceManager.GetString("ReasonWindowsVersionNotSupported", Culture);
        public static string AdviceWindowsVersionNotSupported => ResourceManager.GetString("AdviceWindowsVersionNotSupported", Culture);
    }
}
