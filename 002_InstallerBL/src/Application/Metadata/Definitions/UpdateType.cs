namespace InstallerBL.Application.Metadata.Definitions
{
    /// <summary>
    /// Update types. Situation: If Online is true, and the MediaReader is able to reach the update xml, 
    /// the WebReader class will load the update XMLs defined in the Twp and the update Htm page will 
    /// display the new released bits and the information defined in the update XML config file. 
    /// This is only working while the product is installed and the MediaReader can not reach the update Url, 
    /// if a new version of the setup brand is available at the webserver. If Online
    /// is false, the Updates tab will not been shown at all even the XMls are available and accessable.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// Local update file.
        /// </summary>
        Local,
        /// <summary>
        /// Remote update file.
        /// </summary>
        Remote,
    }
}
