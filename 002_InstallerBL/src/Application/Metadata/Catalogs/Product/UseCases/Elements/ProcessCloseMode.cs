namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// defines the technique that is used
    /// </summary>
    public enum ProcessCloseMode
    {
        /// <summary>
        /// standard method, almost always successful, almost always undesired
        /// </summary>
        Kill,

        /// <summary>
        /// on-brand method, product is allowed to save data before termination
        /// </summary>
        CloseMainWindow,
    }
}
