/*
 * Models one bundle package from its XML element, together with its feature tree and payload, and
 * tracks a recorded state. Clone gives a copy whose features are new objects pointing at that
 * copy, while the payload object is shared between them. Install and Uninstall only change the
 * recorded State. RemoveTempPackagesFiles deletes a temp file named after the payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerNetLib.FileSystem;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// A package of the bundle, read from a WixPackageProperties element of the bootstrapper
    /// application data.
    /// </summary>
    public class MsiPackage : MsiComponent
    {
        /// <summary>
        /// Kept so Clone can re-read the attributes.
        /// </summary>
        private readonly XElement _element;

        public MsiPackage(IErrorManagerEvents errorManagerEvents, XElement element)
        {
            ErrorManagerEvents = errorManagerEvents;
            _element = element;
            Id = (string)element.Attribute("Package");
            ProductCode = (string)element.Attribute("ProductCode");
            Version = (string)element.Attribute("Version");
            DisplayName = (string)element.Attribute("DisplayName");
            // Missing size attributes give 0 rather than null.
            DownloadSize = (long?)element.Attribute("DownloadSize") ?? 0;
            InstalledSize = (long?)element.Attribute("InstalledSize") ?? 0;
        }

        private IErrorManagerEvents ErrorManagerEvents { get; }

        public string ProductCode { get; }

        public string Version { get; }

        public string DisplayName { get; }

        public long DownloadSize { get; }

        public long InstalledSize { get; }

        public PackageState State { get; set; }

        public List<MsiFeature> Features { get; private set; } = new List<MsiFeature>();

        public MsiPayload Payload { get; set; }

        public void AddFeature(MsiFeature feature)
        {
            // Features added here get the package as Parent, so walking Parent up from any of them
            // ends at this package.
            feature.Parent = this;
            Features.Add(feature);
        }

        /// <summary>
        /// Copy with its own feature tree, as read from the bundle data.
        /// </summary>
        public MsiPackage Clone()
        {
            // State, Payload and UseCaseComponent are copied, while ReferenceCount restarts at 0.
            // Features are cloned with the new package, so their MsiPackage points at the copy.
            var clone = new MsiPackage(ErrorManagerEvents, _element) { State = State, Payload = Payload, UseCaseComponent = UseCaseComponent };
            foreach (MsiFeature feature in Features)
            {
                clone.AddFeature(feature.Clone(clone));
            }

            return clone;
        }

        public void Install()
        {
            // Only the recorded state changes here; nothing is written to disk.
            State = PackageState.Present;
        }

        public void Uninstall()
        {
            State = PackageState.Absent;
        }

        /// <summary>
        /// The version as an object to compare; 0.0 when it cannot be parsed.
        /// </summary>
        public Version FindVersionObject()
        {
            // System.Version needs two to four parts: "2.1.5" parses, while null, "abc" or a bare
            // "5" give 0.0, which compares at or below any parsed version.
            return System.Version.TryParse(Version, out var version) ? version : new Version(0, 0);
        }

        /// <summary>
        /// Deletes the copy of the package file left in the temp folder.
        /// </summary>
        public void RemoveTempPackagesFiles()
        {
            if (!string.IsNullOrEmpty(Payload?.Name))
            {
                // The path is the system temp folder plus the payload name. The step is skipped
                // when there is no payload or its name is empty, and the existence check skips a
                // file that is not there.
                string tempFile = Path.Combine(Path.GetTempPath(), Payload.Name);
                if (File.Exists(tempFile))
                {
                    new InstallFileDeleter().DeleteFileForced(tempFile);
                }
            }
        }

        public override string ToString()
        {
            return $"MsiPackage: Id={Id} Version={Version} State={State} ReferenceCount={ReferenceCount}";
        }
    }
}
