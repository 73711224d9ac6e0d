using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using System.Collections.Generic;

namespace InstallerBL.Application.Metadata.Catalogs.Product.Interfaces
{
    /// <summary>
    /// Queries between features and the use cases that use them.
    /// </summary>
    public interface IUseCases
    {
        // connected, at least indirectly,  to the usecaseref elements of all use cases
        // so normally the different depth counts for nothing in how easy this can be found
        List<FeatureRef> FindAllFeatureRefsToFeature(string uniqueId);

        // connected over usecaseref element to elements in a higher level
        // multi dimensional in a specialized sense - one or many collections of root use cases which contains the feature
        List<UseCase> FindRootUseCaseForFeatureRef(FeatureRef featureRef);

        /// <summary>
        /// Finds the active use cases that depend on the given feature when that feature is vital.
        /// </summary>
        List<UseCase> FindActiveUseCasesDependentOnActiveVitalFeature(string featureUniqueId);
        /// <summary>
        /// Finds the active use cases that use the given feature, vital or not.
        /// </summary>
        List<UseCase> FindActiveUseCasesUsingFeature(string featureUniqueIdRef);

        /// <summary>
        /// finds out if a vital element is directly or indirectly attached down the element of the interface
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <returns></returns>
        bool IsDownTreeAnyVitalFeature(string uniqueId);

        /// <summary>
        /// True when any vital child of the given packages is active.
        /// </summary>
        bool IsAnyChildVitalActive(List<Package> packages);
    }
}
