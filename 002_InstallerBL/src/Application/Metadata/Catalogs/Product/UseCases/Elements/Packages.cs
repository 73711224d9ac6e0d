/*
 * Holds the packages read from a node's package children and answers lookups over them: a package
 * or feature by id at any depth, the packages holding given features, and flat lists of features.
 * It also binds every msi reference to bundle packages, copies activity into the installed flags
 * and applies stored component states to the matching packages and features. The lookups only see
 * what ReadContent has filled in.
 */
using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Product.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// The Packages element of a product release.
    /// </summary>
    public class Packages : PayloadElement, IPackages
    {
        public Packages(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader, ILanguageSelection languageSelection)
            : base(errorManagerEvents, parent, mediaReader)
        {
            LanguageSelection = languageSelection;
        }

        private ILanguageSelection LanguageSelection { get; }

        public List<Package> Items { get; } = new List<Package>();

        public IUseCases UseCases { get; set; }

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            // Clearing makes a second read replace the package list instead of appending to it.
            Items.Clear();
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.InstallerCatalogPackageTagname)
                {
                    var package = new Package(ErrorManagerEvents, this, MediaReader);
                    package.Read(childNode);
                    Items.Add(package);
                }
            }
        }

        public void ConnectMsiPackageReferences(List<MsiPackage> packages)
        {
            Items.ForEach(package => package.ConnectMsiPackageReferences(packages));
        }

        /// <summary>
        /// The package, or the feature at any depth, with that id.
        /// </summary>
        public StdCatalogElement FindUniqueId(string uniqueIdRef)
        {
            // Packages are matched before any feature, so a package id shadows a feature with the
            // same id.
            StdCatalogElement result = Items.Find(package => package.UniqueId == uniqueIdRef);
            foreach (Package package in Items)
            {
                // Once a match is found, the ??= skips the remaining searches; feature trees are
                // searched package by package in list order.
                result ??= FindFeature(package.Features, uniqueIdRef);
            }

            return result;
        }

        private static Feature FindFeature(List<Feature> features, string uniqueId)
        {
            // Each level is checked before descending. Example: sibling A has a child with id X
            // and sibling B itself has id X, so B is returned.
            Feature result = features.Find(feature => feature.UniqueId == uniqueId);
            foreach (Feature feature in features)
            {
                result ??= FindFeature(feature.Features, uniqueId);
            }

            return result;
        }

        public List<MsiReference> GetMsiReferences()
        {
            var result = new List<MsiReference>();
            // Collects only the references held by the packages themselves, in package order,
            // without descending into their features.
            Items.ForEach(package => result.AddRange(package.MsiReferences.MsiReferenceList));
            return result;
        }

        public List<Package> FindPackagesNeededForFeatures(List<FeatureRef> featureRefs)
        {
            var result = new List<Package>();
            foreach (FeatureRef featureRef in featureRefs)
            {
                // A package qualifies if its own id or any nested feature's id equals the
                // reference. References matching nothing add no package, and a package keeps the
                // position of its first hit.
                Package package = Items.Find(item => item.UniqueId == featureRef.UniqueIDRef || FindFeature(item.Features, featureRef.UniqueIDRef) != null);
                if (package != null && !result.Contains(package))
                {
                    result.Add(package);
                }
            }

            return result;
        }

        public List<Feature> FindActiveFeaturesInPackages(List<Package> packages)
        {
            // Features at every depth of the given packages are collected first, then filtered on
            // IsActive.
            return FindAllFeatures(packages).FindAll(feature => feature.IsActive);
        }

        public List<Feature> FindAllFeaturesInPackages()
        {
            return FindAllFeatures(Items);
        }

        private static List<Feature> FindAllFeatures(List<Package> packages)
        {
            var result = new List<Feature>();
            packages.ForEach(package => AddFeatures(result, package.Features));
            return result;
        }

        private static void AddFeatures(List<Feature> result, List<Feature> features)
        {
            foreach (Feature feature in features)
            {
                // Pre-order: each feature precedes its children in the list.
                result.Add(feature);
                AddFeatures(result, feature.Features);
            }
        }

        public void ModifyActiveToInstalled()
        {
            // Package.IsActive also counts active features, so a package with an active feature is
            // marked installed even when it is not selected itself.
            Items.ForEach(package => package.Installed = package.IsActive);
            FindAllFeaturesInPackages().ForEach(feature => feature.Installed = feature.IsActive);
        }

        public void UpdateInstalledStatus(bool installed)
        {
            // Passing false clears Installed on every package and feature; passing true behaves
            // like ModifyActiveToInstalled.
            Items.ForEach(package => package.Installed = installed && package.IsActive);
            FindAllFeaturesInPackages().ForEach(feature => feature.Installed = installed && feature.IsActive);
        }

        public bool VerifyComponent(ComponentState componentState)
        {
            // False for a null state or id, or for an id naming no package or feature.
            return componentState?.UniqueId != null && FindUniqueId(componentState.UniqueId) != null;
        }

        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            var result = true;
            foreach (ComponentState state in componentStates.Items)
            {
                // States with no id, or whose id finds nothing or an element that is not a
                // UseCaseComponent, are skipped without affecting the result.
                if (state.UniqueId != null && FindUniqueId(state.UniqueId) is UseCaseComponent component)
                {
                    // The call comes before the && so every state is applied even after a failure;
                    // the result is false if any one of them failed.
                    result = component.SetComponentState(state, mode) && result;
                }
            }

            return result;
        }
    }
}
