/*
 * Tests the product catalog reader against a small catalog written to disk before each test. The
 * catalog has product Studio with an end-of-life release R1 and a GA release R2. R2 holds package
 * P1, feature F_Main with child F_Drv, and use cases UC_Base over UC_Drv. The constructor reads
 * the file and resolves references, so every test starts from a resolved catalog; xUnit builds a
 * new instance, and so rewrites the file, for each test. The main test connects the catalog to
 * bundle MSI packages and restores activity. It then applies a ProductSetup file in preselection
 * and activity modes and checks use case, feature and MSI states.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Packages;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerBL.Tests.Catalogs
{
    /// <summary>
    /// Shares the collection with the other tests that write catalog files, so xUnit runs those
    /// classes one after another rather than in parallel.
    /// </summary>
    [Collection("Catalog files")]
    public class ProductCatalogTests
    {
        /// <summary>
        /// Receives the errors reported through the errors object built in the constructor; the
        /// main test ends by requiring it to be empty.
        /// </summary>
        private readonly List<DaltelixErrors> _raised = new List<DaltelixErrors>();
        private readonly ProductCatalogDocument _catalog;

        public ProductCatalogTests()
        {
            CatalogFiles.Write("ProductCatalog.xml", $@"<ProductCatalog Version=""3"" DownloadUrl=""{CatalogFiles.BaseUrl}"">
 <Product uniqueID=""Studio"" DownloadUrl=""studio/"">
  <DisplayName><label lang=""en"">Studio</label></DisplayName>
  <ProductRelease uniqueID=""R1"" Version=""1.0"" Status=""EoL""/>
  <ProductRelease uniqueID=""R2"" Version=""2.0"" Status=""GA"">
   <Packages><Package uniqueID=""P1""><msiReferences><msiReference Id=""PKG_Core""/></msiReferences>
     <Feature uniqueID=""F_Main"" msiId=""Main""><Feature uniqueID=""F_Drv"" msiId=""Drivers""/></Feature></Package></Packages>
   <UseCases>
    <UseCase uniqueID=""UC_Base""><FeaturesDefList><FeatureRef uniqueIDRef=""F_Main"" Vital=""true""/></FeaturesDefList></UseCase>
    <UseCase uniqueID=""UC_Drv""><FeaturesDefList><FeatureRef uniqueIDRef=""F_Drv""/></FeaturesDefList></UseCase>
   </UseCases>
   <UseCaseTree><UseCaseRef uniqueIDRef=""UC_Base"" Preselected=""true""><UseCaseRef uniqueIDRef=""UC_Drv""/></UseCaseRef></UseCaseTree>
  </ProductRelease>
 </Product>
</ProductCatalog>");
            var errors = CatalogFiles.Errors(_raised);
            // The catalog and its media reader are given the same errors object.
            _catalog = new ProductCatalogDocument(errors, CatalogFiles.Media(errors), null, null);
            // Read returns false on failure, so a broken catalog fails construction before any
            // test body runs. ResolveReferences must follow Read so that references point at their
            // entities, which FeatureRefs_OfAFeature_ReferToItsChildFeaturesOnly checks.
            Assert.True(_catalog.Read(CatalogFiles.Url("ProductCatalog.xml"), "test"));
            _catalog.ResolveReferences();
        }

        /// <summary>
        /// Builds the bundle side that the catalog's msiReference and msiId attributes name:
        /// package PKG_Core with MSI feature Main and its child Drivers, mirroring F_Main and
        /// F_Drv.
        /// </summary>
        private static List<MsiPackage> BundlePackages()
        {
            var package = new MsiPackage(null, XElement.Parse(@"<WixPackageProperties Package=""PKG_Core"" ProductCode=""{11111111-1111-1111-1111-111111111111}"" Version=""2.0""/>"));
            var main = new MsiFeature(null, XElement.Parse(@"<WixPackageFeatureInfo Package=""PKG_Core"" Feature=""Main""/>"));
            package.AddFeature(main);
            main.AddFeature(new MsiFeature(null, XElement.Parse(@"<WixPackageFeatureInfo Package=""PKG_Core"" Feature=""Drivers""/>")));
            return new List<MsiPackage> { package };
        }

        [Fact]
        public void Read_BuildsReleasesPackagesAndUseCaseTree_AndProductSetupChangesStates()
        {
            // The list is kept so that the MSI feature and package states can be checked after the
            // setup is applied; connecting comes before RestoreActivity.
            List<MsiPackage> packages = BundlePackages();
            _catalog.ConnectToBundlePackages(packages);
            Assert.True(_catalog.RestoreActivity());

            UseCaseProduct product = Assert.Single(_catalog.Products);
            Assert.Equal(2, product.Releases.Count);
            // R2 is expected to be active rather than R1, which is listed first and marked EoL.
            Assert.Equal("R2", product.ActiveRelease.UniqueId);
            UseCase useCaseBase = _catalog.FindUseCase("UC_Base", product.UseCases);
            UseCase useCaseDrv = Assert.Single(useCaseBase.UseCases);
            // Only UC_Base carries Preselected in the tree, so after RestoreActivity it is active
            // and its child UC_Drv is not.
            Assert.True(useCaseBase.IsActive);
            Assert.False(useCaseDrv.IsActive);
            var main = (Feature)product.ActiveRelease.Find("F_Main");
            Assert.True(main.IsActive);
            Assert.Equal("Main", Assert.Single(main.MsiComponents).Id);

            // The setup reverses the preselection of both use cases and sets F_Main invisible; the
            // final IsAvailable assert expects the hidden feature to be unavailable.
            string path = CatalogFiles.Write("Setup.xml", @"<ProductSetup><ComponentStates>
  <ComponentState uniqueID=""UC_Base"" Preselected=""false""/><ComponentState uniqueID=""UC_Drv"" Preselected=""true""/>
  <ComponentState uniqueID=""F_Main"" Visible=""false""/>
</ComponentStates></ProductSetup>");
            var setup = new ProductSetup(null, null);
            setup.Read(path);
            Assert.True(setup.Verify(_catalog));
            // Preselection mode runs before Activity mode; the asserts below expect activity to
            // follow the new preselection, with UC_Base off and UC_Drv on.
            Assert.True(_catalog.SetComponentStates(setup, ComponentStateMode.Preselection));
            Assert.True(_catalog.SetComponentStates(setup, ComponentStateMode.Activity));
            // Carries the catalog's feature activity over to the MSI side: Drivers, under Main, is
            // expected to become Local and PKG_Core Present.
            product.SyncStateWithMsiComponents();

            Assert.False(useCaseBase.IsActive);
            Assert.False(main.IsActive);
            Assert.True(useCaseDrv.IsActive);
            Assert.True(((Feature)product.ActiveRelease.Find("F_Drv")).IsActive);
            Assert.Equal(FeatureState.Local, packages[0].Features[0].Features[0].State);
            Assert.Equal(PackageState.Present, packages[0].State);
            Assert.False(main.IsAvailable());
            Assert.Empty(_raised);
        }

        [Fact]
        public void FeatureRefs_OfAFeature_ReferToItsChildFeaturesOnly()
        {
            var main = (Feature)_catalog.Products[0].ActiveRelease.Find("F_Main");
            // F_Main has a single child, F_Drv, and a single FeatureRef, which must resolve to
            // that child and not to F_Main itself.
            Assert.Same(main.Features[0], Assert.Single(main.FeatureRefs).ComponentEntity);
        }

        [Fact]
        public void ConnectToBundlePackages_ThrowsForAPackageTheBundleLacks()
        {
            // An empty package list lacks PKG_Core, the package that P1 references.
            Assert.Throws<MetaDataInconsistencyException>(() => _catalog.ConnectToBundlePackages(new List<MsiPackage>()));
        }
    }
}
