namespace InstallerBL.Application.Metadata.Catalogs.BaseClasses
{
    /// <summary>
    /// delegates to handle pending changes
    /// </summary>
    public delegate void AcceptPendingChangeHandler(object sender, AcceptPendingChangeEventArgs e);

    /// <summary>
    /// CatalogElement state.
    /// </summary>
    public enum CatalogElementState
    {
        /// <summary>
        /// The default is Undefined, so a new element starts in that state.
        /// </summary>
        Undefined,
        Connecting,
        Connected,
        Storing,
        Restoring,
        Stored,
        /// <summary>
        /// The failed states are separate from Stored, so a failed store is not taken as stored.
        /// </summary>
        StoringFailed,
        RestoringFailed
    }

    /// <summary>
    /// Provides the event for pending changes.
    /// </summary>
    internal interface IAcceptPendingChange
    {
        /// <summary>
        /// Raised when an element has a pending change that must be accepted.
        /// </summary>
        event AcceptPendingChangeHandler PendingChange;
    }
}
