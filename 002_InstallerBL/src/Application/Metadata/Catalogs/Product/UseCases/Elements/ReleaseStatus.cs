namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// Release status.
    /// </summary>
    public enum ReleaseStatus
    {
        /// <summary>
        /// Not set.
        /// </summary>
        Undefined,
        /// <summary>
        /// Alpha version.
        /// </summary>
        Alpha,
        /// <summary>
        /// Beta version.
        /// </summary>
        Beta,
        /// <summary>
        /// Release candidate.
        /// </summary>
        RC,
        /// <summary>
        /// General availability.
        /// </summary>
        GA,
        /// <summary>
        /// End of life.
        /// </summary>
        EoL,
        // Long names read by the views for the same values.
        ReleaseCandidate = RC,
        GeneralAvailability = GA,
        EndOfLife = EoL
    }
}
