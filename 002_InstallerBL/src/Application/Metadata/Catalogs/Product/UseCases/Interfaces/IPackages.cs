using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using System.Collections.Generic;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Interfaces
{
    /// <summary>
    /// Queries on the packages of a release and the features in them.
    /// </summary>
    public interface IPackages
    {
        /// <summary>
        /// returns a unique list of packages that are needed for the given featurerefs
        /// </summary>
        /// <param name="featureRefs"></param>
        /// <returns></returns>
        List<Package> FindPackagesNeededForFeatures(List<FeatureRef> featureRefs);

        /// <summary>
        /// returns all features that are marked active
        /// </summary>
        /// <param name="packages"></param>
        /// <returns></returns>
        List<Feature> FindActiveFeaturesInPackages(List<Package> packages);

        /// <summary>
        /// returns all features of all packages
        /// </summary>
        List<Feature> FindAllFeaturesInPackages();

        /// <summary>
        /// General access to anything that has an uniqueID, like <see cref="UseCase"/> and <see cref="UseCaseRef" />, 
        /// which are both frequently used, but also <see cref="Feature"/> and <see cref="FeatureRef"/>,
        /// only used if the type of the results to be expected is unlimited.
        /// </summary>
        /// <param name="uniqueIdRef">The UniqueId which should be resolved.</param>
        /// <returns>The corrsponding <see cref="StdCatalogElement"/>.</returns>
        StdCatalogElement FindUniqueId(string uniqueIdRef);
    }
}
