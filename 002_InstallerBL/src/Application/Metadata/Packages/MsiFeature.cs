/*
 * Models one feature of a bundle package from its XML element. Other code links features into a
 * tree through AddFeature, using GetParentId to find the parent. Clone copies a feature and its
 * whole subtree onto a package copy.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// A feature of a bundle package, read from a WixPackageFeatureInfo element.
    /// </summary>
    public class MsiFeature : MsiComponent
    {
        /// <summary>
        /// Kept so Clone can rebuild the feature from the same attributes.
        /// </summary>
        private readonly XElement _element;
        private readonly string _parentId;

        public MsiFeature(IErrorManagerEvents errorManagerEvents, XElement element)
        {
            ErrorManagerEvents = errorManagerEvents;
            _element = element;
            Id = (string)element.Attribute("Feature");
            PackageId = (string)element.Attribute("Package");
            _parentId = (string)element.Attribute("Parent");
            // A missing Size attribute casts to null and becomes 0.
            Size = (long?)element.Attribute("Size") ?? 0;
        }

        private IErrorManagerEvents ErrorManagerEvents { get; }

        public string PackageId { get; }

        public long Size { get; }

        public MsiPackage MsiPackage { get; set; }

        public FeatureState State { get; set; }

        public List<MsiFeature> Features { get; } = new List<MsiFeature>();

        /// <summary>
        /// Id of the parent feature; empty for a top-level feature.
        /// </summary>
        public string GetParentId()
        {
            return _parentId ?? string.Empty;
        }

        public void AddFeature(MsiFeature feature)
        {
            // Sets the back link so the child knows its parent feature.
            feature.Parent = this;
            Features.Add(feature);
        }

        internal MsiFeature Clone(MsiPackage package)
        {
            // The clone takes State and UseCaseComponent but starts with ReferenceCount 0. Its
            // Parent is set by the caller's AddFeature, and each child is cloned against the same
            // package.
            var clone = new MsiFeature(ErrorManagerEvents, _element) { MsiPackage = package, State = State, UseCaseComponent = UseCaseComponent };
            foreach (MsiFeature feature in Features)
            {
                clone.AddFeature(feature.Clone(package));
            }

            return clone;
        }

        public override string ToString()
        {
            return $"MsiFeature: Id={Id} PackageId={PackageId} State={State} ReferenceCount={ReferenceCount}";
        }
    }
}
