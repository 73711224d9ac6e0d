/*
 * Holds the use cases read from a catalog XML node and answers queries across them about feature
 * references: which use cases reference a feature, which of them are active, and which depend on a
 * vital feature. ReadUseCases builds Items from matching child nodes, and hands each new UseCase
 * the same tree, packages and media reader given to the constructor. The Resolve methods wire each
 * use case to packages, the use case tree and component topics by delegating to every item.
 * Several queries first find the use case that owns a FeatureRef, then ask UseCaseTree to climb
 * from it to root or top-most active use cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Topics;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    public class UseCases : PayloadElement, IUseCases
    {
        #region Data members ...................................................
        private List<UseCase> _items;
        /// <summary>
        /// The getter never yields null: a null assigned through the setter is replaced by a new
        /// empty list on the next read.
        /// </summary>
        public List<UseCase> Items { get { return _items ?? (_items = new List<UseCase>()); } set { _items = value; } }
        /// <summary>
        /// Both the tree and the packages are passed on to every UseCase built in ReadUseCases, and
        /// are also used directly by the queries below.
        /// </summary>
        public IUseCaseTree UseCaseTree { get; set; }
        public IPackages Packages { get; set; }
        #endregion

        #region Constructors --------------------------------------------------
        public UseCases(IErrorManagerEvents errorManagerEvents, IUseCaseTree useCaseTree, IPackages packages, IMediaReader mediaReader) : base(errorManagerEvents, mediaReader)
        {
            UseCaseTree = useCaseTree;
            Packages = packages;
        }
        #endregion

        #region Public methods ..................................................
        /// <summary>
        /// Collects matching refs from every use case, active or not, by ordinal string comparison.
        /// Refs from several use cases are all returned, and the list is empty when nothing
        /// matches.
        /// </summary>
        public List<FeatureRef> FindAllFeatureRefsToFeature(string uniqueId)
        {
            List<FeatureRef> list = new List<FeatureRef>();
            foreach (UseCase usecase in Items)
            {
                foreach (FeatureRef featureRef in usecase.FeatureRefs)
                {
                    if (featureRef.UniqueIDRef == uniqueId)
                    {
                        list.Add(featureRef);
                    }
                }
            }
            return list;
        }
        public List<UseCase> FindRootUseCaseForFeatureRef(FeatureRef featureRef)
        {
            // The owner is found by matching this exact ref. If no use case holds it, parent is
            // null and the null is passed to the tree unchanged.
            UseCase parent = FindParentUseCaseToFeatureRef(featureRef);
            return UseCaseTree.FindRootUseCaseToUseCase(parent);
        }
        /// <summary>
        /// Works in two passes. It first gathers refs that sit in active use cases, point at
        /// featureUniqueId, are marked Vital and resolve to an active Feature. It then climbs from
        /// each ref's owning use case to the top-most active use cases. Example: if active use
        /// cases A and B both hold a vital ref to active feature F, the climbs from A and from B
        /// are merged into one result.
        /// </summary>
        public List<UseCase> FindActiveUseCasesDependentOnActiveVitalFeature(string featureUniqueId)
        {
            List<UseCase> result = new List<UseCase>();
            List<FeatureRef> featureRefs = new List<FeatureRef>();
            foreach (UseCase useCase in Items)
            {
                if (useCase.IsActive)
                {
                    foreach (FeatureRef featureRef in useCase.FeatureRefs)
                    {
                        if (featureRef.UniqueIDRef == featureUniqueId)
                        {
                            if (featureRef.Vital)
                            {
                                if (featureRef.ComponentEntity is Feature feature && feature.IsActive)
                                {
                                    // AddToAccumulatedList returns the list to keep, so the result
                                    // is reassigned rather than relying on in-place mutation.
                                    featureRefs = ListHelper.AddToAccumulatedList(featureRefs, featureRef);
                                }
                            }
                        }
                    }
                }
            }
            foreach (FeatureRef featureRef in featureRefs)
            {
                // The ref was taken from a use case in Items, so this lookup returns the first use
                // case whose FeatureRefs contain it.
                UseCase parent = FindParentUseCaseToFeatureRef(featureRef);
                
                if (parent.IsActive)
                {
                    List<UseCase> dependentUseCases = UseCaseTree.FindTopMostActiveUseCaseToUseCase(parent);
                    // A null answer from the tree adds nothing, so a use case with no active
                    // ancestors contributes no entries.
                    if (dependentUseCases != null)
                    {
                        result = ListHelper.MergeLists(result, dependentUseCases);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the vital search, this method ignores the Vital flag and returns the referencing
        /// use case itself, with no climb through the tree.
        /// </summary>
        public List<UseCase> FindActiveUseCasesUsingFeature(string featureUniqueId)
        {
            var result = new List<UseCase>();

            foreach (UseCase usecase in Items)
            {
                if (usecase.IsActive)
                {
                    foreach (FeatureRef featureRef in usecase.FeatureRefs)
                    {
                        if (featureRef.UniqueIDRef == featureUniqueId)
                        {
                            if (featureRef.ComponentEntity is Feature feature1 && feature1.IsActive)
                            {
                                result = ListHelper.AddToAccumulatedList(result, usecase);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same walk as FindActiveUseCasesUsingFeature, except that the Feature's own activity is
        /// not checked. Any ref that resolves to a Feature counts.
        /// </summary>
        public List<UseCase> FindActiveUseCasesHavingFeatureAsOption(string featureUniqueId)
        {
            var result = new List<UseCase>();

            foreach (UseCase usecase in Items)
            {
                if (usecase.IsActive)
                {
                    foreach (FeatureRef featureRef in usecase.FeatureRefs)
                    {
                        if (featureRef.UniqueIDRef == featureUniqueId)
                        {
                            if (featureRef.ComponentEntity is Feature)
                            {
                                result = ListHelper.AddToAccumulatedList(result, usecase);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches on the resolved Feature object through List.Contains rather than on the id
        /// string, so refs whose entity is not yet resolved never match.
        /// </summary>
        private List<FeatureRef> FindAllFeatureRefsToFeatures(List<Feature> features)
        {
            List<FeatureRef> result = new List<FeatureRef>();
            foreach (UseCase useCase in Items)
            {
                foreach (FeatureRef featureRef in useCase.FeatureRefs)
                {
                    if (featureRef.ComponentEntity is Feature feature && features.Contains(feature))
                    {
                        result = ListHelper.AddToAccumulatedList(result, featureRef);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Only the inner loop is left by break, so the null check that follows stops the outer
        /// loop once the owner is found. The result is null when no use case contains the ref.
        /// </summary>
        private UseCase FindParentUseCaseToFeatureRef(FeatureRef featureRef)
        {
            UseCase useCaseResult = null;
            foreach (UseCase useCase in Items)
            {
                foreach (FeatureRef featureRefAux in useCase.FeatureRefs)
                {
                    if (featureRefAux == featureRef)
                    {
                        useCaseResult = useCase;
                        break;
                    }
                }
                if (useCaseResult != null)
                {
                    break;
                }
            }
            return useCaseResult;
        }
        /// <summary>
        /// Returns the first use case with an equal UniqueId, or null. When ids repeat, the earlier
        /// item wins.
        /// </summary>
        public UseCase FindUniqueId(string uniqueIdRef)
        {
            UseCase resultUseCase = null;
            foreach (UseCase usecase in Items)
            {
                if (usecase.UniqueId == uniqueIdRef)
                {
                    resultUseCase = usecase;
                    break;
                }
            }
            return resultUseCase;
        }
        /// <summary>
        /// Each use case searches its own refs, and the first non-null hit ends the scan, so the
        /// order of Items decides which ref is returned when ids repeat.
        /// </summary>
        public FeatureRef FindFeatureRef(string uniqueId)
        {
            FeatureRef featureRefResult = null;
            foreach (UseCase usecase in Items)
            {
                featureRefResult = usecase.FindFeatureRef(uniqueId);
                if(featureRefResult != null)
                {
                   break;
                }
            }
            return featureRefResult;
        }
        #endregion

        #region Private methods -------------------------------------------------
        /// <summary>
        /// Takes the active features of the given packages from Packages, then reports true as soon
        /// as any ref to one of them is Vital. The activity of the owning use case is not checked.
        /// </summary>
        public bool IsAnyChildVitalActive(List<Package> packages)
        {
            var isAnyVitalActive = false;
            var features = Packages.FindActiveFeaturesInPackages(packages);
            foreach (FeatureRef featureRef in FindAllFeatureRefsToFeatures(features))
            {
                if (featureRef.Vital)
                {
                    isAnyVitalActive = true;
                    break;
                }
            }
            return isAnyVitalActive;
        }
        /// <summary>
        /// Asks each ref to the feature to search below itself, and stops at the first ref that
        /// reports a vital feature. It returns false when no ref exists.
        /// </summary>
        public bool IsDownTreeAnyVitalFeature(string uniqueId)
        {
            var isAnyVitalActive = false;
            foreach (FeatureRef featureRef in FindAllFeatureRefsToFeature(uniqueId))
            {
                if (featureRef.IsDownTreeAnyVitalFeature())
                {
                    isAnyVitalActive = true;
                    break;
                }
            }
            return isAnyVitalActive;
        }
        public void ResolveParents(ProductRelease productRelease, Elements.Packages packages)
        {
            // The parent is set before entities are resolved, so each use case sees the product
            // release as its parent while it resolves.
            Parent = productRelease;
            foreach (UseCase useCase in Items)
            {
                useCase.ResolveEntities(packages);
            }
        }

        /// <summary>
        /// The root ref is looked up in the UseCaseTree property, while the use case resolves
        /// against the useCaseTree argument. A use case with no root ref in the tree is skipped
        /// entirely: it gets neither child refs nor property resolution.
        /// </summary>
        public void ResolveProperties(UseCaseTree useCaseTree)
        {
            if (Items != null)
            {
                foreach (UseCase useCase in Items)
                {
                    if (useCase != null)
                    {
                        ComponentRef useCaseRef = UseCaseTree.FindRootComponentRef(useCase.UniqueId);
                        if (useCaseRef != null)
                        {
                            UseCaseRef usecaseRef;
                            if ((usecaseRef = useCaseRef as UseCaseRef) != null)
                            {
                                // Child refs are copied only when the root ref is a UseCaseRef.
                                // Other ComponentRef kinds go straight to property resolution.
                                foreach (UseCaseRef childUseCaseRef in usecaseRef.ChildUseCaseRefs)
                                {
                                    useCase.AddUseCaseRef(childUseCaseRef);
                                }
                            }
                            useCase.ResolveProperties(useCaseTree);
                        }
                    }
                }
            }
        }

        public void ResolveComponentsTopics(ComponentTopics componentTopics)
        {
            // A null topics argument turns the whole call into a no-op, and null entries in Items
            // are skipped.
            if (Items != null && componentTopics != null)
            {
                foreach (UseCase useCase in Items)
                {
                    useCase?.ResolveComponentsTopics(componentTopics);
                }
            }
        }

        public void ResolveUseCasesReferences()
        {
            WixLogger.Info(GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name, $"Resolve use cases references, usecases count={Items.Count}");
            foreach (UseCase useCase in Items)
            {
                // The whole list is passed in so that each use case can find the other use cases
                // it refers to.
                useCase.ResolveUseCasesReferences(Items);
            }
        }

        public void ActivateAllComponents()
        {
            foreach (UseCase useCase in Items)
            {
                useCase.ActivateAllComponents();
            }
        }

        public void DeactivateAllComponents()
        {
            foreach (UseCase useCase in Items)
            {
                useCase.DeactivateAllComponents();
            }
        }
        /// <summary>
        /// Returns true if any use case accepts the state, and stops at the first that does. It
        /// returns false when Items is empty.
        /// </summary>
        public bool VerifyComponent(ComponentState componentState)
        {
            var result = false;
            foreach (UseCase useCase in Items)
            {
                if (useCase.VerifyComponent(componentState))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Stops at the first use case that fails, so the use cases after it are left untouched and
        /// states may be only partly applied. It returns true when Items is empty.
        /// </summary>
        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            var result = true;
            foreach (UseCase useCase in Items)
            {
                if (!useCase.SetComponentStates(componentStates, mode))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        public void RestoreIndividualComponent(ProductReleaseState releaseState)
        {
            if (Items != null)
            {
                foreach (UseCase useCase in Items)
                {
                    useCase.RestoreIndividualComponent(releaseState);
                }
            }
        }

        /// <summary>
        /// Unlike RestoreIndividualComponent, this method skips a null release state and null use
        /// case entries.
        /// </summary>
        public void RestoreLanguagePackActivity(ProductReleaseState releaseState)
        {
            if (Items != null && releaseState != null)
            {
                foreach (UseCase useCase in Items)
                {
                    useCase?.RestoreLanguagePackActivity(releaseState);
                }
            }
        }

        public void ModifyActiveToInstalled()
        {
            if (Items != null)
            {
                foreach (UseCase useCase in Items)
                {
                    useCase.ModifyActiveToInstalled();
                }
            }
        }

        public void UpdateInstalledStatus(bool installed)
        {
            if (Items != null)
            {
                foreach (UseCase useCase in Items)
                {
                    useCase.UpdateInstalledStatus(installed);
                }
            }
        }
        /// <summary>
        /// The target is flagged as an internal update while use cases are merged into it. The flag
        /// is cleared after new preselected features are activated, so that step runs under the
        /// flag too.
        /// </summary>
        public void Merge(ProductRelease target)
        {
            if (target != null && Items != null)
            {
                target.SetInternalUpdate(true);
                foreach(UseCase usecase in Items)
                {
                    usecase?.Merge(target);
                }
                ActivateNewPreselectedFeatures(target);
                target.SetInternalUpdate(false);
            }
        }
        /// <summary>
        /// Pairs each target use case with the source use case that has the same UniqueId. Target
        /// use cases with no match in this catalog are left as they are.
        /// </summary>
        private void ActivateNewPreselectedFeatures(ProductRelease target)
        {
            if (target?.UseCases?.Items != null)
            {
                foreach (UseCase useCase in target.UseCases.Items)
                {
                    UseCase usecaseInSource;
                    if((usecaseInSource=FindUniqueId(useCase.UniqueId)) != null)
                    {
                        usecaseInSource.ActivateNewPreselectedFeatures(useCase);
                    }
                }
            }
        }
        #endregion

        public override string ToString()
        {
            var countString = String.Empty;
            if (Items != null)
            {
                // Items is never null here, so the count is always filled in, for example
                // "UseCases:[Count= 3 ]".
                countString = Items.Count.ToString();
            }
            return "UseCases:[Count= " + countString + " ]";
        }
        ///************************************************************************
        /// Methods for metadata file reading 
        ///************************************************************************
        #region Read xml methods ...................................................

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }
        protected override void ReadContent(XmlNode node)
        {
            ReadUseCases(node);
        }
        private void ReadUseCases(XmlNode node)
        {
            // Each read replaces the list, so items from an earlier read are dropped. A null node
            // leaves an empty list.
            Items = new List<UseCase>();
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Only children named with the use case tag are read; any other child node is
                    // ignored.
                    if (child.Name == InstallerConstants.InstallerCatalogUseCaseTagname)
                    {
                        // Passes this collection as the owner together with the shared tree,
                        // packages and media reader, so every use case queries the same catalog
                        // objects.
                        UseCase newUseCase = new UseCase(ErrorManagerEvents, this, UseCaseTree, Packages, MediaReader);
                        newUseCase.Read(child);
                        Items.Add(newUseCase);
                    }
                }
            }
        }
        #endregion
    }
}
