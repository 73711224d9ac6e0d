/*
 * Checks that BootstrapperMetaReader reads a bundle's BootstrapperApplicationData.xml and its
 * localization file. It expects packages with payloads and nested features, bundle conditions, and
 * a display name resolved through the .wxl strings. CatalogFiles puts both files and the media
 * catalog next to InstallerBL.dll, where the reader looks.
 */
using System.Collections.Generic;
using System.Globalization;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata;
using InstallerBL.Application.Metadata.Packages;
using Xunit;

namespace InstallerBL.Tests.Catalogs
{
    /// <summary>
    /// Tests in this collection write the same files into one directory, and xUnit runs a
    /// collection's tests one at a time.
    /// </summary>
    [Collection("Catalog files")]
    public class BundleDataTests
    {
        [Fact]
        public void Read_TakesPackagesPayloadsFeaturesAndConditionsFromTheBundleData()
        {
            // NetFx48 is listed as a prerequisite. PKG_Core is a package with a payload and two
            // features, Drivers under Main.
            CatalogFiles.Write("BootstrapperApplicationData.xml", @"<BootstrapperApplicationData xmlns=""http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData"">
  <WixBundleProperties DisplayName=""#(loc.Title)"" />
  <WixBalCondition Condition=""VersionNT &gt;= v6.1"" Message=""Windows 7 needed"" />
  <WixMbaPrereqInformation PackageId=""NetFx48"" />
  <WixPackageProperties Package=""NetFx48"" Version=""4.8"" />
  <WixPackageProperties Package=""PKG_Core"" ProductCode=""{11111111-1111-1111-1111-111111111111}"" Version=""1.2.0"" DownloadSize=""2048"" />
  <WixPayloadProperties Package=""PKG_Core"" Name=""Core.msi"" />
  <WixPackageFeatureInfo Package=""PKG_Core"" Feature=""Drivers"" Parent=""Main"" Size=""100"" />
  <WixPackageFeatureInfo Package=""PKG_Core"" Feature=""Main"" Size=""200"" />
</BootstrapperApplicationData>");
            // Only an en-us localization exists; the display name refers to its Title string.
            CatalogFiles.Write("Bundle_en-us.wxl", @"<WixLocalization Culture=""en-us"" Language=""1033"" xmlns=""http://schemas.microsoft.com/wix/2006/localization"">
  <String Id=""Title"">Motion Setup</String></WixLocalization>");
            var raised = new List<DaltelixErrors>();
            var errors = CatalogFiles.Errors(raised);
            // The reader gets the error events and a media reader; its other arguments are null.
            var reader = new BootstrapperMetaReader(errors, null, CatalogFiles.Media(errors), null, null, null);

            Assert.True(reader.Read("1.0", "test"));

            // Only PKG_Core counts as a bundle package; the prerequisite NetFx48 does not.
            MsiPackage core = Assert.Single(reader.BundlePackages);
            Assert.Equal("Core.msi", core.Payload.Name);
            // Main is the only top-level feature, and Drivers is nested inside it through its
            // Parent attribute.
            MsiFeature main = Assert.Single(core.Features);
            Assert.Equal("Drivers", Assert.Single(main.Features).Id);
            Assert.Equal("Windows 7 needed", Assert.Single(reader.BundleConditions).Message);
            // Asked for de-DE, with no German file present, the reader still returns the en-us
            // Title.
            Assert.Equal("Motion Setup", reader.GetLocalizedString(reader.BundleDisplayName, new CultureInfo("de-DE")));
            // The whole read raised no error event.
            Assert.Empty(raised);
        }
    }
}
