using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces.Language;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces
{
    /// <summary>
    /// Interface of Installation State
    /// </summary>
    public interface IProductState
    {
        /// <summary>
        /// Gets or sets the product unique IDs.
        /// </summary>
        string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Gets or sets the installed flag.
        /// </summary>
        bool Installed { get; set; }

        /// <summary>
        /// Gets the flag whether any image is installed at a non-standard location.
        /// </summary>
        bool StandardLocationUsed { get; }

        /// <summary>
        /// Gets or sets the active release unique id ref.
        /// </summary>
        /// <value>
        /// The active release unique id ref.
        /// </value>
        string ActiveReleaseUniqueIdRef { get; set; }

        /// <summary>
        /// Finds the active ProductReleaseState.
        /// </summary>
        /// <returns></returns>
        ProductReleaseState FindActiveProductReleaseState();

        /// <summary>
        /// Refreshes the language selection in the state model.
        /// </summary>
        /// <param name="languageSelection">The language selection.</param>
        void RefreshLanguageSelection(ILanguageSelection languageSelection);

        /// <summary>
        /// Starts a new installer session by pre-filling the state model with the components that would be selected when using the defaults.
        /// </summary>
        /// <param name="useCaseProduct"></param>
        void BeginBuildStateModel(UseCaseProduct useCaseProduct);
        /// <summary>
        /// Adds one release state to the product state.
        /// </summary>
        void AddRelease(ProductReleaseState releaseState);
    }
}
