/*
 * Declares what the installer media controller exposes: the bundle's version, display name,
 * package lists and conditions, and its installer and product catalogs. Callers also hand it a
 * product setup file path, which returns a bool, and ask it for localized strings by culture.
 */
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Definitions;
using InstallerBL.Application.Metadata.Packages;
using System.Collections.Generic;
using System.Globalization;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
    public interface IInstallerMediaController
    {
        string BundleVersion { get; }
        string BundleDisplayName { get; }
        List<MsiPackage> BundlePackages { get; }
        List<BalCondition> BundleConditions { get; set; }
        List<MsiPackage> InitialBundlePackages { get; }
        InstallerCatalogDocument InstallerCatalog { get; }
        ProductCatalogDocument ProductCatalog { get; set; }
        bool OnProductSetupInformationArrival(string pathAndFilename);
        string GetLocalizedString(string message, CultureInfo uiCulture);
    }
}
