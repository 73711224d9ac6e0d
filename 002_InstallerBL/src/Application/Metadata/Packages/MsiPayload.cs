using System.Xml.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;

namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// The payload of a bundle package, read from a WixPayloadProperties element; Id is the package id.
    /// </summary>
    public class MsiPayload
    {
        public MsiPayload(IErrorManagerEvents errorManagerEvents, XElement element)
        {
            Id = (string)element.Attribute("Package");
            Name = (string)element.Attribute("Name");
            DownloadUrl = (string)element.Attribute("DownloadUrl");
        }

        public string Id { get; }

        public string Name { get; }

        public string DownloadUrl { get; }
    }
}
