/*
 * Carries a product's state to and from XML and applies a stored state back onto the live product
 * model. The constructor taking a UseCaseProduct records identity and version data, the version of
 * the latest release as Upgrade, and an installed flag. It also stores a ReleaseSerializer for the
 * first release that has an active use case. SetState later takes the latest release, pushes the
 * stored use-case states into it through the ReleaseSerializer with the same UniqueId, and
 * deactivates every other release. Problems during SetState are reported through the
 * IErrorManagerEvents passed to a constructor, and progress is written to WixLogger.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable()]
    public class ProductSerializer
    {
        public string UniqueId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Version { get;set; }

        /// <summary>
        /// Null when the product has no latest release.
        /// </summary>
        public string Upgrade { get; set; }

        public EProductStatus Status { get; set; }

        /// <summary>
        /// The single release node.
        /// </summary>
        [XmlElement(ElementName = "Release")]
        public ReleaseSerializer[] Releases { get; set; }

        /// <summary>
        /// None of the constructors here fill this array, so it only carries values assigned from
        /// outside or read from XML.
        /// </summary>
        [XmlElement(ElementName = "CatalogItemUniqueIds")]
        public string[] CatalogItemUniqueIds { get; set; }

        /// <summary>
        /// Needed by XmlSerializer; SetState reports through the error sink of the other
        /// constructors.
        /// </summary>
        public ProductSerializer()
        {
        }

        /// <summary>
        /// Sets only the error sink; all data properties stay at their defaults until they are
        /// assigned or deserialized.
        /// </summary>
        public ProductSerializer(IErrorManagerEvents errorManagerEvents) 
        {
            ErrorManagerEvents = errorManagerEvents;
        }

        public ProductSerializer(IErrorManagerEvents errorManagerEvents, UseCaseProduct product)
        {
            ErrorManagerEvents = errorManagerEvents;
            Description = product.Description;
            Name = product.DisplayName;
            UniqueId = product.UniqueId;
            Version = product.Version;
            if (product.LatestRelease != null)
            {
                Upgrade = product.LatestRelease.Version;
            }
            // The product-level status comes from product.Installed and does not depend on which
            // release, if any, is stored in Releases.
            Status = product.Installed ? EProductStatus.Installed : EProductStatus.Available;
            AddReleases(product);
        }

        /// <summary>
        /// Assigned only by the two constructors with parameters; it receives both error events
        /// raised in this class.
        /// </summary>
        private IErrorManagerEvents ErrorManagerEvents { get; }

        private void AddReleases(UseCaseProduct useCaseProduct)
        {
            // If no release has an active use case, Releases stays null and only a log line is
            // written. Later SetState calls will then find no matching release serializer.
            ProductRelease productRelease = FindUseCaseReleaseActuallyInstalled(useCaseProduct);          
            if (productRelease != null) 
            {
                Releases = new ReleaseSerializer[1]; // only one version of product can be installed at a time
                Releases[0] = new ReleaseSerializer(productRelease);
            }
            else
            {
                WixLogger.Print(GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name),
                   $"No installed release found for product {useCaseProduct.UniqueId}");
            }
        }

        private ProductRelease FindUseCaseReleaseActuallyInstalled(UseCaseProduct useCaseProduct)
        {
            // List.Find returns the first release in list order that passes the check, or null; a
            // null product or release list also yields null.
            return useCaseProduct?.Releases?.Find(release => 
                IsReleaseInstalled(useCaseProduct, release)
            );
        }

        private ReleaseSerializer FindMatchingReleaseSerializer(ProductRelease latestStableRelease)
        {
            ReleaseSerializer matchingReleaseSerializer = null;
            // A null Releases array becomes an empty list, so the count is 0 and the error path
            // runs. Exactly one id match is required: with 0 or 2 matches, the error event fires
            // and null is returned.
            List<ReleaseSerializer> matchingReleaseSerializers = Releases?.ToList().FindAll(releaseSerializer => releaseSerializer.UniqueId == latestStableRelease.UniqueId) ?? new List<ReleaseSerializer>();
            if (matchingReleaseSerializers.Count == 1)
            {
                matchingReleaseSerializer = matchingReleaseSerializers[0];
            }
            else
            {
                InvokeReleaseNumberNotUniqueErrorEvent(System.Reflection.MethodBase.GetCurrentMethod()?.Name, matchingReleaseSerializers);
            }
            return matchingReleaseSerializer;
        }

        private bool IsReleaseInstalled(UseCaseProduct useCaseProduct, ProductRelease productRelease)
        {
            bool isInstalled = false;

            // A release counts as installed as soon as any of its top-level use cases is active,
            // and nested use cases are not inspected. Every use case up to the first active one is
            // logged, and the loop stops there.
            foreach (UseCase ucr in productRelease.UseCases.Items)
            {
                var msg = $"    ucr.v {productRelease.Version} uc.Installed= {ucr.Installed} uc.IsActive= {ucr.IsActive}";
                WixLogger.Print(GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name), msg);
                if (ucr.IsActive)
                {
                    isInstalled = true;
                    WixLogger.Print(GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name),
                                    "Found installed use case. Prod: " + useCaseProduct.UniqueId + " Rel: " 
                                    + productRelease.UniqueId + " Version: " 
                                    + productRelease.Version +  " UseCase: " + ucr.UniqueId);
                    break;
                }
            }
            return isInstalled;
        }

        public bool IsUseCaseInstalled(string uniqueId)
        {
            bool isUseCaseInstalled = false;
            if (Releases != null)
            {
                // Delegates to each stored release, where the id comparison ignores case and only
                // top-level use cases are examined.
                isUseCaseInstalled = Releases.Any(release => release.IsUseCaseInstalled(uniqueId));
            }
            return isUseCaseInstalled;
        }

        public void SetState(UseCaseProduct product)
        {
            SetStateOfAllReleases(product);
        }

        /// <summary>
        /// The releases of a product can be installed parallely, due to the fact that they 
        /// form a successor pair. But only one of these releases is active and it is the       
        /// latest stable release in general. We want always the latest stable release.
        /// Therefore we activate this release and deactivate all the other releases. 
        /// </summary>
        private void SetStateOfAllReleases(UseCaseProduct product)
        {
            // With no latest release nothing is changed, and the other releases are not
            // deactivated either.
            ProductRelease latestStableRelease = product.LatestRelease;
            if (latestStableRelease != null)
            {
                SetStateOfWantedProductRelease(product, latestStableRelease);
                DeactivateUnwantedProductReleases(product, latestStableRelease);
            }
        }

        private void SetStateOfWantedProductRelease(UseCaseProduct product, ProductRelease latestStableRelease)
        {
            ReleaseSerializer matchingReleaseSerializer = FindMatchingReleaseSerializer(latestStableRelease);
            matchingReleaseSerializer?.SetState(latestStableRelease);

            // No unique stored release matched, so after the error is reported the latest release
            // is deactivated as well. Together with DeactivateUnwantedProductReleases, this leaves
            // every release of the product deactivated.
            if (matchingReleaseSerializer == null)
            {
                InvokeWrongNumberOfReleasesFoundForProductErrorEvent(System.Reflection.MethodBase.GetCurrentMethod()?.Name, product);
                latestStableRelease.DeactivateAllComponents();
            }
        }

        private void DeactivateUnwantedProductReleases(UseCaseProduct product, ProductRelease latestStableRelease)
        {
            WixLogger.Print(GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name),
                $"Found {product.Releases.Count} product releases.");
            int countOfDeactivated = 0;
            foreach (ProductRelease productRelease in product.Releases)
            {
                // The comparison is by reference, so only the exact object returned by
                // LatestRelease is spared. Example: with three releases and the latest one second
                // in the list, the count ends at 2.
                if (latestStableRelease == null || productRelease != latestStableRelease)
                {
                    countOfDeactivated++;
                    productRelease.DeactivateAllComponents();
                }
            }
            WixLogger.Print(GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name),
               $"Deactivated {countOfDeactivated} product releases.");
        }

        private void InvokeReleaseNumberNotUniqueErrorEvent(string methodName, List<ReleaseSerializer> matchingReleaseSerializer)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            // The message gives how many matches were found, which is 0 or more than 1 on this
            // path.
            ErrorManagerEvents.Error(
                this, 
                DaltelixErrors.ReleaseNumberNotUnique, 
                $"{classMethodInfo}: found {matchingReleaseSerializer.Count} releases found for product in ProductSerializer.");
        }

        private void InvokeWrongNumberOfReleasesFoundForProductErrorEvent(string methodName, UseCaseProduct product)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(
                this, 
                DaltelixErrors.WrongNumberOfReleasesFoundForProduct, 
                $"{classMethodInfo}: wrong number of releases found for product {product.UniqueId}");
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
