namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces
{
    /// <summary>
    /// Interface
    /// </summary>
    public interface IProductStatePersister
    {
        /// <summary>
        /// Deserializes the from default path.
        /// </summary>
        /// <returns></returns>
        bool Read();

        /// <summary>
        /// Writes the content of the store to the default path.
        /// </summary>
        /// <returns></returns>
        bool Serialize();

        /// <summary>
        /// Deletes the store file; a later Read then has nothing to read from the default path.
        /// </summary>
        void DeleteProductStoreFile();
    }
}
