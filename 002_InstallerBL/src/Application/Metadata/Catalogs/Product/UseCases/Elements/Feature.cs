/*
 * Models a catalog feature as a tree of child features and maps each node to MSI features of the
 * bundle packages. ReadContent builds the tree and a FeatureRef for each child.
 * ResolveComponentTopic and ConnectMsiPackageReferences then walk the same tree top-down, so they
 * must run after reading. Parent-first order matters in ConnectMsiPackageReferences: a child
 * without references takes its parent's MsiReferences, which the parent has just connected. The
 * collected MsiComponents feed the installed size text, and UseCases feeds the deselection
 * queries.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Topics;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// A feature of a package: <c>&lt;Feature uniqueID="..." msiId="..." TopicIdRef="..."&gt;</c>; it
    /// maps to the MSI feature msiId of the bundle packages its msiReferences (or its package's) name.
    /// </summary>
    public class Feature : UseCaseComponent
    {
        private bool _individualComponent;

        public Feature(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string MsiId { get; set; }

        public string TopicIdRef { get; set; }

        public ComponentTopic ComponentTopic { get; set; }

        /// <summary>
        /// Chosen by the user on its own, not through a use case.
        /// </summary>
        public bool IndividualComponent
        {
            get { return _individualComponent; }
            set
            {
                _individualComponent = value;
                OnPropertyChanged();
            }
        }

        public List<Feature> Features { get; } = new List<Feature>();

        /// <summary>
        /// References to the child features (<see cref="Features"/>).
        /// </summary>
        public List<FeatureRef> FeatureRefs { get; } = new List<FeatureRef>();

        /// <summary>
        /// The MSI features of the bundle this feature stands for.
        /// </summary>
        public List<MsiComponent> MsiComponents { get; } = new List<MsiComponent>();

        /// <summary>
        /// Null when FindPackages gives null; the members below fall back with ?. and ??.
        /// </summary>
        public IUseCases UseCases => FindPackages()?.UseCases;

        public string InstalledSizeAsString
        {
            get
            {
                long size = 0L;
                // Only MsiFeature entries count, and other components or null sizes add 0.
                // Example: sizes 1048576 and 524288 add up to 1572864, which gives "1.5 MB". The
                // number is formatted with the current culture, so a German culture shows "1,5
                // MB".
                MsiComponents.ForEach(component => size += (component as MsiFeature)?.Size ?? 0L);
                return $"{size / 1024.0 / 1024.0:0.0} MB";
            }
        }

        public bool IsAnyChildActive()
        {
            // Searches depth-first and returns true as soon as any descendant, not just a direct
            // child, is active. The feature itself is not checked.
            return Features.Exists(feature => feature.IsActive || feature.IsAnyChildActive());
        }

        /// <summary>
        /// The active use cases that need this feature and go when it is deselected.
        /// </summary>
        public List<UseCase> GetUseCaseCandidatesToDeactivate()
        {
            // Without use cases this returns an empty list rather than null.
            return UseCases?.FindActiveUseCasesDependentOnActiveVitalFeature(UniqueId) ?? new List<UseCase>();
        }

        public string GetComponentTopicId()
        {
            return TopicIdRef;
        }

        public string GetComponentTopicLabel(CultureInfo culture)
        {
            return ComponentTopic?.FindLabel(culture) ?? string.Empty;
        }

        public MsiComponent FindMsiComponent(string id)
        {
            return MsiComponents.Find(component => component.Id == id);
        }

        public void ResolveComponentTopic(ComponentTopics componentTopics)
        {
            ComponentTopic = componentTopics?.FindTopic(TopicIdRef);
            // Recurses so the whole subtree gets its topic. A null topics collection leaves every
            // ComponentTopic in the tree null.
            Features.ForEach(feature => feature.ResolveComponentTopic(componentTopics));
        }

        /// <summary>
        /// Finds MsiId in the bundle packages named by the references; a feature without its own
        /// references uses those of its parent.
        /// </summary>
        public void ConnectMsiPackageReferences(List<MsiPackage> packages)
        {
            // A feature without its own references takes the parent's MsiReferences and does not
            // connect them again. This relies on the parent having connected them already, and the
            // recursion at the end of this method does that for child features.
            if (MsiReferences == null)
            {
                // If the parent is no UseCaseComponent or has no references, MsiReferences stays
                // null, and the loop below maps this feature to nothing.
                MsiReferences = (Parent as UseCaseComponent)?.MsiReferences;
            }
            else
            {
                MsiReferences.ConnectMsiPackages(packages, UniqueId);
            }

            // Cleared so that a repeated connect does not add the same MSI features twice.
            MsiComponents.Clear();
            foreach (MsiReference reference in MsiReferences?.MsiReferenceList ?? new List<MsiReference>())
            {
                foreach (MsiPackage package in reference.MsiPackages)
                {
                    // Example: MsiId "F2" in a package whose feature F1 contains F2 is found
                    // nested under F1. At most one MSI feature is taken per package.
                    MsiFeature msiFeature = FindMsiFeature(package.Features);
                    if (msiFeature != null)
                    {
                        // Marks the bundle feature as belonging to a catalog component.
                        msiFeature.UseCaseComponent = true;
                        MsiComponents.Add(msiFeature);
                    }
                }
            }

            // Children connect after the parent, so a child can take the parent's already
            // connected references.
            Features.ForEach(feature => feature.ConnectMsiPackageReferences(packages));
        }

        /// <summary>
        /// A depth-first pre-order search: a node first, then its subtree, then its siblings. The
        /// first match wins, so a duplicate id deeper or later in the tree is never found.
        /// </summary>
        private MsiFeature FindMsiFeature(List<MsiFeature> msiFeatures)
        {
            foreach (MsiFeature msiFeature in msiFeatures)
            {
                MsiFeature found = msiFeature.Id == MsiId ? msiFeature : FindMsiFeature(msiFeature.Features);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            // UniqueId, read by base.ReadContent, is the error context for the required msiId, so
            // the base call must come first.
            MsiId = FindRequiredXmlNodeAttributeInnerXmlStringValue(UniqueId, node, "msiId");
            FindXmlNodeAttributeInnerXmlStringValue(node, nameof(TopicIdRef), out var topicIdRef);
            TopicIdRef = topicIdRef;
            // A missing attribute means false. Setting the property also raises the change
            // notification.
            IndividualComponent = FindXmlNodeAttributeBoolValue(UniqueId, node, nameof(IndividualComponent), false);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Children are read recursively. Each child also gets a FeatureRef that already
                // points at it, with Vital left false and Visible at its default of true. Neither
                // list is cleared, so a second read duplicates the entries.
                if (childNode.Name == InstallerConstants.InstallerCatalogFeatureTagname)
                {
                    var feature = new Feature(ErrorManagerEvents, this, MediaReader);
                    feature.Read(childNode);
                    Features.Add(feature);
                    FeatureRefs.Add(new FeatureRef(ErrorManagerEvents, this, MediaReader) { UniqueIDRef = feature.UniqueId, ComponentEntity = feature });
                }
            }
        }

        public override string ToString()
        {
            return $"Feature: UniqueId={UniqueId} MsiId={MsiId} IsActive={IsActive} Installed={Installed}";
        }
    }
}
