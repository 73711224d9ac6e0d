namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// Package or feature of the bundle; the reference count says how many selected catalog
    /// components need it.
    /// </summary>
    public class MsiComponent
    {
        public string Id { get; set; }

        public MsiComponent Parent { get; set; }

        public int ReferenceCount { get; set; }

        /// <summary>
        /// True when a catalog component refers to it, so its state follows the selection.
        /// </summary>
        public bool UseCaseComponent { get; set; }
    }
}
