/*
 * Mirrors a feature tree in an XML-serializable form, recording each feature's id and whether it
 * is active. The Feature constructor copies a live tree recursively. SetState walks the tree back
 * and writes each stored status onto the matching feature by UniqueId. The parameterless
 * constructor lets XmlSerializer create instances when reading.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable]
    public class FeatureSerializer
    {
        public string UniqueId { get; set; }

        public EFeatureStatus Status { get; set; }

        [XmlElement(ElementName = "Feature")]
        public FeatureSerializer[] Features { get; set; }

        public FeatureSerializer()
        {
        }

        public FeatureSerializer(Feature feature)
        {
            UniqueId = feature.UniqueId;
            // Only IsActive is captured: active maps to Installed, anything else to NotInstalled.
            Status = feature.IsActive ? EFeatureStatus.Installed : EFeatureStatus.NotInstalled;

            AddSubFeatures(feature);
        }

        /// <summary>
        /// Set all contained sub features.
        /// </summary>
        private void AddSubFeatures(Feature feature)
        {
            // Without sub-features, Features stays null rather than becoming an empty array.
            if (feature.Features != null)
            {
                // Create serializer sub features
                Features = new FeatureSerializer[feature.Features.Count];

                int indexFeature = 0;

                foreach (var subFeature in feature.Features)
                {
                    Features[indexFeature++] = new FeatureSerializer(subFeature);
                }
            }
        }

        /// <summary>
        /// Set state of:
        /// - instance of feature
        /// - all contained sub features
        /// </summary>
        public void SetState(Feature feature)
        {
            feature.IsActive = Status == EFeatureStatus.Installed ? true : false;

            SetStateOfAllSubFeatures(feature);
        }

        /// <summary>
        /// Set all contained features.
        /// </summary>
        private void SetStateOfAllSubFeatures(Feature feature)
        {
            if (feature.Features != null)
            {
                foreach (var subFeature in feature.Features)
                {
                    // Sub-features are matched by exact UniqueId. A live sub-feature with no
                    // stored entry, or stored data without Features, leaves that sub-feature
                    // unchanged.
                    var serializerSubFeature =
                        Features?.ToList().Find(featureSerializer => featureSerializer.UniqueId == subFeature.UniqueId);
                    serializerSubFeature?.SetState(subFeature);
                }
            }
        }
    }
}
