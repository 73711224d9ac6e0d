/*
 * Parses one Action XML element into an MsiId and an optional Stage after the base class has read
 * its own content. MsiPackage is never set here; it must be assigned from outside before
 * Actions.InstallActions runs, or that action reports a package-not-found error.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Xml;

using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;

namespace InstallerBL.Application.Metadata.Catalogs.Actions
{
    public class Action : UseCaseCatalogElement
    {
        public Action(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string MsiId { get; set; }
        public Stage Stage { get; set; }
        public MsiPackage MsiPackage { get; set; }

        public override void Read(XmlNode node)
        {
            // Read only forwards to ReadContent, so the base class content is read through the
            // base call in ReadContent.
            this.ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);


            // The attribute name here is "msiId", in lower camel case, while the stage attribute
            // below is "Stage"; XML attribute names are case-sensitive.
            this.MsiId = this.FindRequiredXmlNodeAttributeInnerXmlStringValue("Action",
                                                                              node,
                                                                              "msiId");
            // stage is optional:
            if (this.FindXmlNodeAttributeInnerXmlStringValue(node,
                                                             "Stage",
                                                             out string stageString))
            {
                // When the attribute is absent, Stage stays null, and InstallActions then treats
                // the action as supported for every launch action.
                this.Stage = new Stage(stageString);
            }
        }

        public override string ToString()
        {
            return string.Format("UniqueId {0}, MsiId={1}, Stage={2}",
                                 this.UniqueId,
                                 this.MsiId,
                                 this.Stage);
        }
    }
}
