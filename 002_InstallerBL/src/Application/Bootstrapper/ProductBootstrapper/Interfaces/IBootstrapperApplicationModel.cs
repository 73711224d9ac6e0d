/*
 * Declares what the workflows need from the Burn engine: the bundle's identity strings and MSI
 * packages, the product catalog, condition checks, per-product install locations, and the detect,
 * plan and apply steps.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Packages;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
    /// <summary>
    /// The Burn side of the engine controller: detect, plan and apply with the bundle's packages,
    /// conditions and install folders.
    /// </summary>
    public interface IBootstrapperApplicationModel
    {
        event EventHandler DetectComplete;

        /// <summary>
        /// Read and written, unlike the bundle identity properties that follow, which are
        /// read-only.
        /// </summary>
        int FinalResult { get; set; }
        List<MsiPackage> BundlePackages { get; }
        string BundleName { get; }
        string BundleDisplayName { get; }
        string BundleVersion { get; }
        string BundleProviderKey { get; }
        string BundleAboutUrl { get; }
        string BundleManufacturer { get; }
        string OriginalSourceFolder { get; }
        bool IsBundleInstalled { get; }
        int ChangedPackagesCount { get; }
        ProductCatalogDocument ProductCatalog { get; }
        /// <summary>
        /// Settable, so the engine's active product can be switched between actions.
        /// </summary>
        UseCaseProduct ActiveProduct { get; set; }
        bool UninstallingDeprecatedProductBootstrapper { get; set; }

        string ReadBurnVariable(string variableName);
        bool EvaluateConditions();
        /// <summary>
        /// Overload for one catalog element; the out list carries the reasons as strings.
        /// </summary>
        bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons);
        void InstallActions(LaunchAction launchAction);
        void Detect();
        /// <summary>
        /// One plan overload takes an explicit active product, and the next takes only the action.
        /// </summary>
        void PlanAction(UseCaseProduct activeProduct, LaunchAction action);
        void PlanAction(LaunchAction action);
        void ApplyAction();
        /// <summary>
        /// Install locations are read and written per product, keyed by the product's unique id.
        /// </summary>
        string ReadLocationPath(string productUniqueId);
        void SetLocationPath(string productUniqueId, string locationPath);
        void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation);
    }
}
