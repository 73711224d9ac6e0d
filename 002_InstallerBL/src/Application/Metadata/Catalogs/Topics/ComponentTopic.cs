/*
 * Reads one component-topic element. The required "uniqueID" attribute becomes UniqueId, and then
 * the Labels base reads the rest of the element. ComponentTopics creates one of these for each
 * matching child and finds them by UniqueId.
 */
using System.Reflection;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Topics
{
    public class ComponentTopic : Labels
    {

        public ComponentTopic(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader) :
            base(errorManagerEvents, parent, mediaReader)
        {
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                $"Instantiates: {this}");
        }

        public string UniqueId { get; set; }

        protected override void ReadContent(XmlNode node)
        {
            // The identifier is read before the base content, and the attribute name is matched
            // exactly as "uniqueID".
            UniqueId = FindRequiredXmlNodeAttributeInnerXmlStringValue(string.Empty, node, "uniqueID");
            base.ReadContent(node);
        }
    }
}
