namespace InstallerBL.Application.Common.Definitions
{
    /// <summary>
	/// Definitions of Installer Actions.
	/// </summary>
	public enum InstallActions
    {
        /// <summary>
        /// Installation action.
        /// </summary>
        Install,
        /// <summary>
        /// Modification action.
        /// </summary>
        Modify,
        /// <summary>
        /// Remove action.
        /// </summary>
        Remove,
    }

    /// <summary>
    /// Definitions for InstallState
    /// </summary>
    public enum InstallState
    {
        /// <summary>
        /// License confirmation is pending.
        /// </summary>
        LicenseConfirmationPending,
        /// <summary>
        /// LicenseConfirmed is set when installation is started.
        /// </summary>
        LicenseConfirmed,
        /// <summary>
        /// The states below have no comments; the order of all values in this enum is its numeric
        /// value, so new states belong at the end.
        /// </summary>
        Initializing,
        Detecting,
        Applying,
        Cancelled,
    }
}
