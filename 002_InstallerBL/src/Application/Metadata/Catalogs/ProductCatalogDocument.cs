/*
 * Loads a product catalog from XML fetched through the media reader, reads the required Version
 * and download-URL attributes from the root, and builds one UseCaseProduct for each "Product"
 * child, giving it this document as parent and the catalog version. The calls run in order: Read
 * fills Products, ResolveReferences lets each product resolve its use cases, and
 * ConnectToBundlePackages stores the bundle packages and builds each product's component tree. The
 * remaining public methods walk Products in order, and most of them stop at the first match or
 * failure.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs
{
    public class ProductCatalogDocument : PayloadElement
    {
        /// <summary>
        /// Stays null until the Products getter or setter runs.
        /// </summary>
        private List<UseCaseProduct> _products;
        /// <summary>
        /// Null until ConnectToBundlePackages stores the list.
        /// </summary>
        private List<MsiPackage> _bundlePackages;
        /// <summary>
        /// Copied into each product as CatalogVersion while the products are read.
        /// </summary>
        public string Version { get; private set; }
        public string DownloadUrl { get; private set; }

        public List<UseCaseProduct> Products
        {
            // Creates an empty list the first time it is read, so loops over Products see an empty
            // list rather than null, even after null was assigned.
            get { return _products ?? (_products = new List<UseCaseProduct>()); }
            set { _products = value; }
        }

        public List<MsiPackage> BundlePackages
        {
            get { return _bundlePackages; }
        }

        public ProductCatalogDocument(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader, ILanguageSelection languageSelection, IPersistenceManager persistenceManager) :
            base(errorManagerEvents, mediaReader)
        {
            LanguageSelection = languageSelection;
            PersistenceManager = persistenceManager;
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                string.Format("Instantiates: {0}", this));
        }

        private IPersistenceManager PersistenceManager { get; }

        private ILanguageSelection LanguageSelection { get; }

        /// <summary>
        /// Depth-first search that checks each use case, then its whole subtree, before moving to
        /// the next sibling, and returns the first match or null. Example: for "B" with
        /// [A(children: [B1 with id B]), B2 with id B], B1 is returned. Every UseCases list in the
        /// tree must be non-null, because foreach over null throws.
        /// </summary>
        public UseCase FindUseCase(string uniqueId, List<UseCase> useCases)
        {
            UseCase result = null;

            foreach (var useCase in useCases)
            {
                if (uniqueId == useCase.UniqueId)
                {
                    result = useCase;
                    break;
                }

                result = FindUseCase(uniqueId, useCase.UseCases);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }


        public bool Read(string url, string calledBy)
        {
            bool success;
            string readXml;

            // The XML is parsed only if the media reader reports success. Otherwise its false
            // result is returned as is.
            success = MediaReader.Read(url, out readXml);
            if (success)
            {
                success = ReadXml(readXml);
            }

            return success;
        }

        private bool ReadXml(string xml)
        {
            bool success = false;

            // Only MetaDataInconsistencyException is caught and turned into false. Other
            // exceptions, such as a parse error from LoadXml, reach the caller.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xml);

                XmlElement root = xmlDocument.DocumentElement;
                if (root != null)
                {
                    // Attributes are read first so that Version is already set when it is copied
                    // into each product.
                    ReadAttributes(root);

                    // Replacing the list means a repeated Read drops the products from earlier
                    // reads.
                    Products = new List<UseCaseProduct>();

                    foreach (XmlNode childNode in root.ChildNodes)
                    {
                        // Only direct children named exactly "Product" become products. Other
                        // children are ignored.
                        if (childNode.Name == "Product")
                        {
                            UseCaseProduct product = new UseCaseProduct(ErrorManagerEvents, this, MediaReader,
                                LanguageSelection, PersistenceManager) {CatalogVersion = Version};
                            product.Read(childNode);
                            Products.Add(product);
                        }
                    }

                    // Reached only when every product was read without an exception.
                    success = true;
                }
            }
            catch (MetaDataInconsistencyException ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }

            return success;
        }

        private void ReadAttributes(XmlNode node)
        {
            ReadVersion(node);
            ReadDownloadUrl(node);
        }

        private void ReadVersion(XmlNode node)
        {
            Version = FindRequiredXmlNodeAttributeInnerXmlStringValue("ProductCatalog", node, "Version");
        }

        private void ReadDownloadUrl(XmlNode node)
        {
            DownloadUrl = FindRequiredXmlNodeAttributeInnerXmlStringValue("ProductCatalog", node,
                InstallerConstants.InstallerCatalogDownloadUrlAttributeName);
        }

        /// <summary>
        /// Before Read, Products is empty, so nothing is resolved.
        /// </summary>
        public void ResolveReferences()
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                $"Resolve products references, count = {Products.Count}");

            foreach (var product in Products)
            {
                product.ResolveUseCasesReferences();
            }
        }

        /// <summary>
        /// Each product is marked Connecting while its tree is built and Connected afterwards. If
        /// building throws, that product stays Connecting and later products are not touched.
        /// </summary>
        public void ConnectToBundlePackages(List<MsiPackage> bundlePackages)
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                $"Connect to Bundle Packages, products count={Products.Count}");

            // Stored before the loop, so BundlePackages returns this list even if a product fails
            // to connect.
            _bundlePackages = bundlePackages;
            foreach (var product in Products)
            {
                product.State = CatalogElementState.Connecting;
                product.BuildVirtualComponentTree(bundlePackages);
                product.State = CatalogElementState.Connected;
            }
        }

        /// <summary>
        /// Returns true with the DisplayName of the first product whose process is running.
        /// Otherwise processName stays empty. "No product found" is logged only when the product
        /// list is empty.
        /// </summary>
        public bool IsOnOrMoreProductProcessesRunning(out string processName)
        {
            bool result = false;
            bool productsFound = false;

            processName = string.Empty;
            if (Products != null)
            {
                foreach (var product in Products)
                {
                    productsFound = true;
                    if (product.IsProcessRunning())
                    {
                        result = true;
                        processName = product.DisplayName;
                        break;
                    }
                }
            }

            if (productsFound == false)
            {
                LogMessageNoProductFound(MethodBase.GetCurrentMethod()?.Name);
            }

            return result;
        }

        /// <summary>
        /// Counts the products whose Restored flag is set. An empty list gives 0.
        /// </summary>
        public int RestoredProductCount()
        {
            int result = 0;

            if (Products != null)
            {
                foreach (var product in Products)
                {
                    if (product.Restored)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stops at the first product whose Restore returns false. Earlier products stay restored
        /// and later ones are not attempted. An empty list returns true.
        /// </summary>
        public bool RestoreActivity()
        {
            bool success = true;
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                $"Restore activity for products - count = {Products.Count}");
            foreach (var product in Products)
            {
                WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                    $"***** Start restore UseCaseProduct {product}");
                if (product.Restore() == false)
                {
                    WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                        $"**** Restore UseCaseProduct {product} failed.");
                    success = false;
                    break;
                }

                WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name,
                    $"***** Restore UseCaseProduct {product} succeed.");
            }

            return success;
        }

        /// <summary>
        /// Returns true as soon as any product accepts the component state. A null state or no
        /// products gives false.
        /// </summary>
        public bool VerifyComponent(ComponentState componentState)
        {
            bool success = false;
            if (Products != null && componentState != null)
            {
                foreach (var product in Products)
                {
                    if (product.VerifyComponent(componentState))
                    {
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        public bool SetComponentStates(ProductSetup setup, ComponentStateMode mode)
        {
            // Starts true, so a null setup, null ComponentStates or no products returns true
            // without changing anything.
            bool success = true;
            if (setup?.ComponentStates != null && Products != null)
            {
                LogSetComponentStatesBegin(MethodBase.GetCurrentMethod()?.Name);
                foreach (var product in Products)
                {
                    // The setup is assigned just before that product's states are set. After a
                    // failure, the products that follow keep their earlier ProductSetup.
                    product.ProductSetup = setup;
                    success = product.SetComponentStates(setup.ComponentStates, mode);
                    if (success == false)
                    {
                        break;
                    }
                }

                LogSetComponentStatesFinish(MethodBase.GetCurrentMethod()?.Name);
            }

            return success;
        }

        private void LogMessageNoProductFound(string methodName)
        {
            // If the helper returns null, the logger gets an empty source string instead.
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "",
                "No product found.");
        }

        private void LogSetComponentStatesBegin(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "",
                "Begin setting componentStates info Product catalog.");
        }

        private void LogSetComponentStatesFinish(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "",
                "finished setting componentStates info Product catalog.");
        }

        /// <summary>
        /// Returns the URL read from the root attribute, which is null before Read.
        /// </summary>
        public override string GetBaseDownloadUrl()
        {
            return DownloadUrl;
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
