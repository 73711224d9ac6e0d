/*
 * Loads the installer catalog XML from the media reader, records the root element's download URL,
 * an optional payload node, and one InstallerNode per installer child in document order. It then
 * chooses the InstallerNode whose Version equals a given bootstrapper version, so
 * FindProductCatalogUrl can return that node's ProductCatalogUrl. When no version matches, the
 * last node in the list is used. Read or ReadXml must run before any lookup, because
 * InstallerNodeList is null until then. Lookup failures are reported through ErrorManagerEvents,
 * and MetaDataInconsistencyException during parsing is logged and turned into a false result.
 */
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;

using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs
{
    public class InstallerCatalogDocument : PayloadElement
    {
        /// <summary>
        /// This is set only by ReadDownloadUrl from the root element's attribute, and
        /// GetBaseDownloadUrl returns it.
        /// </summary>
        public string DownloadUrl { get; private set; }
        // the installation node list to choose to which product catalog url belongs
        public List<InstallerNode> InstallerNodeList { get; set; }

        public InstallerCatalogDocument(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader) : base(errorManagerEvents, mediaReader)
        { }

        #region FindActiveInstallerNode        
        /// <summary>
        /// installer node selection algorithm:
        /// -> if the version string of one InstallerNode matches the current bootstrapperVersion, 
        ///    return that InstallerNode
        /// -> if no version string matches, return the last one in the InstallerNodeList as "fallback"
        /// </summary>
        /// <param name="bootstrapperVersion">bootstrapper version string</param>
        /// <returns>the active InstallerNode or null</returns>
        public InstallerNode FindActiveInstallerNode(string bootstrapperVersion)
        {
            string methodName = MethodBase.GetCurrentMethod()?.Name;

            // This stays null on every error path, which callers such as FindProductCatalogUrl
            // check for.
            InstallerNode activeInstallerNode = null;

            // A null list means no catalog has been read yet, because ReadXml always creates it.
            // This case raises the InstallerNodeListIsEmpty event and returns null.
            if (this.InstallerNodeList != null)
            {
                // A list that exists but is empty, for example from a catalog without installer
                // children, throws ArgumentException instead of raising an error event.
                if (this.InstallerNodeList.Count == 0)
                {
                    throw new ArgumentException(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + ": not correctly instantiated.");
                }
                else // normal operation:
                {
                    LogMessageGetProductCatalogFromNodeList(methodName);

                    if (this.InstallerNodeList.Count > 0)
                    {
                        // find Installer Node by version string:
                        InstallerNode lastBootstrapper = null;

                        // The first node whose Version string exactly equals bootstrapperVersion
                        // wins. lastBootstrapper is updated only for non-matching nodes, so after
                        // a full pass without a match it holds the final node. For example, with
                        // versions "1.0", "1.1", "1.2": "1.1" returns the second node, while "2.0"
                        // falls back to the "1.2" node.
                        foreach (InstallerNode installerNode in this.InstallerNodeList)
                        {
                            if (installerNode.Version == bootstrapperVersion)
                            {
                                activeInstallerNode = installerNode;
                                break;
                            }

                            lastBootstrapper = installerNode;
                        }

                        if (activeInstallerNode == null)
                        {
                            if (lastBootstrapper != null)
                            {
                                // bootstrapper version not found:
                                // fallback to the last one in the list:
                                this.LogMessageActiveBootstrapperNotFoundUseFallback(methodName, bootstrapperVersion, lastBootstrapper);
                                activeInstallerNode = lastBootstrapper;
                            }
                            else
                            {
                                // dev/Operations error, should not happen:
                                this.InvokeNoFallbackBootstrapperErrorEvent(methodName);
                            }
                        }
                        else
                        {
                            this.LogMessageActiveBootstrapperFound(methodName, bootstrapperVersion);
                        }
                    }
                    else
                    {
                        // dev error:

                        this.InvokeNoBootstrappersAvailableErrorEvent(methodName);

                    }
                }
            }
            else
            {
                // dev/operation error:

                this.InvokeInstallerNodeListIsEmptyErrorEvent(methodName);
            }

            // The result is null when the list is null; otherwise it is the matched node or the
            // fallback.
            return activeInstallerNode;
        }
        #endregion

        #region FindProductCatalogUrl
        /// <summary>
        /// get ProductCatalogUrl corresponding to given bootstrapperVersion
        /// </summary>
        /// <param name="bootstrapperVersion">e.g. 1.4.2</param>
        ///
        /// <see cref="FindActiveInstallerNode(string)" />
        public string FindProductCatalogUrl(string bootstrapperVersion)
        {
            // The result is an empty string, not null, when no active node is found.
            string productCatalogUrl = string.Empty;

            InstallerNode installerNode = this.FindActiveInstallerNode(bootstrapperVersion);

            if (installerNode != null)
            {
                productCatalogUrl = installerNode.ProductCatalogUrl;
            }
            else
            {
                // error is reported by FindActiveInstallerNode(), so only log:
                this.LogMessageActiveInstallerNotFound(MethodBase.GetCurrentMethod()?.Name);
            }

            return productCatalogUrl;
        }
        #endregion

        /// <summary>
        /// reads the xml string
        /// </summary>
        /// <returns>true if catalog is available; false otherwise</returns>
        public bool Read()
        {
            // The XML text comes from the media reader's InstallerCatalogXml property.
            return this.ReadXml(this.MediaReader.InstallerCatalogXml);
        }

        #region private read methods
        /// <summary>
        /// reads the xml string
        /// </summary>
        /// <param name="xml"></param>
        /// <returns>true if catalog is available; false otherwise</returns>
        public bool ReadXml(string xml)
        {
            bool catalogAvailable = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops LoadXml from resolving external resources such as DTDs
                // or external entities referenced by the catalog text.
                doc.XmlResolver = null;

                // Malformed text makes LoadXml throw XmlException, which is not caught here, so it
                // propagates to the caller.
                doc.LoadXml(xml);

                if (doc.DocumentElement != null)
                {
                    ReadXml(doc);
                    // The result becomes true only after the whole document has been read without
                    // a MetaDataInconsistencyException.
                    catalogAvailable = true;
                }
            }
            catch (MetaDataInconsistencyException ex)
            {
                // The exception is logged and false is returned. Any values already set before the
                // throw, such as DownloadUrl, remain on the object.
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }
            return catalogAvailable;
        }

        private void ReadXml(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;

            if (root != null)
            {
                // Root attributes are read before the node list is created, so an exception from
                // ReadDownloadUrl leaves InstallerNodeList as it was.
                ReadAttributes(root);

                // A new list is created on each read. After a successful read it exists even when
                // empty, so FindActiveInstallerNode then throws instead of raising the null-list
                // event.
                this.InstallerNodeList = new List<InstallerNode>();

                // parse child elements:
                foreach (XmlNode node in root.ChildNodes)
                {
                    // When several payload elements appear, each one replaces the previous
                    // Payload, so the last one is kept.
                    if (node.Name == InstallerConstants.InstallerCatalogPayloadTagname)
                    {
                        this.Payload = new PayloadNode(this.ErrorManagerEvents, this, this.MediaReader);
                        this.Payload.Read(node);
                    }
                    else if (node.Name == InstallerConstants.InstallerCatalogInstallerTagname)
                    {
                        InstallerNode installerNode = new InstallerNode(this.ErrorManagerEvents, this, this.MediaReader);
                        installerNode.Read(node);
                        // Nodes are appended in document order, which decides both the first-match
                        // rule and which node becomes the fallback.
                        this.InstallerNodeList.Add(installerNode);
                    }
                }
            }
        }

        private void ReadAttributes(XmlNode node)
        {
            this.ReadDownloadUrl(node);
        }

        private void ReadDownloadUrl(XmlNode node)
        {
            this.DownloadUrl = this.FindRequiredXmlNodeAttributeInnerXmlStringValue("InstallerCatalog",
                                                                                    node,
                                                                                    InstallerConstants.InstallerCatalogDownloadUrlAttributeName);

            this.LogMessageReadDownloadUrl(MethodBase.GetCurrentMethod()?.Name);
        }
        #endregion

        #region virtual method implementations
        /// <summary>
        /// Supplies the root element's DownloadUrl as this element's base download URL.
        /// </summary>
        public override string GetBaseDownloadUrl() => this.DownloadUrl;
        #endregion

        #region getter methods
        /// <summary>
        /// Returns an empty string when no payload element was read.
        /// </summary>
        public string GetPayloadDownloadUrl()
        {
            string url = string.Empty;

            if (this.Payload != null)
            {
                url = this.Payload.DownloadUrl;
            }

            return url;
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("InstallerCatalogDocument: ");
            sb.AppendLine("DownloadUrl = " + this.DownloadUrl);
            // A null Payload prints as an empty string inside the quotes.
            sb.AppendLine(string.Format("Payload = '{0}'", this.Payload));
            sb.AppendLine("InstallerNodeList = ");
            if (this.InstallerNodeList != null)
            {
                foreach (InstallerNode node in this.InstallerNodeList)
                {
                    sb.Append(string.Format("{0}", node));
                    sb.AppendLine();
                }
            }
            else
            {
                // This branch marks that no catalog has been read, as opposed to an empty list,
                // which prints no node lines at all.
                sb.Append("null");
                sb.AppendLine();
            }

            return sb.ToString();
        }
        #endregion

        #region logging methods
        private void LogMessageActiveInstallerNotFound(string methodName) 
            => WixLogger.Print(this.GetClassMethodInfo(methodName) ?? "", "active installer node not found!");

        private void LogMessageReadDownloadUrl(string methodName) 
            => WixLogger.Print(this.GetClassMethodInfo(methodName) ?? "", "InstallerCatalog DownloadUrl: " + this.DownloadUrl);

        private void LogMessageGetProductCatalogFromNodeList(string methodName)
            => WixLogger.Print(this.GetClassMethodInfo(methodName) ?? "", string.Format("Getting ProductCatalog Url from {0} items.", this.InstallerNodeList.Count));

        /// <summary>
        /// Logs the requested version together with the fallback node's Version so the substitution
        /// can be traced.
        /// </summary>
        private void LogMessageActiveBootstrapperNotFoundUseFallback(string methodName, string bootstrapperVersion, InstallerNode lastBootsrapper)
            => WixLogger.Print(this.GetClassMethodInfo(methodName) ?? "", "Active bootstrapper for version " + bootstrapperVersion + " not found, fallback to " + lastBootsrapper.Version);

        private void LogMessageActiveBootstrapperFound(string methodName, string bootstrapperVersion)
            => WixLogger.Print(this.GetClassMethodInfo(methodName) ?? "", "Active bootstrapper for version " + bootstrapperVersion + " found!");
        #endregion

        #region Event invocations (basic error events)
        /// <summary>
        /// Despite its name, this is raised only when InstallerNodeList is null.
        /// </summary>
        private void InvokeInstallerNodeListIsEmptyErrorEvent(string methodName)
        {
            string caller = this.GetClassMethodInfo(methodName);

            this.ErrorManagerEvents.Error(this,
                                          DaltelixErrors.InstallerNodeListIsEmpty,
                                          caller + ": InstallerNodeList is empty!");
        }
        private void InvokeNoBootstrappersAvailableErrorEvent(string methodName)
        {
            string caller = this.GetClassMethodInfo(methodName);

            this.ErrorManagerEvents.Error(this,
                                          DaltelixErrors.NoBootstrappersAvailable,
                                          caller + ": There are no bootstrappers available!");
        }

        /// <summary>
        /// Raised when no node matches and lastBootstrapper is null, with error code
        /// FallbackBootstrapperNotAvailable.
        /// </summary>
        private void InvokeNoFallbackBootstrapperErrorEvent(string methodName)
        {
            string caller = this.GetClassMethodInfo(methodName);

            this.ErrorManagerEvents.Error(this,
                                          DaltelixErrors.FallbackBootstrapperNotAvailable,
                                          caller + ": Fallback bootstrapper not available!");
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Builds the class-and-method prefix used in log and error messages from the runtime type.
        /// </summary>
        private string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
        #endregion
    }
}
