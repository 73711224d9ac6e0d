/*
 * Carry the payloads of the data recorder manager proxy's events: control and manager state
 * transitions, sample-and-hold changes, and the outcome of a CSV export or import for a
 * configuration. The proxy builds most of them from integer codes reported through its callback,
 * casting those codes to its nested enums before raising the event.
 */
namespace CommonNetLib.ManagedProxy.DataRecorderManager.Events
{
    using System;

    using CommonNetLib.ManagedProxy.DataRecorderManager;

    /// <summary>
    /// Built by OnDataRecorderManagerControlStateChanged from two raw ints; a code outside the
    /// enum, such as 5, is stored unchanged because an enum cast does not check its range.
    /// </summary>
    public class DataRecorderControlStateChangedEventArgs : EventArgs
    {
        public DataRecorderControlStateChangedEventArgs(DataRecorderManagerProxy.DataRecorderControlState oldStatus, DataRecorderManagerProxy.DataRecorderControlState newStatus)
        {
            OldState = oldStatus;
            NewState = newStatus;
        }

        public DataRecorderManagerProxy.DataRecorderControlState OldState { get; private set; }

        public DataRecorderManagerProxy.DataRecorderControlState NewState { get; private set; }
    }

    /// <summary>
    /// Wrapped again in GenericEventArgs before ConfigurationExported is raised; an errorCode of 2
    /// arrives here as FileInUse.
    /// </summary>
    public class DataRecorderExportErrorEventArgs : EventArgs
    {
        public DataRecorderExportErrorEventArgs(string fileName, string configurationId, DataRecorderManagerProxy.DataRecorderExportError errorCode)
        {
            this.ConfigurationId = configurationId;
            this.ErrorCode = errorCode;
            this.FileName = fileName;
        }

        public DataRecorderManagerProxy.DataRecorderExportError ErrorCode { get; private set; }

        public string ConfigurationId { get; private set; }

        public string FileName { get; private set; }
    }

    /// <summary>
    /// Import counterpart of the export arguments; besides the shared codes it can carry
    /// FileCorrupt (4).
    /// </summary>
    public class DataRecorderImportErrorEventArgs : EventArgs
    {
        public DataRecorderImportErrorEventArgs(string fileName, string configurationId, DataRecorderManagerProxy.DataRecorderImportError errorCode)
        {
            this.ConfigurationId = configurationId;
            this.ErrorCode = errorCode;
            this.FileName = fileName;
        }

        public DataRecorderManagerProxy.DataRecorderImportError ErrorCode { get; private set; }

        public string ConfigurationId { get; private set; }

        public string FileName { get; private set; }
    }
    
    /// <summary>
    /// Publishes a message that the manager state was changed.
    /// </summary>
    public class DataRecorderManagerStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// OldState and NewState are both Ready when the proxy resends the ready event after a
        /// parameter dictionary is set, so handlers cannot rely on them differing.
        /// </summary>
        public DataRecorderManagerStateChangedEventArgs(DataRecorderManagerProxy.DataRecorderManagerState oldState, DataRecorderManagerProxy.DataRecorderManagerState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public DataRecorderManagerProxy.DataRecorderManagerState OldState { get; private set; }

        public DataRecorderManagerProxy.DataRecorderManagerState NewState { get; private set; }
    }

    public class DataRecorderSampleAndHoldStateChangedEventArgs : EventArgs
    {
        public DataRecorderSampleAndHoldStateChangedEventArgs(bool newState)
        {
            NewState = newState;
        }

        /// <summary>
        /// Unlike the other properties here, the setter is public, and all handlers receive the
        /// same instance, so one handler can change the value seen by those invoked after it.
        /// </summary>
        public bool NewState { get; set; }
    }
}
