/*
 * Builds the list of ComponentTopic objects from the direct children of a node whose name equals
 * the component-topic tag name, with each topic parented to this collection. Read goes straight to
 * ReadContent, which replaces TopicList on every call. FindTopic then looks topics up by unique
 * id. TopicList is null until ReadContent runs, so FindTopic must not be called before a read.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Topics
{
    public class ComponentTopics : PayloadElement
    {
        public ComponentTopics(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader) :
            base(errorManagerEvents, parent, mediaReader)
        {
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                $"Instantiates: {this}");
        }
        public List<ComponentTopic> TopicList { get; set; }

        /// <summary>
        /// Calls ReadContent directly instead of the base class's Read.
        /// </summary>
        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            // The list is created even for a null node, so a later FindTopic returns null instead
            // of throwing.
            TopicList = new List<ComponentTopic>();

            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == InstallerConstants.ComponentTopicTagname)
                    {
                        ComponentTopic topic = new ComponentTopic(ErrorManagerEvents, this, MediaReader);
                        topic.Read(childNode);
                        TopicList.Add(topic);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search with ordinal string equality that returns the first topic with that
        /// UniqueId. When ids repeat, the earliest topic wins. It returns null if none matches.
        /// </summary>
        public ComponentTopic FindTopic(string uniqueId)
        {
            ComponentTopic result = null;

            foreach (var topic in TopicList)
            {
                if (topic.UniqueId == uniqueId)
                {
                    result = topic;
                    break;
                }
            }

            return result;
        }
    }
}
