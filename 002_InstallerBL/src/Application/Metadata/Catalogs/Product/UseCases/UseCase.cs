using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Catalogs.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.Product;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Topics;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// A use case of a product release: <c>&lt;UseCase uniqueID="..."&gt;</c> with DisplayName and
    /// Description labels, Conditions, an Image and the features it installs
    /// (<c>&lt;FeaturesDefList&gt;&lt;FeatureRef .../&gt;</c>). Its sub use cases come from the use case tree.
    /// </summary>
    public class UseCase : StdCatalogElement
    {
        private bool _isActive;

        public UseCase(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IUseCaseTree useCaseTree, IPackages packages, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
            Tree = useCaseTree;
            PackageList = packages;
        }

        private IUseCaseTree Tree { get; }

        private IPackages PackageList { get; }

        public string Description { get; set; }

        public UseCaseConditions Conditions { get; set; }

        public ProductImage ProductImage { get; set; }

        public List<FeatureRef> FeatureRefs { get; } = new List<FeatureRef>();

        /// <summary>
        /// The packages holding the referenced features.
        /// </summary>
        public List<Package> Packages { get; private set; } = new List<Package>();

        /// <summary>
        /// References to the sub use cases, from the use case tree.
        /// </summary>
        public List<UseCaseRef> UseCaseRefs { get; } = new List<UseCaseRef>();

        /// <summary>
        /// The sub use cases.
        /// </summary>
        public List<UseCase> UseCases { get; } = new List<UseCase>();

        /// <summary>
        /// Switching the use case on or off installs or uninstalls its features.
        /// </summary>
        public override bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    if (value)
                    {
                        Install();
                    }
                    else
                    {
                        Uninstall();
                    }
                }
            }
        }

        public bool IsAvailable()
        {
            return Visible ?? true;
        }

        public void AddUseCaseRef(UseCaseRef useCaseRef)
        {
            if (!UseCaseRefs.Contains(useCaseRef))
            {
                UseCaseRefs.Add(useCaseRef);
            }
        }

        public FeatureRef FindFeatureRef(string uniqueId)
        {
            return FeatureRefs.Find(featureRef => featureRef.UniqueIDRef == uniqueId);
        }

        /// <summary>
        /// The package or feature with that id among the components of this use case.
        /// </summary>
        public StdCatalogElement FindElement(string uniqueId)
        {
            StdCatalogElement result = FindElementInList(Packages, uniqueId);
            return result ?? FindElementInList(FindAllUseCaseFeatures(), uniqueId);
        }

        public List<Feature> FindAllUseCaseFeatures()
        {
            var result = new List<Feature>();
            foreach (FeatureRef featureRef in FeatureRefs)
            {
                if (featureRef.ComponentEntity is Feature feature && !result.Contains(feature))
                {
                    result.Add(feature);
                }
            }

            return result;
        }

        public List<Package> FindAllUseCasePackages()
        {
            return new List<Package>(Packages);
        }

        /// <summary>
        /// Selects the use case with all its features.
        /// </summary>
        public void Install()
        {
            SetActive(true);
            FindAllUseCaseFeatures().ForEach(feature => feature.Install());
        }

        /// <summary>
        /// Deselects the use case and the features neither chosen on their own nor used by
        /// another active use case.
        /// </summary>
        public void Uninstall()
        {
            SetActive(false);
            foreach (Feature feature in FindAllUseCaseFeatures())
            {
                if (!feature.IndividualComponent
                    && (feature.UseCases == null || feature.UseCases.FindActiveUseCasesUsingFeature(feature.UniqueId).Count == 0))
                {
                    feature.Uninstall();
                }
            }
        }

        private void SetActive(bool isActive)
        {
            if (_isActive != isActive)
            {
                _isActive = isActive;
                OnPropertyChanged(nameof(IsActive));
                OnPropertyChanged("TotalInstalledSize");
            }
        }

        public void Deactivate()
        {
            IsActive = false;
        }

        public void ActivateAllComponents()
        {
            Install();
        }

        public void DeactivateAllComponents()
        {
            IsActive = false;
            FindAllUseCaseFeatures().ForEach(feature => feature.IsActive = false);
        }

        /// <summary>
        /// When this use case is active, features the target use case has and this one has not
        /// are activated in the target.
        /// </summary>
        public void ActivateNewPreselectedFeatures(UseCase target)
        {
            if (IsActive && target != null)
            {
                foreach (FeatureRef featureRef in target.FeatureRefs)
                {
                    if (FindFeatureRef(featureRef.UniqueIDRef) == null && featureRef.ComponentEntity is Feature feature)
                    {
                        feature.IsActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the selection of this use case and its features over to the same ones of the
        /// target release.
        /// </summary>
        public void Merge(ProductRelease target)
        {
            if (target.Find(UniqueId) is UseCase targetUseCase)
            {
                targetUseCase.IsActive = IsActive;
                foreach (Feature feature in FindAllUseCaseFeatures())
                {
                    if (target.Find(feature.UniqueId) is Feature targetFeature)
                    {
                        targetFeature.IsActive = feature.IsActive;
                        targetFeature.IndividualComponent = feature.IndividualComponent;
                    }
                }
            }
        }

        public void ModifyActiveToInstalled()
        {
            Installed = IsActive;
            FindAllUseCaseFeatures().ForEach(feature => feature.Installed = feature.IsActive);
        }

        public void UpdateInstalledStatus(bool installed)
        {
            Installed = installed && IsActive;
            FindAllUseCaseFeatures().ForEach(feature => feature.Installed = installed && feature.IsActive);
        }

        public bool VerifyComponent(ComponentState componentState)
        {
            return componentState?.UniqueId != null && componentState.UniqueId == UniqueId;
        }

        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            var result = true;
            ComponentState state = componentStates?.FindState(UniqueId);
            if (state != null)
            {
                result = SetInternalProperties(state, mode);
            }

            return result;
        }

        /// <summary>
        /// Restores the stored activity of the use case and its features; a preselection from a
        /// product setup wins over the stored activity.
        /// </summary>
        public void RestoreActivity(ProductReleaseState releaseState)
        {
            InstallState state = releaseState.FindElement(UniqueId);
            if (state != null)
            {
                Installed = state.Installed;
                if (!ComponentState.IsAttributeUsed(ComponentStateAttribute.Preselected))
                {
                    IsActive = state.IsActive;
                }
            }

            foreach (Feature feature in FindAllUseCaseFeatures())
            {
                InstallState featureState = releaseState.FindElement(feature.UniqueId);
                if (featureState != null)
                {
                    feature.Installed = featureState.Installed;
                    feature.IsActive = featureState.IsActive;
                }
            }
        }

        public void RestoreIndividualComponent(ProductReleaseState releaseState)
        {
            foreach (Feature feature in FindAllUseCaseFeatures())
            {
                InstallState featureState = releaseState?.FindElement(feature.UniqueId);
                if (featureState != null)
                {
                    feature.IndividualComponent = featureState.IndividualComponent;
                }
            }
        }

        /// <summary>
        /// Language packages follow the stored language selection.
        /// </summary>
        public void RestoreLanguagePackActivity(ProductReleaseState releaseState)
        {
            foreach (Package package in Packages)
            {
                foreach (MsiReference reference in package.MsiReferences.MsiReferenceList)
                {
                    if (!string.IsNullOrEmpty(reference.ProductLanguage))
                    {
                        LanguageState languageState = releaseState.FindLanguageElement(reference.ProductLanguage);
                        if (languageState != null)
                        {
                            reference.Active = languageState.IsActive;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connects the feature references to the features of the release; a reference to a
        /// feature the release does not have is an inconsistent catalog.
        /// </summary>
        public void ResolveEntities(Elements.Packages packages)
        {
            foreach (FeatureRef featureRef in FeatureRefs)
            {
                featureRef.ComponentEntity = packages.FindUniqueId(featureRef.UniqueIDRef)
                    ?? throw new MetaDataInconsistencyException($"ID: '{UniqueId}' FeatureRef '{featureRef.UniqueIDRef}' names no feature of the release.");
            }

            Packages = packages.FindPackagesNeededForFeatures(FeatureRefs);
        }

        /// <summary>
        /// A use case without its own visibility takes the one of its node in the use case tree.
        /// </summary>
        public void ResolveProperties(UseCaseTree useCaseTree)
        {
            Visible ??= useCaseTree.FindUseCaseRefForUseCase(this)?.Visible;
        }

        public void ResolveComponentsTopics(ComponentTopics componentTopics)
        {
            FindAllUseCaseFeatures().ForEach(feature => feature.ResolveComponentTopic(componentTopics));
        }

        /// <summary>
        /// Finds the sub use cases named by the use case references.
        /// </summary>
        public void ResolveUseCasesReferences(List<UseCase> useCases)
        {
            UseCases.Clear();
            foreach (UseCaseRef useCaseRef in UseCaseRefs)
            {
                UseCase useCase = FindElementInList(useCases, useCaseRef.UniqueIDRef);
                if (useCase != null && useCase != this && !UseCases.Contains(useCase))
                {
                    UseCases.Add(useCase);
                }
            }
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            Description = ReadLabel(node, InstallerConstants.InstallerCatalogDescriptionTagname);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.InstallerConditionsTagname)
                {
                    Conditions = new UseCaseConditions(ErrorManagerEvents, this, MediaReader);
                    Conditions.Read(childNode);
                }
                else if (childNode.Name == InstallerConstants.ImageTagname)
                {
                    ProductImage = new ProductImage(ErrorManagerEvents, this, MediaReader);
                    ProductImage.Read(childNode);
                }
                else if (childNode.Name == InstallerConstants.FeaturesDefListTagname)
                {
                    foreach (XmlNode refNode in childNode.ChildNodes)
                    {
                        if (refNode.Name == InstallerConstants.InstallerCatalogFeatureRefTagname)
                        {
                            var featureRef = new FeatureRef(ErrorManagerEvents, this, MediaReader);
                            featureRef.Read(refNode);
                            FeatureRefs.Add(featureRef);
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return $"UseCase: UniqueId={UniqueId} IsActive={IsActive} Installed={Installed} Visible={Visible}";
        }
    }
}
