/*
 * Holds one node of a tree of use case references read from catalog XML, and walks that tree
 * recursively for lookup, activation and state updates. ReadContent builds the children.
 * ResolveComponentRefs then links each node to its UseCase. The activation methods and
 * FindChildUseCasesToUseCaseUniqueId act only on nodes whose ComponentEntity is a UseCase, so they
 * depend on that resolve step. Searches run depth-first, the node before its children, and stop at
 * the first match.
 */
using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// Node of the use case tree: <c>&lt;UseCaseRef uniqueIDRef="..." Preselected="true"&gt;</c> with the
    /// references of its sub use cases as children.
    /// </summary>
    public class UseCaseRef : ComponentRef
    {
        public UseCaseRef(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public bool Preselected { get; set; }

        public List<UseCaseRef> ChildUseCaseRefs { get; } = new List<UseCaseRef>();

        /// <summary>
        /// Searches the references and all their children.
        /// </summary>
        public static ComponentRef FindInList(string uniqueId, List<UseCaseRef> useCaseRefs)
        {
            // Returns the first match in list order, searching each root's whole subtree before
            // moving to the next root; an empty list or no match gives null.
            ComponentRef result = null;
            foreach (UseCaseRef useCaseRef in useCaseRefs)
            {
                result = useCaseRef.FindUniqueId(uniqueId);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Searches only the given (root) references.
        /// </summary>
        public static ComponentRef FindRootInList(string uniqueId, List<UseCaseRef> useCaseRefs)
        {
            // List.Find gives null when no root has the id; descendants are not searched.
            return useCaseRefs.Find(useCaseRef => useCaseRef.UniqueIDRef == uniqueId);
        }

        public UseCaseRef FindUniqueId(string uniqueId)
        {
            // The node itself wins over its descendants, and ??= skips the remaining children once
            // a match is found, so the result is the first hit in pre-order.
            UseCaseRef result = UniqueIDRef == uniqueId ? this : null;
            foreach (UseCaseRef child in ChildUseCaseRefs)
            {
                result ??= child.FindUniqueId(uniqueId);
            }

            return result;
        }

        /// <summary>
        /// The sub use cases of the use case with that id, or null when it is not below this node.
        /// </summary>
        public List<UseCase> FindChildUseCasesToUseCaseUniqueId(string uniqueId)
        {
            List<UseCase> result = null;
            UseCaseRef useCaseRef = FindUniqueId(uniqueId);
            if (useCaseRef != null)
            {
                // A found node with no resolved child gives an empty list rather than null, so
                // callers can tell "not below this node" apart from "no sub use cases".
                result = new List<UseCase>();
                foreach (UseCaseRef child in useCaseRef.ChildUseCaseRefs)
                {
                    // Children whose ComponentEntity is not a UseCase, such as unresolved ones,
                    // are left out.
                    if (child.ComponentEntity is UseCase useCase)
                    {
                        result.Add(useCase);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The default selection: preselected use cases are activated, down the tree.
        /// </summary>
        public void ActivateAllComponents()
        {
            // Children are visited even when this node is not preselected, so a non-preselected
            // parent with a preselected child still activates the child's use case.
            if (Preselected && ComponentEntity is UseCase useCase)
            {
                useCase.ActivateAllComponents();
            }

            ChildUseCaseRefs.ForEach(child => child.ActivateAllComponents());
        }

        public void DeactivateAllComponents()
        {
            (ComponentEntity as UseCase)?.DeactivateAllComponents();
            // Unlike activation, deactivation ignores Preselected and deactivates every resolved
            // node.
            ChildUseCaseRefs.ForEach(child => child.DeactivateAllComponents());
        }

        /// <summary>
        /// A product setup state for the use case sets its preselection and visibility in the tree.
        /// </summary>
        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            ComponentState state = componentStates.FindState(UniqueIDRef);
            if (state != null)
            {
                // Preselection changes only in Preselection mode and only when the state carries a
                // value; otherwise the value read from XML stays.
                if (mode == ComponentStateMode.Preselection && state.Preselected != null)
                {
                    Preselected = state.Preselected.Value;
                }

                // Visibility is applied in every mode, and a null Visible keeps the current value.
                Visible = state.Visible ?? Visible;
            }

            var result = true;
            foreach (UseCaseRef child in ChildUseCaseRefs)
            {
                result = result && child.SetComponentStates(componentStates, mode);
            }

            return result;
        }

        public void ResolveComponentRefs(UseCases useCases)
        {
            // Each node is resolved before its children, in one pass over the tree.
            ComponentEntity = useCases.FindUniqueId(UniqueIDRef);
            ChildUseCaseRefs.ForEach(child => child.ResolveComponentRefs(useCases));
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            // A missing Preselected attribute gives false.
            Preselected = FindXmlNodeAttributeBoolValue(UniqueIDRef, node, nameof(Preselected), false);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Only child elements with the use case reference tag become children; each is
                // read recursively with this node as parent, in document order.
                if (childNode.Name == InstallerConstants.InstallerCatalogUseCaseRefTagname)
                {
                    var child = new UseCaseRef(ErrorManagerEvents, this, MediaReader);
                    child.Read(childNode);
                    ChildUseCaseRefs.Add(child);
                }
            }
        }
    }
}
