namespace InstallerBL.Application.Upgrade.Definitions
{
    /// <summary>
    /// Definitions for UpgradeStatus.
    /// </summary>
    public enum UpgradeStatus
    {
        /// <summary>
        /// Undefined status.
        /// </summary>
        Undefined,
        /// <summary>
        /// Upgrade started.
        /// </summary>
        Started,
        /// <summary>
        /// Upgrade finished.
        /// </summary>
        Finished,
        /// <summary>
        /// Filesystem error. 
        /// </summary>
        FileSystemError,
        /// <summary>
        /// DownloadStarted
        /// </summary>
        DownloadStarted,
        /// <summary>
        /// Download finished.
        /// </summary>
        DownloadFinished,
        /// <summary>
        /// No new version available.
        /// </summary>
        PayloadNotFound,
        /// <summary>
        /// No download possible.
        /// </summary>
        DownloadFailed,
        /// <summary>
        /// Upgrade execution failed.
        /// </summary>
        PayloadExecFailed
    }
}
