namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// Undefined is the first value and so the default, and stands for a configuration error.
    /// </summary>
    public enum ActivityMode
    {
        /// <summary>
        /// undefined (configuration error)
        /// </summary>
        Undefined,

        /// <summary>
        /// independent of any other element in the catalog
        /// </summary>
        Independent,

        /// <summary>
        /// activity is bound to the latest child element that is part of the id list
        /// </summary>
        BoundToChildren,

        /// <summary>
        /// activity is bound to the specific child element in the activitymode object...
        /// this is used for deactivating "wrong" use cases
        /// </summary>
        BoundToChildUseCase,
    }
}
