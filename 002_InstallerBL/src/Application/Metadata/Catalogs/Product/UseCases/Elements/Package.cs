using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// A package of a product release: its bundle packages (msiReferences, one per language for
    /// language packs) and its features.
    /// </summary>
    public class Package : UseCaseComponent
    {
        public Package(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
            MsiReferences = new MsiReferences(errorManagerEvents, this, mediaReader);
        }

        public List<Feature> Features { get; } = new List<Feature>();

        /// <summary>
        /// A package is active while it is selected itself or one of its features is.
        /// </summary>
        public override bool IsActive
        {
            get { return base.IsActive || Features.Exists(feature => feature.IsActive || feature.IsAnyChildActive()); }
            set { base.IsActive = value; }
        }

        public override void Install()
        {
            base.Install();
            Features.ForEach(feature => feature.Install());
        }

        public override void Uninstall()
        {
            base.Uninstall();
            Features.ForEach(feature => feature.Uninstall());
        }

        /// <summary>
        /// True when a use case needs the feature with this id (a vital reference).
        /// </summary>
        public bool IsComponentVital(string id)
        {
            var useCases = FindPackages()?.UseCases;
            return useCases != null && useCases.FindAllFeatureRefsToFeature(id).Exists(featureRef => featureRef.Vital);
        }

        /// <summary>
        /// Installed size of the bundle packages of an active package; language packages count
        /// only for the selected languages.
        /// </summary>
        public long TotalInstalledSize(ILanguageSelection languageSelection)
        {
            long result = 0L;
            if (IsActive)
            {
                foreach (MsiReference reference in MsiReferences.MsiReferenceList)
                {
                    if (string.IsNullOrEmpty(reference.ProductLanguage) || languageSelection?.GetLanguage(reference.ProductLanguage)?.Selected == true)
                    {
                        reference.MsiPackages.ForEach(package => result += package.InstalledSize);
                    }
                }
            }

            return result;
        }

        public void ConnectMsiPackageReferences(List<MsiPackage> packages)
        {
            MsiReferences.ConnectMsiPackages(packages, UniqueId);
            Features.ForEach(feature => feature.ConnectMsiPackageReferences(packages));
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.InstallerCatalogFeatureTagname)
                {
                    var feature = new Feature(ErrorManagerEvents, this, MediaReader);
                    feature.Read(childNode);
                    Features.Add(feature);
                }
            }
        }

        public override string ToString()
        {
            return $"Package: UniqueId={UniqueId} IsActive={IsActive} Installed={Installed}";
        }
    }
}
