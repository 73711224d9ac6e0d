/*
 * XML-serializable snapshot of a package: its UniqueId plus one Feature element per feature. The
 * Package constructor copies the live package's features into FeatureSerializer objects. SetState
 * later walks the live features and hands each one the stored state of the serializer with the
 * same UniqueId.
 */
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    [Serializable()]
    public class PackageSerializer
    {
        public string UniqueId { get; set; }

        [XmlElement(ElementName = "Feature")]
        public FeatureSerializer[] Features { get; set; }

        public PackageSerializer() 
        {
        }

        public PackageSerializer(Package package)
        {
            UniqueId = package.UniqueId;
            AddFeatures(package);
        }

        private void AddFeatures(Package package)
        {
            // When the package has no feature list, Features stays null and XmlSerializer writes
            // no Feature elements.
            if (package.Features != null)
            {
                Features = new FeatureSerializer[package.Features.Count];
                int i = 0;
                foreach (Feature feature in package.Features)
                {
                    Features[i++] = new FeatureSerializer(feature);
                }
            }
        }

        public void SetState(Package package)
        {
            this.SetStateOfAllFeatures(package);
        }

        private void SetStateOfAllFeatures(Package package)
        {
            if (package.Features != null && Features != null)
            {
                foreach (Feature feature in package.Features)
                {
                    // The match is by exact UniqueId, and live features with no stored counterpart
                    // are left unchanged. With duplicate ids, only the first stored entry is used.
                    FeatureSerializer featureSerializer = Features.ToList().Find(featureSerializer => featureSerializer.UniqueId == feature.UniqueId);
                    featureSerializer?.SetState(feature);
                }
            }
        }
    }
}
