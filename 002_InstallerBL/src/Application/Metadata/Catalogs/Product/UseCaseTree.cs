namespace InstallerBL.Application.Metadata.Catalogs.Product
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
    using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
    using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
    using InstallerBL.Application.Metadata.Catalogs.Common;
    using InstallerBL.Application.Metadata.Catalogs.Interfaces;
    using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
    using InstallerBL.Application.Metadata.Catalogs.Topics;
    using InstallerBL.Application.Metadata.Interfaces;
    using InstallerNetLib.Definitions;
    using InstallerNetLib.Helpers;
    using InstallerNetLib.Logging;

    /// <summary>
    /// Defines the <see cref="UseCaseTree" />.
    /// </summary>
    public class UseCaseTree : PayloadElement, IUseCaseTree
    {
        /// <summary>
        /// Defines the _useCases.
        /// </summary>
        private List<UseCaseRef> _useCases;

        /// <summary>
        /// Gets or sets the UseCases.
        /// </summary>
        public List<UseCaseRef> UseCases
        {
            // The getter creates an empty list on first access, so callers never see null even
            // after the setter was given null.
            get { return this._useCases ?? (this._useCases = new List<UseCaseRef>()); }
            set { this._useCases = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UseCaseTree"/> class.
        /// </summary>
        /// <param name="errorManagerEvents"></param>
        /// <param name="parent">The base view model.</param>
        /// <param name="mediaReader"></param>
        public UseCaseTree(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader) : base(errorManagerEvents, parent, mediaReader)
        {
            // Runs before derived-class fields are read, so the logged ToString shows the count as
            // zero at construction time.
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Instantiates: {this}");
        }

        /// <summary>
        /// Set all the components in the usecase to active.
        /// </summary>
        public void ActivateAllComponents()
        {
            foreach (var useCaseRef in this.UseCases)
            {
                useCaseRef.ActivateAllComponents();
            }
        }

        /// <summary>
        /// Set all the components in the usecase to inactive.
        /// </summary>
        public void DeactivateAllComponents()
        {
            foreach (var useCaseRef in this.UseCases)
            {
                useCaseRef.DeactivateAllComponents();
            }
        }

        /// <summary>
        /// Sets the desired ComponentStates for use cases and features.
        /// </summary>
        /// <param name="componentStates">The component states.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            // A null componentStates yields false without touching any use case ref.
            var setComponentStatesOk = false;

            if (componentStates != null)
            {
                setComponentStatesOk = SetChildComponentStates(componentStates, mode);
            }

            return setComponentStatesOk;
        }

        /// <summary>
        /// Sets the desired ComponentStates for all use case refs.
        /// </summary>
        /// <param name="componentStates">The component states.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// True if all states were set, else false.
        /// </returns>
        private bool SetChildComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            // Stops at the first use case ref that reports failure, so refs after it keep their
            // previous states.
            var setComponentStatesOk = true;
            foreach (var useCaseRef in this.UseCases)
            {
                // Each ref applies the states to its own subtree; a false here makes the whole
                // call return false.
                if (!useCaseRef.SetComponentStates(componentStates, mode))
                {
                    setComponentStatesOk = false;
                    break;
                }
            }

            return setComponentStatesOk;
        }

        /// <summary>
        /// Finds the component ref.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        /// <returns>
        /// The <see cref="ComponentRef"/>.
        /// </returns>
        public ComponentRef FindComponentRef(string uniqueId)
        {
            return UseCaseRef.FindInList(uniqueId, this.UseCases);
        }

        /// <summary>
        /// Finds the root of the ComponentRef.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        /// <returns>
        /// the root ComponentRef.</returns>
        public ComponentRef FindRootComponentRef(string uniqueId)
        {
            return UseCaseRef.FindRootInList(uniqueId, this.UseCases);
        }

        /// <summary>
        /// Finds all component refs in use case tree.
        /// </summary>
        /// <returns>
        /// The <see cref="List{T}"/>.
        /// </returns>
        public List<ComponentRef> FindAllComponentRefs()
        {
            // Results are merged per top-level ref in list order, so components appear in tree
            // order.
            var allComponentRefsList = new List<ComponentRef>();
            foreach (var useCaseRef in this.UseCases)
            {
                var useCaseRefsList = FindAllComponentRefsRecursive(useCaseRef);
                allComponentRefsList = ListHelper.MergeLists(allComponentRefsList, useCaseRefsList);
            }

            return allComponentRefsList;
        }

        /// <summary>
        /// Finds the child use cases to target use case with given unique id.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        /// <returns>
        /// The list of UseCases.
        /// </returns>
        public List<UseCase> FindChildUseCasesToUseCaseUniqueId(string uniqueId)
        {
            var childUseCases = new List<UseCase>();
            foreach (var useCaseRef in this.UseCases)
            {
                // Each ref returns null when the id is not in its subtree; the loop stops at the
                // first non-null answer.
                childUseCases = useCaseRef.FindChildUseCasesToUseCaseUniqueId(uniqueId);
                if (childUseCases != null)
                {
                    break;
                }
            }

            // With no use case refs this returns the empty list; if none matched it returns the
            // last ref's null.
            return childUseCases;
        }

        /// <summary>
        /// Finds the use case ref selected.
        /// </summary>
        /// <param name="useCase">The UseCase.</param>
        /// <returns>
        /// The selected UseCaseRef.
        /// </returns>
        public UseCaseRef FindUseCaseRefForUseCase(UseCase useCase)
        {
            // Among all refs that point to this use case, a preselected one wins; otherwise the
            // first found is used.
            UseCaseRef selectedUseCaseRef = null;
            var foundUseCaseRefs = FindUseCaseRefsToUseCase(useCase);
            foreach (var useCaseRef in foundUseCaseRefs)
            {
                if (useCaseRef.Preselected)
                {
                    selectedUseCaseRef = useCaseRef;
                    break;
                }
            }

            // Returns null only when no ref points to the use case at all.
            if (selectedUseCaseRef == null && foundUseCaseRefs.Count > 0)
            {
                selectedUseCaseRef = foundUseCaseRefs.First();
            }

            return selectedUseCaseRef;
        }

        /// <summary>
        /// Finds the use case refs for given use case.
        /// </summary>
        /// <param name="useCase">The useCase.</param>
        /// <returns>
        /// The list of UseCaseRef.
        /// </returns>
        public List<UseCaseRef> FindUseCaseRefsToUseCase(UseCase useCase)
        {
            var foundUseCaseRefs = new List<UseCaseRef>();

            if (this.UseCases != null)
            {
                foreach (var useCaseRef in this.UseCases)
                {
                    // Reference equality: a use case placed in several branches matches once per
                    // placement.
                    if (useCaseRef.ComponentEntity == useCase)
                    {
                        foundUseCaseRefs.Add(useCaseRef);
                    }

                    // Descends into every ref, including matching ones, because the same use case
                    // can be nested below itself.
                    var childUseCaseRefs = FindChildUseCaseRefsToUseCase(useCaseRef, useCase);
                    foundUseCaseRefs = ListHelper.MergeLists(foundUseCaseRefs, childUseCaseRefs);
                }
            }

            return foundUseCaseRefs;
        }

        /// <summary>
        /// Finds the root use case to target use case.
        /// </summary>
        /// <param name="useCase">The use case.</param>
        /// <returns>
        /// The UseCases.
        /// </returns>
        public List<UseCase> FindRootUseCaseToUseCase(UseCase useCase)
        {
            var rootUseCases = new List<UseCase>();
            var rootUseCaseRefs = new List<UseCaseRef>();
            // Every placement of the use case is walked up separately, so one use case can have
            // several roots.
            var useCaseRefs = FindUseCaseRefsToUseCase(useCase);
            foreach (var useCaseRef in useCaseRefs)
            {
                var rootUseCaseRef = FindRootUseCaseRefToUseCaseRef(useCaseRef);
                // Accumulating rather than adding directly lets two placements sharing a root
                // yield that root once.
                rootUseCaseRefs = ListHelper.AddToAccumulatedList(rootUseCaseRefs, rootUseCaseRef);
            }

            foreach (var rootUseCaseRef in rootUseCaseRefs)
            {
                if (rootUseCaseRef.ComponentEntity is UseCase rootUseCase)
                {
                    rootUseCases = ListHelper.AddToAccumulatedList(rootUseCases, rootUseCase);
                }
            }

            return rootUseCases;
        }

        /// <summary>
        /// Finds the top most active use case to target use case.
        /// </summary>
        /// <param name="useCase">The use case.</param>
        /// <returns>
        /// The UseCases.
        /// </returns>
        public List<UseCase> FindTopMostActiveUseCaseToUseCase(UseCase useCase)
        {
            var topMostUseCases = new List<UseCase>();
            var topMostUseCaseRefs = new List<UseCaseRef>();
            var useCaseRefs = FindUseCaseRefsToUseCase(useCase);
            foreach (var useCaseRef in useCaseRefs)
            {
                // Placements whose own use case is inactive are skipped and contribute no top-most
                // entry.
                if (useCaseRef.ComponentEntity is UseCase { IsActive: true })
                {
                    var topMostUseCaseRef = FindTopMostActiveUseCaseRefToUseCaseRef(useCaseRef);
                    topMostUseCaseRefs = ListHelper.AddToAccumulatedList(topMostUseCaseRefs, topMostUseCaseRef);
                }
            }

            foreach (var topMostUseCaseRef in topMostUseCaseRefs)
            {
                if (topMostUseCaseRef.ComponentEntity is UseCase topMostUseCase)
                {
                    topMostUseCases = ListHelper.AddToAccumulatedList(topMostUseCases, topMostUseCase);
                }
            }


            return topMostUseCases;
        }

        /// <summary>
        /// Finds all component refs recursive.
        /// </summary>
        /// <param name="useCaseRef">The useCaseRef.</param>
        /// <returns>
        /// The list with component refs.
        /// </returns>
        private List<ComponentRef> FindAllComponentRefsRecursive(UseCaseRef useCaseRef)
        {
            var allComponentRefsList = new List<ComponentRef>();
            // The use case ref itself comes first, then its feature refs, then every child subtree
            // depth first.
            allComponentRefsList = ListHelper.AddToAccumulatedList(allComponentRefsList, useCaseRef);
            if (useCaseRef.ComponentEntity is UseCase useCase)
            {
                foreach (var featureRef in useCase.FeatureRefs)
                {
                    allComponentRefsList = ListHelper.AddToAccumulatedList(allComponentRefsList, featureRef);
                }
            }

            if (useCaseRef.ChildUseCaseRefs != null)
            {
                foreach (var childUseCasesRef in useCaseRef.ChildUseCaseRefs)
                {
                    var newAllComponentsList = FindAllComponentRefsRecursive(childUseCasesRef);
                    allComponentRefsList = ListHelper.MergeLists(allComponentRefsList, newAllComponentsList);
                }
            }

            return allComponentRefsList;
        }

        /// <summary>
        /// Search for UseCaseRef in this.UseCases list.
        /// </summary>
        /// <param name="uniqueIdRef">The UniqueId.</param>
        /// <returns>
        /// The UseCaseRef.
        /// </returns>
        private UseCaseRef FindUniqueId(string uniqueIdRef)
        {
            UseCaseRef foundUseCaseRef = null;
            foreach (var useCaseRef in this.UseCases)
            {
                foundUseCaseRef = useCaseRef.FindUniqueId(uniqueIdRef);
                if (foundUseCaseRef != null)
                {
                    break;
                }
            }

            return foundUseCaseRef;
        }

        /// <summary>
        /// Finds the root use case to use case reference.
        /// </summary>
        /// <param name="useCaseRef">The use case ref.</param>
        /// <returns>
        /// The root use case ref.
        /// </returns>
        private UseCaseRef FindRootUseCaseRefToUseCaseRef(UseCaseRef useCaseRef)
        {
            var foundUseCaseRef = useCaseRef;
            // Climbs while the parent is exactly UseCaseRef; a parent of any other type, or null,
            // marks the root.
            while (foundUseCaseRef.Parent != null && foundUseCaseRef.Parent.GetType() == typeof(UseCaseRef))
            {
                foundUseCaseRef = (UseCaseRef)foundUseCaseRef.Parent;
            }

            return foundUseCaseRef;
        }

        /// <summary>
        /// Finds the top most active use case to use case reference.
        /// </summary>
        /// <param name="useCaseRef">The use case ref.</param>
        /// <returns>
        /// The root use case ref.
        /// </returns>
        private UseCaseRef FindTopMostActiveUseCaseRefToUseCaseRef(UseCaseRef useCaseRef)
        {
            var foundUseCaseRef = useCaseRef;
            bool foundTopMostUseCaseRef = false;
            // Climbs only through active parents; the first inactive parent stops the walk and the
            // current ref is kept.
            while (foundUseCaseRef.Parent != null && foundUseCaseRef.Parent.GetType() == typeof(UseCaseRef) &&
                   !foundTopMostUseCaseRef)
            {
                // Example: A(active) > B(inactive) > C(active) > D; starting at D this returns C.
                if (((UseCaseRef)foundUseCaseRef.Parent).ComponentEntity is UseCase { IsActive: true })
                {
                    foundUseCaseRef = (UseCaseRef)foundUseCaseRef.Parent;
                }
                else
                {
                    foundTopMostUseCaseRef = true;
                }
            }

            return foundUseCaseRef;
        }

        /// <summary>
        /// Finds the child use case refs to target use case.
        /// </summary>
        /// <param name="parentUseCaseRef">The parentUseCaseRef.</param>
        /// <param name="useCase">The useCase.</param>
        /// <returns>
        /// The UseCaseRef.
        /// </returns>
        private List<UseCaseRef> FindChildUseCaseRefsToUseCase(UseCaseRef parentUseCaseRef, UseCase useCase)
        {
            var foundUseCaseRefs = new List<UseCaseRef>();
            // No null check here, unlike FindAllComponentRefsRecursive, so ChildUseCaseRefs must
            // be non-null for every ref.
            foreach (var useCaseRef in parentUseCaseRef.ChildUseCaseRefs)
            {
                if (useCaseRef.ComponentEntity == useCase)
                {
                    foundUseCaseRefs.Add(useCaseRef);
                }

                var childUseCaseRefs = FindChildUseCaseRefsToUseCase(useCaseRef, useCase);
                foundUseCaseRefs = ListHelper.MergeLists(foundUseCaseRefs, childUseCaseRefs);
            }

            return foundUseCaseRefs;
        }

        /// <summary>
        /// Determines whether use case for reference is preselected.
        /// </summary>
        /// <param name="uniqueId">The UniqueId.</param>
        /// <returns>True if is preselected, else false.</returns>
        public bool IsUseCasePreselected(string uniqueId)
        {
            var setAsPreselected = false;
            var useCaseRef = FindUniqueId(uniqueId);
            // An unknown id is logged and reported as not preselected.
            if (useCaseRef != null) setAsPreselected = useCaseRef.Preselected;
            else WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"UseCaseRef for uniqueId {uniqueId} not found!");

            return setAsPreselected;
        }

        /// <summary>
        /// Read the related xml node.
        /// </summary>
        /// <param name="node">The XmlNode.</param>
        protected override void ReadContent(XmlNode node)
        {
            // The base content is read first; only direct children with the use case ref tag
            // become top-level entries.
            base.ReadContent(node);
            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == InstallerConstants.InstallerCatalogUseCaseRefTagname)
                    {
                        // Top-level refs get a null parent, which is what ends the upward walks in
                        // the root searches.
                        var useCaseRef = new UseCaseRef(ErrorManagerEvents, null, this.MediaReader);
                        useCaseRef.Read(childNode);
                        this.UseCases.Add(useCaseRef);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the component refs. (Searches compositions and assigns them.)
        /// </summary>
        /// <param name="useCases">The use cases.</param>
        public void ResolveComponentRefs(UseCases.UseCases useCases)
        {
            // Must run after ReadContent so that the refs can be bound to the use case
            // definitions.
            foreach (var useCaseRef in this.UseCases)
            {
                useCaseRef.ResolveComponentRefs(useCases);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The count is left empty only if UseCases is null, which the getter prevents.
            var useCasesCount = string.Empty;
            if (this.UseCases != null)
            {
                useCasesCount = this.UseCases.Count.ToString();
            }

            return $"UseCaseTree:[Count= {useCasesCount} ]";
        }
    }
}
