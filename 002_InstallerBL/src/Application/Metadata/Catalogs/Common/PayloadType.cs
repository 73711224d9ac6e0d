namespace InstallerBL.Application.Metadata.Catalogs.Common
{
    /// <summary>
    /// Payload Type.
    /// </summary>
    public enum PayloadType
    {
        /// <summary>
        /// Inline xml.
        /// </summary>
        Inline,
        /// <summary>
        /// Local file.
        /// </summary>
        Local,
        /// <summary>
        /// Remote file.
        /// </summary>
        Remote
    }
}
