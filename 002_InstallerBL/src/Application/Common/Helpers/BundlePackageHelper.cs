/*
 * Looks up packages and features in a bundle's package list by id, using ordinal string equality
 * and returning null when nothing matches. FindComponent checks each package in list order, first
 * its own id and then its feature tree, and returns the first hit; FindFeature searches only one
 * package's tree. FindFeatureById does the depth-first walk that both feature lookups share.
 */
using InstallerBL.Application.Metadata.Packages;
using System.Collections.Generic;

namespace InstallerBL.Application.Common.Helpers
{
    public static class BundlePackageHelper
    {
        /// <summary>
        /// packages and every Features list reached must be non-null, as they are enumerated
        /// unchecked; MsiPackage and MsiFeature both convert to MsiComponent.
        /// </summary>
        public static MsiComponent FindComponent(List<MsiPackage> packages, string id)
        {
            MsiComponent foundComponent = null;

            foreach (var msiPackage in packages)
            {
                if (msiPackage.Id == id)
                {
                    foundComponent = msiPackage;
                    break;
                }

                var feature = FindFeatureById(msiPackage.Features, id);
                if (feature != null)
                {
                    foundComponent = feature;
                    break;
                }
            }

            return foundComponent;
        }

        public static MsiPackage FindPackage(List<MsiPackage> packages, string id)
        {
            MsiPackage package = null;

            if (packages != null)
            {
                foreach (var msiPackage in packages)
                {
                    if (msiPackage.Id == id)
                    {
                        package = msiPackage;
                        break;
                    }
                }
            }

            return package;
        }
        private static MsiFeature FindFeatureById(List<MsiFeature> features, string featureId)
        {
            MsiFeature feature = null;
            foreach (var msiFeature in features)
            {
                if (msiFeature.Id == featureId)
                {
                    feature = msiFeature;
                    break;
                }

                // This assignment also resets feature to null when the subtree has no match, so
                // the loop moves on to the next sibling.
                feature = FindFeatureById(msiFeature.Features, featureId);
                if (feature != null)
                {
                    break;
                }
            }

            return feature;
        }

        public static MsiFeature FindFeature(List<MsiPackage> packages, string packageId, string featureId)
        {
            MsiFeature feature = null;

            if (packages != null)
            {
                foreach (var msiPackage in packages)
                {
                    if (msiPackage.Id == packageId)
                    {
                        // Only the first package with packageId is searched, even if a later
                        // package with the same id holds the feature.
                        feature = FindFeatureById(msiPackage.Features, featureId);
                        break;
                    }
                }
            }

            return feature;
        }
    }
}
