/*
 * Loads installer metadata for a bootstrapper. It parses the bootstrapper application data XML
 * found beside the running assembly and builds localizations, the bundle display name, bundle
 * conditions, packages with their payloads, and feature trees from it, then loads the installer
 * catalog. Read must succeed first: ReadProductCatalog takes the product catalog URL from
 * InstallerCatalog using the stored bundle version, and ConnectToPackages links catalog actions
 * and products to BundlePackages. The parsed data, package lists and both catalogs live in fields
 * shared by all methods. Later calls apply a product setup file to ProductCatalog's component
 * states and resolve "#(id)" messages against the loaded language files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Actions;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Localization;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using InstallerInterfacesNetLib.WindowsInstaller;
using Action = InstallerBL.Application.Metadata.Catalogs.Actions.Action;

namespace InstallerBL.Application.Metadata
{
    /// <summary>
    /// The meta data is read from the bootstrapper application data file.
    /// </summary>
    public class BootstrapperMetaReader : IBootstrapperMetaReader
    {
        /// <summary>
        /// Namespace applied to every element lookup in the application data; an element without
        /// this namespace is not found.
        /// </summary>
        private readonly static XNamespace ManifestNamespace = InstallerConstants.ManifestNamespaceUrl;
        /// <summary>
        /// Set only after a successful ReadInstallerCatalog, so it stays null while Read has not
        /// completed.
        /// </summary>
        private InstallerCatalogDocument _installerCatalog;
        private ProductCatalogDocument _productCatalog;
        private XElement _applicationData;
        private List<WixLocalization> _wixLocalizations;
        /// <summary>
        /// Remembered by SetProductSetup only when the file exists.
        /// </summary>
        private string _productSetupFilePath;
        /// <summary>
        /// Version passed to the first Read; a later Read with the same value skips reading.
        /// </summary>
        private string _bundleVersion;

        /// <summary>
        /// Only stores the collaborators; no file is read until Read is called.
        /// IsProductBootstrapper starts false and becomes true once ReadProductCatalog is called.
        /// </summary>
        public BootstrapperMetaReader(IErrorManagerEvents errorManagerEvents,
                                      IInstallEngineWrapper engine,
                                      IMediaReader mediaReader,
                                      ICommandLineInterpreter commandLineInterpreter,
                                      ILanguageSelection languageSelection,
                                      IPersistenceManager persistenceManager)
        {
            AObjectId = Guid.NewGuid().ToString();

            IsProductBootstrapper = false;
            LogMessageConstructorExecuting();
            ErrorManagerEvents = errorManagerEvents;
            Engine = engine;
            MediaReader = mediaReader;
            CommandLineInterpreter = commandLineInterpreter;
            LanguageSelection = languageSelection;
            PersistenceManager = persistenceManager;
        }

        private void LogMessageConstructorExecuting()
        {
            WixLogger.Debug(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, $"Instantiates: {this}");
        }

        /// <summary>
        /// A new GUID for each instance, written into several log lines so messages from different
        /// reader instances can be told apart.
        /// </summary>
        private string AObjectId { get; }

        public bool IsProductBootstrapper { get; private set; }
        private IMediaReader MediaReader { get; }
        private IErrorManagerEvents ErrorManagerEvents { get; }
        private IInstallEngineWrapper Engine { get; }
        private ICommandLineInterpreter CommandLineInterpreter { get; }
        private ILanguageSelection LanguageSelection { get; }
        private IPersistenceManager PersistenceManager { get; }
        /// <summary>
        /// Built by Read from the application data; excludes any package listed as a prerequisite.
        /// </summary>
        public List<MsiPackage> BundlePackages { get; set; }
        public List<BalCondition> BundleConditions { get; set; }
        /// <summary>
        /// Holds clones of BundlePackages made during Read, so changes to BundlePackages afterwards
        /// do not reach these copies.
        /// </summary>
        public List<MsiPackage> InitialBundlePackages { get; set; }
        public string BundleDisplayName { get; set; }

        private XElement ApplicationData
        {
            get => _applicationData;
            set => _applicationData = value;
        }

        public InstallerCatalogDocument InstallerCatalog
        {
            get => _installerCatalog;
            set => _installerCatalog = value;
        }

        public ProductCatalogDocument ProductCatalog
        {
            get => _productCatalog;
            set => _productCatalog = value;
        }

        /// <summary>
        /// Created on first access, so callers never see null even before BuildWixLocalizations has
        /// run.
        /// </summary>
        private List<WixLocalization> WixLocalizations => _wixLocalizations ?? (_wixLocalizations = new List<WixLocalization>());

        /// <summary>
        /// Folder of the assembly holding this type; both the application data file and the
        /// language files are looked up here.
        /// </summary>
        private string WorkingFolder => Path.GetDirectoryName(GetType().Assembly.Location);

        /// <summary>
        /// Matches on both feature id and package id, so a feature id used in two packages resolves
        /// within its own package. Returns the first match, or null when none exists.
        /// </summary>
        private MsiFeature FindFeatureById(List<MsiFeature> featureList, string featureId, string packageId)
        {
            MsiFeature foundFeature = null;
            foreach (MsiFeature feature in featureList)
            {
                if (feature.Id == featureId && feature.PackageId == packageId)
                {
                    foundFeature = feature;
                    break;
                }
            }
            return foundFeature;
        }

        /// <summary>
        /// The steps run in a fixed order and each needs the one before it: features need
        /// BundlePackages to find their package, the hierarchy needs the parents resolved, and the
        /// installer catalog is read last. Returns false when the application data can't be read or
        /// when no language file was loaded; missing data further on throws
        /// MetaDataInconsistencyException.
        /// </summary>
        public bool Read(string bundleVersion, string calledBy)
        {
            bool readOk = false;
            // Returns true whenever the version equals the one stored by an earlier call, without
            // reading again. Because _bundleVersion starts null, a first call with a null version
            // also takes this branch.
            if (_bundleVersion == bundleVersion)
            {
                WixLogger.Debug(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, $"{calledBy} Called again with arg bundleVersion: {bundleVersion} {this}");
                readOk = true;
            }
            else
            {
                WixLogger.Debug(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, $"{calledBy} Called first time with arg bundleVersion: {bundleVersion} {this}");
                // Stored before reading, so ReadInstallerCatalog and
                // ThrowMetaDataInconsistencyException can see it.
                _bundleVersion = bundleVersion;

                ApplicationData = ReadApplicationData();

                // Null when the file is missing, unreadable or has no matching root element; Read
                // then returns false without touching the lists.
                if (ApplicationData != null)
                {
                    // False when no language file exists in the working folder, which skips every
                    // following step except ClonePackages.
                    readOk = BuildWixLocalizations();
                    if (readOk)
                    {
                        readOk = UpdateBundleDisplayName();
                    }
                    if (readOk)
                    {
                        readOk = UpdateBundleConditions();
                    }
                    if (readOk)
                    {
                        // Returns nothing; readOk is still true from the previous step.
                        UpdateBundlePackagesList();
                    }
                    if (readOk)
                    {
                        // This call returns true or throws, so the two following steps run on a
                        // fully built feature list.
                        readOk = UpdateBundleFeaturesList(out var featureList);
                        ResolveFeaturesParents(featureList);
                        BuildPackagesHierarchy(featureList);
                    }

                    // Runs even when an earlier step failed, so InitialBundlePackages always
                    // mirrors BundlePackages as far as it was built; if UpdateBundlePackagesList
                    // never ran, BundlePackages is null here and InitialBundlePackages stays empty.
                    ClonePackages();

                    if (readOk)
                    {
                        readOk = ReadInstallerCatalog(MediaReader, calledBy);
                    }
                }
            }
            return readOk;
        }

        /// <summary>
        /// Marks the instance as a product bootstrapper before reading, and the flag stays set even
        /// if the read fails. The URL is looked up with the version stored by Read, so
        /// InstallerCatalog must already be set; while it is null this call throws
        /// NullReferenceException.
        /// </summary>
        public bool ReadProductCatalog(string bundleVersion, string calledBy)
        {
            IsProductBootstrapper = true;

            string productCatalogUrl = InstallerCatalog.FindProductCatalogUrl(_bundleVersion);

            return ReadProductCatalog(MediaReader, productCatalogUrl, calledBy);
        }

        /// <summary>
        /// Any exception while opening or parsing the file is logged and swallowed, and null is
        /// returned. An empty working folder is reported through the error events instead.
        /// </summary>
        private XElement ReadApplicationData()
        {
            XElement applicationData = null;
            try
            {
                if (!string.IsNullOrEmpty(WorkingFolder))
                {
                    using (StreamReader reader = new StreamReader(Path.Combine(WorkingFolder, InstallerConstants.BootstrapperApplicationDataFilename)))
                    {
                        XDocument document = XDocument.Parse(reader.ReadToEnd());
                        // Element looks only at the root element, so a document whose root has
                        // another name or namespace yields null.
                        applicationData = document.Element(ManifestNamespace + InstallerConstants.BootstrapperApplicationData);
                    }
                }
                else
                {
                    InvokeWorkingFolderNameIsNullOrEmptyErrorEvent(MethodBase.GetCurrentMethod()?.Name);
                }
            }
            catch (Exception exception)
            {
                WixLogger.Exception(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name + @" get ApplicationData failed!, msg = '" + exception.Message + @"'", exception);
            }
            return applicationData;
        }

        /// <summary>
        /// Walks rootPath and its subfolders, adding paths whose name ends with extension; the
        /// comparison is case-sensitive. An exception is logged and the method returns, keeping
        /// whatever paths were added before it.
        /// </summary>
        private void DirectorySearch(string rootPath, string extension, ref List<string> fileList)
        {
            try
            {
                foreach (string file in Directory.GetFiles(rootPath))
                {
                    if (file.EndsWith(extension)) fileList.Add(file);
                }

                foreach (string directory in Directory.GetDirectories(rootPath))
                {
                    foreach (var file in Directory.GetFiles(directory))
                    {
                        if (file.EndsWith(extension)) fileList.Add(file);
                    }

                    DirectorySearch(directory, extension, ref fileList);
                }
            }
            catch (Exception exception)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// Returns true only when at least one language file was found and loaded; with no files
        /// the result stays false. A file that fails to load throws MetaDataInconsistencyException
        /// instead of being skipped.
        /// </summary>
        private bool BuildWixLocalizations()
        {
            bool result = false;

            string folder = WorkingFolder;
            List<string> languageFilepaths = new List<string>();
            DirectorySearch(folder, "." + InstallerConstants.WixLanguageFileExtension, ref languageFilepaths);
            foreach (string filepath in languageFilepaths)
            {
                WixLocalization wixLocalization = new WixLocalization();
                if (wixLocalization.Load(filepath))
                {
                    WixLocalizations.Add(wixLocalization);
                    result = true;
                }
                else
                {
                    // The exception message says "not found", but it is thrown whenever Load
                    // returns false for a path the search did find.
                    throw new MetaDataInconsistencyException(@"Localization file " + filepath + @" not found.");
                }
            }
            return result;
        }

        /// <summary>
        /// BundleDisplayName becomes null when the bundle properties element or its display name
        /// attribute is absent; that still counts as success. Only a null ApplicationData throws.
        /// </summary>
        private bool UpdateBundleDisplayName()
        {
            bool methodExecutedOk = false;
            XElement bundleManifestData = ApplicationData;
            if (bundleManifestData != null)
            {
                BundleDisplayName = bundleManifestData.Element(ManifestNamespace + InstallerConstants.WixBundleProperties)?.Attribute(InstallerConstants.WixBundlePropertiesAttributeDisplayName)?.Value;
                methodExecutedOk = true;
            }
            else
            {
                throw new MetaDataInconsistencyException(@"bundleManifestData is null");
            }
            return methodExecutedOk;
        }

        /// <summary>
        /// Every condition element anywhere under the application data becomes one BalCondition, in
        /// document order; none found gives an empty list, not null.
        /// </summary>
        private bool UpdateBundleConditions()
        {
            bool methodExecutedOk = false;

            XElement bundleManifestData = ApplicationData;
            if (bundleManifestData != null)
            {
                BundleConditions = bundleManifestData.Descendants(ManifestNamespace + InstallerConstants.WixBalCondition).Select(x => new BalCondition(x)).ToList();
                methodExecutedOk = true;
            }
            else
            {
                throw new MetaDataInconsistencyException(@"BundleManifestData is null");
            }
            return methodExecutedOk;
        }

        /// <summary>
        /// Replaces BundlePackages with a new list. Packages and payloads whose id matches any
        /// prerequisite's PackageId are left out. Example: prerequisites {A} and package elements
        /// {A, B} give BundlePackages {B}.
        /// </summary>
        private void UpdateBundlePackagesList()
        {
            XElement applicationData = ApplicationData;
            if (applicationData != null)
            {
                BundlePackages = new List<MsiPackage>();
                // Materialized with ToList so both filters below check against one fixed list
                // instead of parsing the prerequisite elements again for every package.
                List<PrereqPackage> mbaPrereqs = applicationData.Descendants(ManifestNamespace + InstallerConstants.WixMbaPrereqInformation).Select(x => new PrereqPackage(x)).ToList();
                IEnumerable<MsiPackage> packageFromApplicationDataXml = applicationData.Descendants(ManifestNamespace + InstallerConstants.WixPackageProperties).Select(x => new MsiPackage(ErrorManagerEvents, x)).Where(pkg => !mbaPrereqs.Any(preReq => preReq.PackageId == pkg.Id));
                BundlePackages.AddRange(packageFromApplicationDataXml);
                // Lazy: the payloads are built and filtered only while AssignPayloadToPackage
                // enumerates them.
                IEnumerable<MsiPayload> payloadFromApplicationDataXml = applicationData.Descendants(ManifestNamespace + InstallerConstants.WixPayloadProperties).Select(x => new MsiPayload(ErrorManagerEvents, x)).Where(pkg => !mbaPrereqs.Any(preReq => preReq.PackageId == pkg.Id));
                AssignPayloadToPackage(payloadFromApplicationDataXml);
            }
        }

        /// <summary>
        /// Go through the list of packages and if the current payload match the package-id assign it to the package.
        /// </summary>
        private void AssignPayloadToPackage(IEnumerable<MsiPayload> payloads)
        {
            // A payload with no package of the same id is dropped. If two payloads share an id,
            // the later one replaces the earlier on that package.
            foreach (MsiPayload payload in payloads)
            {
                foreach (MsiPackage package in BundlePackages)
                {
                    if (package.Id == payload.Id)
                    {
                        package.Payload = payload;
                        // Stops at the first package with a matching id, so any later package with
                        // the same id gets no payload.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one MsiFeature per feature info element and links it to its package. First throws
        /// InvalidOperationException when a feature names a package missing from BundlePackages,
        /// for example one left out as a prerequisite. The out list is created before the null
        /// check, so callers never receive null.
        /// </summary>
        private bool UpdateBundleFeaturesList(out List<MsiFeature> featureList)
        {
            bool result = false;
            XElement bundleManifestData = ApplicationData;
            featureList = new List<MsiFeature>();
            if (bundleManifestData != null)
            {
                foreach (XElement msiPackageFeatureInfoElement in bundleManifestData.Descendants(ManifestNamespace + InstallerConstants.WixPackageFeatureInfo))
                {
                    MsiFeature feature = new MsiFeature(ErrorManagerEvents, msiPackageFeatureInfoElement);
                    MsiPackage msiPackage = BundlePackages.First(pkg => pkg.Id == feature.PackageId);
                    feature.MsiPackage = msiPackage;
                    featureList.Add(feature);
                }
                result = true;
            }
            else
            {
                throw new MetaDataInconsistencyException(@"BundleManifestData is null");
            }
            return result;
        }

        /// <summary>
        /// Links each feature to the feature named by GetParentId within the same package. A
        /// feature whose parent can't be found, or whose parent id is its own id, keeps its Parent
        /// unchanged.
        /// </summary>
        private void ResolveFeaturesParents(List<MsiFeature> featureList)
        {
            foreach (MsiFeature feature in featureList)
            {
                string parentFeatureId = feature.GetParentId();
                MsiFeature foundParentFeature = FindFeatureById(featureList, parentFeatureId, feature.PackageId);
                if (foundParentFeature != null && foundParentFeature != feature)
                {
                    feature.Parent = foundParentFeature;
                }
            }
        }

        /// <summary>
        /// Needs ResolveFeaturesParents to have run: features with a parent go under that parent
        /// and all others under their package, giving one tree per package. Children are added in
        /// the order of featureList.
        /// </summary>
        private void BuildPackagesHierarchy(List<MsiFeature> featureList)
        {
            foreach (MsiFeature feature in featureList)
            {
                // Fetched before the branch and used only when the feature has no parent; First
                // throws if no package matches.
                MsiPackage package = BundlePackages.First(pkg => pkg.Id == feature.PackageId);
                if (feature.Parent is MsiFeature parentFeature)
                {
                    parentFeature.AddFeature(feature);
                }
                else
                {
                    package.AddFeature(feature);
                }
            }
        }

        /// <summary>
        /// Always replaces InitialBundlePackages with a new list, so it is empty rather than null
        /// when BundlePackages was never built.
        /// </summary>
        private void ClonePackages()
        {
            InitialBundlePackages = new List<MsiPackage>();
            foreach (MsiPackage pkg in BundlePackages ?? Enumerable.Empty<MsiPackage>())
            {
                InitialBundlePackages.Add(pkg.Clone());
            }
        }

        /// <summary>
        /// Returns true or throws: a failed catalog read or an empty bundle version raises
        /// MetaDataInconsistencyException. InstallerCatalog is replaced only on success, so the
        /// finishing log line is written only then.
        /// </summary>
        private bool ReadInstallerCatalog(IMediaReader mediaReader, string calledBy)
        {
            bool result = false;

            LogMessageReadInstallerCatalogCalled(MethodBase.GetCurrentMethod()?.Name, calledBy);

            InstallerCatalogDocument installerCatalog = new InstallerCatalogDocument(ErrorManagerEvents, mediaReader);

            bool installerCatalogReadOk = installerCatalog.Read();

            LogMessageInstallerCatalogResult(MethodBase.GetCurrentMethod()?.Name, installerCatalogReadOk);

            if (installerCatalogReadOk && !string.IsNullOrEmpty(_bundleVersion))
            {
                LogMessageSettingPropertyInstallerCatalog(MethodBase.GetCurrentMethod()?.Name, installerCatalog);

                InstallerCatalog = installerCatalog;

                result = true;
            }
            else
            {
                ThrowMetaDataInconsistencyException(installerCatalogReadOk);
            }

            LogMessageReadInstallerCatalogMethodFinished(MethodBase.GetCurrentMethod()?.Name, result);

            return result;
        }

        /// <summary>
        /// Unlike the installer catalog, a failed read only returns false and leaves any earlier
        /// ProductCatalog in place.
        /// </summary>
        private bool ReadProductCatalog(IMediaReader mediaReader, string url, string calledBy)
        {
            bool result = false;
            WixLogger.Info(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, "Begin read ProductCatalog. Called by " + calledBy);

            ProductCatalogDocument productCatalog = new ProductCatalogDocument(ErrorManagerEvents, mediaReader, LanguageSelection, PersistenceManager);
            bool productCatalogReadOk = productCatalog.Read(url, calledBy);
            if (productCatalogReadOk)
            {
                ProductCatalog = productCatalog;

                result = true;
            }

            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) ?? "", @"Finished reading ProductCatalog. Result = " + result);

            return result;
        }

        /// <summary>
        /// Returns false with an empty processName when no product catalog is loaded; otherwise
        /// both come from ProductCatalog.
        /// </summary>
        public bool IsOnOrMoreProductProcessesRunning(out string processName)
        {
            bool result = false;
            processName = string.Empty;

            if (ProductCatalog != null)
            {
                result = ProductCatalog.IsOnOrMoreProductProcessesRunning(out processName);
            }
            else
            {
                LogMessageProductCatalogNotLoaded(MethodBase.GetCurrentMethod()?.Name);
            }
            return result;
        }

        /// <summary>
        /// Returns false without touching any state when the file does not exist. When it exists,
        /// the path is stored and handed to the logger even if applying the setup returns false.
        /// </summary>
        public bool SetProductSetup(string productSetupFilePath)
        {
            bool result = false;
            LogMessageBeginReadingProductSetupFile(MethodBase.GetCurrentMethod()?.Name, productSetupFilePath);
            if (File.Exists(productSetupFilePath))
            {
                _productSetupFilePath = productSetupFilePath;
                result = ApplyProductSetupToModel(_productSetupFilePath);

                WixLogger.ProductSetupFilePath = _productSetupFilePath;
            }
            return result;
        }

        /// <summary>
        /// Returns true only when a product catalog is loaded, the setup has component states, a
        /// bundle version is set, and both state passes succeed. The setup is verified against the
        /// catalog first; the Activity pass runs only if the Preselection pass succeeded.
        /// </summary>
        private bool ApplyProductSetupToModel(string productSetupFilePath)
        {
            bool result = false;

            ProductSetup productSetupFromCommandLine = GetProductSetupFromCommandLine(productSetupFilePath);

            if (ProductCatalog != null)
            {
                if (productSetupFromCommandLine?.ComponentStates != null && !string.IsNullOrEmpty(_bundleVersion))
                {
                    productSetupFromCommandLine.Verify(ProductCatalog);
                    result = ProductCatalog.SetComponentStates(productSetupFromCommandLine, ComponentStateMode.Preselection);
                    if (result)
                    {
                        result = ProductCatalog.SetComponentStates(productSetupFromCommandLine, ComponentStateMode.Activity);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the object whatever Read reports; the caller uses it only when ComponentStates
        /// is non-null.
        /// </summary>
        private ProductSetup GetProductSetupFromCommandLine(string productSetupFilePath)
        {
            ProductSetup productSetupFromCommandLine = new ProductSetup(ErrorManagerEvents, MediaReader);
            productSetupFromCommandLine.Read(productSetupFilePath);
            return productSetupFromCommandLine;
        }

        /// <summary>
        /// Bootstrapper actions are linked first, then products; both look packages up in
        /// BundlePackages, so Read must have built it.
        /// </summary>
        public void ConnectToPackages(string originalSourceFolder, string bundleVersion)
        {
            LogMessageConnectToPackagesCalled(MethodBase.GetCurrentMethod()?.Name, originalSourceFolder, bundleVersion);

            ConnectBootstrapperToPackages(bundleVersion);
            ConnectProductsToPackages();
        }

        /// <summary>
        /// Each action of the installer node active for bundleVersion gets the bundle package whose
        /// Id equals its MsiId. An action with no match keeps a null package, is reported through
        /// the error events, and the loop goes on. Any exception, such as a null InstallerCatalog,
        /// is logged and not rethrown.
        /// </summary>
        private void ConnectBootstrapperToPackages(string bundleVersion)
        {
            try
            {
                Actions actions = InstallerCatalog.FindActiveInstallerNode(bundleVersion)?.Actions;
                if (actions != null)
                {
                    LogMessageActionsWasFound(MethodBase.GetCurrentMethod()?.Name, actions);
                    foreach (Action action in actions.ActionList)
                    {
                        LogMessageActionDetails(MethodBase.GetCurrentMethod()?.Name, action);
                        action.MsiPackage = BundlePackages.FirstOrDefault(pkg => pkg.Id == action.MsiId);
                        if (action.MsiPackage == null)
                        {
                            InvokeNoActionFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name, action);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// Assign a package to all products in ProductCatalog
        /// </summary>
        private void ConnectProductsToPackages()
        {
            // Skipped entirely while no product catalog has been read.
            ProductCatalogDocument productCatalog = ProductCatalog;
            if (productCatalog != null)
            {
                productCatalog.ResolveReferences();
                productCatalog.ConnectToBundlePackages(BundlePackages);
                productCatalog.RestoreActivity();
            }
        }

        /// <summary>
        /// Tries the localizations matching the culture by LCID or by name and takes the first
        /// non-empty string. If none has one, it retries once with the default culture; the
        /// recursion stops there because the default culture equals itself. Example: "#(loc.Title)"
        /// in a culture without that id falls back to the default language, and an empty string is
        /// returned if that also lacks it.
        /// </summary>
        public string GetLocalizedString(string message, CultureInfo culture)
        {
            string result = string.Empty;
            string messageId = GetMessageId(message);
            if (!string.IsNullOrEmpty(messageId))
            {
                foreach (WixLocalization wixLocalization in WixLocalizations)
                {
                    // Either field may match, so a file found by LCID and another found by name
                    // are both tried, in load order.
                    if (wixLocalization.Language == culture.LCID || wixLocalization.Culture == culture.Name)
                    {
                        string localizationString = wixLocalization.FindString(messageId);
                        if (!string.IsNullOrEmpty(localizationString))
                        {
                            result = localizationString;
                            break;
                        }
                    }
                }

                // A new CultureInfo is built on every call, and Equals compares it by culture, not
                // by reference.
                CultureInfo defaultCulture = new CultureInfo(InstallerConstants.DefaultLcId);
                if (string.IsNullOrEmpty(result) && !defaultCulture.Equals(culture))
                {
                    result = GetLocalizedString(message, defaultCulture);
                }
            }
            else
            {
                // No messageId found. The 'message'-string seems to be complete. No translation possible.
                result = message;
            }

            return result;
        }

        /// <summary>
        /// Returns the first non-empty piece after splitting on '#', '(' and ')', or an empty
        /// string when the message doesn't start with '#'. Example: "#(loc.Title)" splits into "",
        /// "", "loc.Title", "" and gives "loc.Title". A lone "#" gives an empty id, so the caller
        /// returns it unchanged.
        /// </summary>
        private string GetMessageId(string message)
        {
            string result = string.Empty;
            if (message.StartsWith(@"#"))
            {
                String[] words = message.Split('#', '(', ')');
                foreach (string word in words)
                {
                    if (!string.IsNullOrEmpty(word))
                    {
                        result = word;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only the packages in BundlePackages are cleaned; the clones in InitialBundlePackages are
        /// not visited. Does nothing before Read has built the list.
        /// </summary>
        public void RemoveBundlePackagesFiles()
        {
            if (BundlePackages != null)
            {
                foreach (MsiPackage bundlePackage in BundlePackages)
                {
                    bundlePackage.RemoveTempPackagesFiles();
                }
            }
        }

        private void LogMessageProductCatalogNotLoaded(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), @"ProductCatalog not loaded.");
        }

        private void LogMessageBeginReadingProductSetupFile(string methodName, string productSetupFilePath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), @"Begin reading temp product setup file '" + productSetupFilePath + @"'");
        }

        private void LogMessageConnectToPackagesCalled(string methodName, string originalSourceFolder, string bundleVersion)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) + @": originalSourceFolder=" + originalSourceFolder + @", bundleVersion=" + bundleVersion + @", AObject=" + AObjectId);
        }

        private void LogMessageReadInstallerCatalogMethodFinished(string methodName, bool result)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", @"Finished reading InstallerCatalog. Result = " + result);
        }

        private void LogMessageSettingPropertyInstallerCatalog(string methodName, InstallerCatalogDocument installerCatalog)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", $@"Set property InstallerCatalog {AObjectId} {nameof(InstallerCatalog)} to {installerCatalog}");
        }

        private void LogMessageInstallerCatalogResult(string methodName, bool installerCatalogReadOk)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", $@"{nameof(installerCatalogReadOk)} = {installerCatalogReadOk}. AObject {AObjectId}");
        }

        private void LogMessageReadInstallerCatalogCalled(string methodName, string calledBy)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", @"Begin read InstallerCatalog, called by " + calledBy + @". AObject " + AObjectId);
        }

        /// <summary>
        /// Logs the current call stack first, then the exception with its own trace, so both where
        /// it was caught and where it was thrown appear in the log.
        /// </summary>
        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), @"StackTrace: " + Environment.StackTrace);
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        private void LogMessageActionsWasFound(string methodName, Actions actions)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", $@"found {actions.ActionList.Count} actions.");
        }

        private void LogMessageActionDetails(string methodName, Action action)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", $@"action.UniqueId={action.UniqueId} action.Stage={action.Stage}");
        }

        /// <summary>
        /// Puts the read result and the bundle version into the message, writing "null" when no
        /// version was stored, to tell the two failure causes apart.
        /// </summary>
        private void ThrowMetaDataInconsistencyException(bool installerCatalogReadOk)
        {
            throw new MetaDataInconsistencyException($@"InstallerCatalog Read result = {installerCatalogReadOk} BundleVersion = {_bundleVersion ?? "null"}");
        }

        /// <summary>
        /// Reports through the error events with this reader as sender; the message names both the
        /// action's UniqueId and the MsiId that had no package.
        /// </summary>
        private void InvokeNoActionFoundErrorEvent(string methodName, Action action)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.NoActionFound, $"{classMethodInfo}: no action found for action with UniqueId " + action.UniqueId + $" MsiId = {action.MsiId}");
        }

        private void InvokeWorkingFolderNameIsNullOrEmptyErrorEvent(string methodName)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.WorkingFolderNameIsNullOrEmpty, $"{classMethodInfo}: Working folder name is null or empty.");
        }

        /// <summary>
        /// GetType returns the runtime type, so a derived class's name appears in the log prefix.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
