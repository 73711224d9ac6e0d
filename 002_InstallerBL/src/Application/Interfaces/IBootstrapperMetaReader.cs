/*
 * Declares the reader for bundle metadata, whose package lists, conditions, display name and
 * catalogs are all read-write properties. Read and ReadProductCatalog take a bundle version and a
 * caller name and return success. Other members set a product setup path, connect packages to a
 * source folder, localize strings, remove package files and check for running product processes.
 */
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Packages;
using System.Collections.Generic;
using System.Globalization;

namespace InstallerBL.Application.Interfaces
{
    public interface IBootstrapperMetaReader
    {
        bool IsProductBootstrapper { get; }

        List<MsiPackage> BundlePackages { get; set; }
        List<BalCondition> BundleConditions { get; set; }
        List<MsiPackage> InitialBundlePackages { get; set; }
        string BundleDisplayName { get; set; }
        InstallerCatalogDocument InstallerCatalog { get; set; }
        ProductCatalogDocument ProductCatalog { get; set; }

        bool Read(string bundleVersion, string calledBy);
        bool ReadProductCatalog(string bundleVersion, string calledBy);
        bool SetProductSetup(string productSetupFilePath);
        void ConnectToPackages(string originalSourceFolder, string bundleVersion);
        string GetLocalizedString(string message, CultureInfo culture);
        void RemoveBundlePackagesFiles();
        /// <summary>
        /// Returns the bool answer and delivers a process name through the out parameter.
        /// </summary>
        bool IsOnOrMoreProductProcessesRunning(out string processName);
    }
}
