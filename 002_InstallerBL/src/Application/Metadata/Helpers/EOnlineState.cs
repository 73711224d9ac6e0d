namespace InstallerBL.Application.Metadata.Helpers
{
    /// <summary>
    /// Definitions of Online State.
    /// </summary>
    /// The state "Unknown" is set when no product process is active or new source code is set for connection.
    /// In "OfflineMode", the ProductHostController is not trying to connect the WebUpdates as defined in the Twp file 
    /// within the transaction "OnConnectUpdates". This allows offline layout and maintenance operations of SLM .cab's added as standalones.
    public enum EOnlineState
    {
        /// <summary>
        /// The online state is not defined.
        /// </summary>
        Unknown,
        /// <summary>
        /// The online state is connected.
        /// </summary>
        Online,
        /// <summary>
        /// The media server is not available.
        /// </summary>
        MediaServerNotAvailable,
        /// <summary>
        /// There is no internet connection.
        /// </summary>
        NoInternetConnection,
        /// <summary>
        /// In "Offline" mode no network activity is to be performed. This can be used 
        /// as gui state while the main contents are displayed offline during maintenance mess.
        /// </summary>
        OfflineMode,
    }
}
