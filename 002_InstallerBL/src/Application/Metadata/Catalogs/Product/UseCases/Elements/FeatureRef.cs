using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// Reference of a use case to a feature: <c>&lt;FeatureRef uniqueIDRef="..." Vital="true"/&gt;</c>;
    /// a vital feature is needed by the use case.
    /// </summary>
    public class FeatureRef : ComponentRef
    {
        public FeatureRef(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public bool Vital { get; set; }

        /// <summary>
        /// True when a feature below the referenced one is vital for a use case.
        /// </summary>
        public bool IsDownTreeAnyVitalFeature()
        {
            return ComponentEntity is Feature feature && IsAnyVital(feature);
        }

        private static bool IsAnyVital(Feature feature)
        {
            return feature.Features.Exists(child => child.UseCases?.FindAllFeatureRefsToFeature(child.UniqueId).Exists(featureRef => featureRef.Vital) == true || IsAnyVital(child));
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            Vital = FindXmlNodeAttributeBoolValue(UniqueIDRef, node, nameof(Vital), false);
        }
    }
}
