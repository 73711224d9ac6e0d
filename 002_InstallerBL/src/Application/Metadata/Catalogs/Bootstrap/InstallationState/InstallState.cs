/*
 * Keeps the saved installation state of one product component, an identifier plus active,
 * individual-component and installed flags, and moves it between memory and XML. An instance is
 * filled either from a ComponentRef, whose entity supplies the flags, or from an XML node through
 * Read. Write emits one element carrying the same four attributes that Read looks for. Each
 * instance gets its own GUID, which ToString shows so that log lines can tell instances apart.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState
{
    public class InstallState : InstallationStateBase
    {
        private const string UniqueIdAttributeName = "uniqueID"; // This must be lower-case-u! :-(  #3479
        private const string IsActiveAttributeName = "IsActive";
        private string _uniqueId;
        private readonly string _aObjectId;
        private const string IndividualComponentAttributeName = "IndividualComponent";
        private const string InstalledAttributeName = "Installed";

        public string AObjectId { get { return _aObjectId??"null"; } }
        /// <summary>
        /// An unset identifier reads back as the four-letter text "null", so Write stores that text
        /// rather than leaving the attribute out.
        /// </summary>
        public string UniqueId { get { return _uniqueId ?? "null"; } private set { _uniqueId = value; } }
        public bool IsActive { get; private set; }
        public bool IndividualComponent { get; private set; }   // Hier richtig wirklich immer bool
        public bool Installed { get; private set; }

        public InstallState()
        {
            _aObjectId = Guid.NewGuid().ToString();
        }


        /// <summary>
        /// componentRef must not be null. If its entity is neither a Feature nor a UseCase, only
        /// the identifier is taken and all three flags stay false.
        /// </summary>
        public InstallState(ComponentRef componentRef)
        {
            _aObjectId = Guid.NewGuid().ToString();

            UniqueId = componentRef.UniqueIDRef;
            if (componentRef.ComponentEntity is Feature)
            {
                var feature = componentRef.ComponentEntity as Feature;
                IsActive = feature.IsActive;
                IndividualComponent = feature.IndividualComponent;
                Installed = feature.Installed;
            }
            else if (componentRef.ComponentEntity is UseCase)
            {
                var useCase = componentRef.ComponentEntity as UseCase;
                IsActive = useCase.IsActive;
                // A use case carries no individual-component flag, so it is always stored as false
                // here.
                IndividualComponent = false;
                Installed = useCase.Installed;
            }
        }


        public void Read(XmlNode node)
        {
            // A node without attributes, such as a text node, yields a null identifier here
            // instead of throwing.
            _uniqueId = node.Attributes?[UniqueIdAttributeName]?.Value;
            IsActive = ReadBoolFromXmlNodeAttribute(node, IsActiveAttributeName);
            IndividualComponent = ReadBoolFromXmlNodeAttribute(node, IndividualComponentAttributeName);
            Installed = ReadBoolFromXmlNodeAttribute(node, InstalledAttributeName);
        }


        public void Write(XmlTextWriter writer)
        {
            writer.WriteStartElement(InstallerConstants.ProductStateInstallStateTagname);

            writer.WriteAttributeString(UniqueIdAttributeName, UniqueId);
            // bool.ToString gives "True" or "False", so lower-casing turns true into "true".
            writer.WriteAttributeString(IsActiveAttributeName, IsActive.ToString().ToLower()); //parser erwartet lowercase bool var name
            writer.WriteAttributeString(IndividualComponentAttributeName, IndividualComponent.ToString().ToLower());
            writer.WriteAttributeString(InstalledAttributeName, Installed.ToString().ToLower());

            writer.WriteEndElement();
        }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("InstallState: ");
            sb.Append("uniqueId ='" + UniqueId + "' ");
            sb.Append(string.Format("IsActive ='{0}'  ", IsActive));
            sb.Append(string.Format("IndividualComponent ='{0}'  ", IndividualComponent));
            sb.Append(string.Format("Installed ='{0}'  ", Installed));
            sb.Append("AObject= " + AObjectId + " ");
            return sb.ToString();
        }
    }
}
