/*
 * Numbers the outcomes of a run as high-level errors, with one negative value apart from success
 * and from every error.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    /// <summary>
    /// One code per high-level error; a cancelled run exits with this value.
    /// </summary>
    public enum EHighLevelError
    {
        /// <summary>
        /// The only negative value, so it can't be mistaken for success (0) or for any error (1 and
        /// above).
        /// </summary>
        NotInitializedErrorCode = -1,
        NoHighLevelError = 0,
        /// <summary>
        /// No member below has an explicit value, so the codes count up from 1 in declaration
        /// order: this member is 1 and WindowsVersionNotSupportedHighLevelError is 32. Inserting or
        /// reordering a member changes the exit value of every member after it.
        /// </summary>
        AlreadyInstalledProductHighLevelError,
        ApplySecuritySettingsHighLevelError,
        CacheHashCodeWrongHighLevelError,
        CanNotCreateFileTargetHighLevelError,
        DriveNotAvailableHighLevelError,
        ElevationFailedHighLevelError,
        FatalHighLevelError,
        FileInUseHighLevelError,
        FileNotAvailableHighLevelError,
        FileSystemErrorHighLevelError,
        HigherVersionAlreadyInstalledHighLevelError,
        InstallLocationPathTooLongHighLevelError,
        InstallationNotPermittedHighLevelError,
        InstallationProcessRunningForAnotherUserHighLevelError,
        InstallerAlreadyRunningHighLevelError,
        InsufficientPrivilegesHighLevelError,
        InvalidLanguageSelectionHighLevelError,
        LayoutTargetFolderNotEmptyHighLevelError,
        MissingPrerequisitesHighLevelError,
        NoInternetConnectionHighLevelError,
        NotSignedOrCorruptedFileHighLevelError,
        OneOrMoreInvalidArgumentsHighLevelError,
        OutOfDiskSpaceHighLevelError,
        OutOfMemoryHighLevelError,
        PreviousInstallationDetected,
        ProductCanNotBeUninstalledHighLevelError,
        ProductIsRunning,
        RebootRequiredHighLevelError,
        WebServerNotAvailableHighLevelError,
        WindowsNotActivatedHighLevelError,
        WindowsRegistryAccessHighLevelError,
        WindowsVersionNotSupportedHighLevelError
    }
}
