/*
 * Checks that InstallerCatalogDocument reads the InstallerCatalog.xml written by
 * CatalogFiles.Media and finds installers by version. It expects 1.0 with its product catalog and
 * upgrade, and 1.1 with its payload and action.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap;
using Xunit;

namespace InstallerBL.Tests.Catalogs
{
    /// <summary>
    /// Shares the collection with the bundle tests because both write InstallerCatalog.xml into the
    /// same directory.
    /// </summary>
    [Collection("Catalog files")]
    public class InstallerCatalogTests
    {
        [Fact]
        public void Read_FindsTheActiveInstallerAndItsUpgrade()
        {
            var errors = CatalogFiles.Errors(new List<DaltelixErrors>());
            var catalog = new InstallerCatalogDocument(errors, CatalogFiles.Media(errors));

            Assert.True(catalog.Read());

            InstallerNode active = catalog.FindActiveInstallerNode("1.0");
            // The relative ProductCatalog.xml is resolved against the catalog's DownloadUrl, the
            // server root.
            Assert.Equal(CatalogFiles.Url("ProductCatalog.xml"), active.ProductCatalogUrl);
            // active.Upgrade is "1.1", which finds the second installer.
            InstallerNode upgrade = catalog.FindActiveInstallerNode(active.Upgrade);
            Assert.Equal("1.1", upgrade.Version);
            Assert.Equal(CatalogFiles.Url("setup11.exe"), upgrade.Payload.DownloadUrl);
            // The DownloadSize attribute is read as a number, and the single action's msiId
            // attribute surfaces as MsiId.
            Assert.Equal(11, upgrade.Payload.DownloadSize);
            Assert.Equal("PKG_Core", Assert.Single(upgrade.Actions.ActionList).MsiId);
            // An unknown version falls back to the last installer.
            Assert.Same(upgrade, catalog.FindActiveInstallerNode("9.9"));
        }
    }
}
