using System.Xml.Linq;

namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// A prerequisite of the bootstrapper application itself (WixMbaPrereqInformation).
    /// </summary>
    public class PrereqPackage
    {
        public PrereqPackage(XElement element)
        {
            PackageId = (string)element.Attribute("PackageId");
        }

        public string PackageId { get; }
    }
}
