/*
 * Reads the msiReference children of an XML node into a list, then binds each reference to the
 * bundle packages whose Id matches it and flags those packages as use case components. Reading
 * must come first, since ConnectMsiPackages matches on the Id each reference read.
 */
using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// The msiReferences child of a package or feature.
    /// </summary>
    public class MsiReferences : PayloadElement
    {
        public MsiReferences(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        /// <summary>
        /// Filled in document order by ReadContent, which never clears it, so reading the same node
        /// twice lists each reference twice.
        /// </summary>
        public List<MsiReference> MsiReferenceList { get; } = new List<MsiReference>();

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Children with any other name are skipped, including comment and text nodes.
                if (childNode.Name == InstallerConstants.InstallerCatalogMsiReferenceTagname)
                {
                    var reference = new MsiReference(ErrorManagerEvents, this, MediaReader);
                    reference.Read(childNode);
                    MsiReferenceList.Add(reference);
                }
            }
        }

        /// <summary>
        /// Connects each reference to the bundle packages with its Id; a reference to a package
        /// the bundle does not hold is an inconsistent catalog.
        /// </summary>
        public void ConnectMsiPackages(List<MsiPackage> packages, string owner)
        {
            foreach (MsiReference reference in MsiReferenceList)
            {
                // Clearing first makes a repeated connect replace the earlier matches instead of
                // adding to them.
                reference.MsiPackages.Clear();
                // Every package with an equal Id is taken, so two bundle packages sharing an Id
                // both end up on the reference.
                reference.MsiPackages.AddRange(packages.FindAll(package => package.Id == reference.Id));
                if (reference.MsiPackages.Count == 0)
                {
                    // The throw ends the loop, so references before the failing one stay connected
                    // and their packages stay flagged.
                    throw new MetaDataInconsistencyException($"ID: '{owner}' msiReference '{reference.Id}' names no package of the bundle.");
                }

                reference.MsiPackages.ForEach(package => package.UseCaseComponent = true);
            }
        }
    }
}
