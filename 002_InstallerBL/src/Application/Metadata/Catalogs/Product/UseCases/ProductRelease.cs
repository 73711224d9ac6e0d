/*
 * Reads one product-release element from the catalog XML into a model of version, release date,
 * status, header, packages, use cases and use-case tree, and then drives the MSI bundle package
 * and feature states from which use cases are active. ReadContent creates the three child
 * collections, wires them to each other and lets each read its own XML section. ResolveParents
 * must follow to link use cases, component references and properties. SyncStateWithMsiComponents
 * then runs three phases in a fixed order: it zeroes the reference counts of this release's bundle
 * packages, increments them from active product packages and features, and finally maps each count
 * to an Absent, Present or Local state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using MsiComponent = InstallerBL.Application.Metadata.Packages.MsiComponent;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// Represents a Product-Release-Element in xml-files.
    /// </summary>
    public class ProductRelease : UseCaseCatalogElement, IProductRelease
    {
        #region Constructors

        /// <summary>
        /// The language selection is only stored here; ReadContent later passes it to the Packages
        /// collection it creates.
        /// </summary>
        public ProductRelease(
            IErrorManagerEvents errorManagerEvents,
            BaseViewModel parent,
            IMediaReader mediaReader,
            ILanguageSelection languageSelection)
            : base(errorManagerEvents, parent, mediaReader)
        {
            LanguageSelection = languageSelection;
            WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod()?.Name}", $"Instantiates: {this}");
        }


        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Model property to emulate string based Status value from the xml file.
        /// </summary>
        private ReleaseStatus _status;

        /// <summary>
        /// Guards ResolveParents so the three resolving steps run at most once per instance; it is
        /// set only after all three have finished.
        /// </summary>
        private bool _resolveCompleted;

        /// <summary>
        /// Product Release version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Product Release date and time of releasing the product version.
        /// </summary>
        public DateTime ReleaseDateTime { get; set; }

        /// <summary>
        /// Assigned only when the XML contains a header child, so it stays null otherwise;
        /// ReleaseNotes, IsProcessRunning, CloseRunningProcesses and GetRunningProcessesList each
        /// check for that.
        /// </summary>
        public Header Header { get; set; }

        /// <summary>
        /// Contains the list of all use cases any products release can install.
        /// Multiple use cases can be selected by the user, sub use cases might help him to drill down to the component level he wants to install.
        /// Components listed below a use case will be installed for that particular use case, dependency components will be handled by the msi-files
        /// themselves during installation.
        /// No components listed below a use case means either no component for a particular use case available within the branch, or the branch considers a product own msi-packages only
        /// instead of using native installer technology.
        /// </summary>
        public UseCases UseCases { get; set; }

        /// <summary>
        /// Created in ReadContent and null before it runs; OnRestoringActiveChanged,
        /// TotalInstalledSize, Find and the reference-count code dereference it without a check.
        /// </summary>
        public Elements.Packages Packages { get; set; }

        /// <summary>
        /// Offers a dependency driven tree structure for a products release to describe all available components and their dependencies.
        /// The <UseCaseTree> supports to verify the logical consistency in respect of dependencies.
        /// </summary>
        public UseCaseTree UseCaseTree { get; set; }

        /// <summary>
        /// Replaced as a whole by RestoreLanguageState with the language elements from a saved
        /// release state.
        /// </summary>
        public Dictionary<string, LanguageState> LanguageStates { get; set; }

        /// <summary>
        /// Status of the ProductRelease: Alpha, Beta, GA, EoL
        /// </summary>
        public ReleaseStatus Status
        {
            get { return _status; }
            set
            {
                // Status goes through this setter, including from ReadStatus, so a change
                // notification is raised for bound views each time it is assigned.
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Returns null while Packages is still unset, for example before ReadContent.
        /// FindLanguageStateList iterates the result directly and therefore needs Packages to
        /// exist.
        /// </summary>
        public List<MsiReference> MsiReferences
        {
            get
            {
                List<MsiReference> result = null;
                if (Packages != null)
                {
                    result = Packages.GetMsiReferences();
                }
                else
                {
                    WixLogger.Debug("ProductRelease::MsiReferences is null!");
                }

                return result;
            }
        }

        public bool ProductSetupUsed { get; set; }

        /// <summary>
        /// Interface-typed views of the same objects that ReadContent creates; their private
        /// setters mean only ReadContent can replace them.
        /// </summary>
        public IUseCaseTree IUseCaseTree { get; private set; }
        public IUseCases IUseCases { get; private set; }
        public IPackages IPackages { get; private set; }

        private ILanguageSelection LanguageSelection { get; }

        /// <summary>
        /// Returns an empty string, not null, when there is no header or no notes element, so
        /// callers can test it with string.IsNullOrEmpty.
        /// </summary>
        public string ReleaseNotes
        {
            get
            {
                var result = string.Empty;

                var notesElement = Header?.Notes;
                if (notesElement != null)
                {
                    result = notesElement.Text;
                }

                return result;
            }
        }

        /// <summary>
        /// True only when the notes text begins with the exact doctype marker; leading whitespace
        /// or a marker in different letter case gives false.
        /// </summary>
        public bool ReleaseNotesIsHtml
        {
            get
            {
                bool result = false;

                if (!string.IsNullOrEmpty(ReleaseNotes))
                {
                    result = ReleaseNotes.StartsWith("<!DOCTYPE html>");
                }

                return result;
            }
        }

        #endregion Public properties

        #region Protected methods overrides

        /// <summary>
        /// Copies the RestoringActive flag onto every package and every top-level use case. It
        /// needs ReadContent to have created both collections.
        /// </summary>
        protected override void OnRestoringActiveChanged()
        {
            foreach (Package instpack in Packages.Items)
            {
                instpack.RestoringActive = RestoringActive;
            }

            foreach (UseCase item in UseCases.Items)
            {
                item.RestoringActive = RestoringActive;
            }
        }

        #endregion Protected methods overrides

        #region Public methods

        /// <summary>
        /// FindLanguageState
        /// </summary>
        public Dictionary<string, LanguageState> FindLanguageStateList()
        {
            // The first reference seen for each language sets that language's entry, and later
            // references with the same language are skipped. For example, two references for one
            // language, the first Active and the second not, yield one entry whose state comes
            // from the first.
            Dictionary<string, LanguageState> list = new Dictionary<string, LanguageState>();
            foreach (MsiReference reference in MsiReferences)
            {
                if (!list.ContainsKey(reference.ProductLanguage))
                {
                    list.Add(reference.ProductLanguage, new LanguageState(reference.ProductLanguage, reference.Active));
                }
            }

            return list;
        }


        /// <summary>
        /// Use cases are searched first; the packages are searched only when no use case has the
        /// id, so a use case wins if both share an id.
        /// </summary>
        public StdCatalogElement Find(string uniqueId)
        {
            StdCatalogElement find = UseCases.FindUniqueId(uniqueId);
            find ??= Packages.FindUniqueId(uniqueId);

            return find;
        }

        public ComponentRef FindComponentRef(string uniqueId)
        {
            return IUseCaseTree.FindComponentRef(uniqueId);
        }

        public ComponentRef FindRootComponentRef(string uniqueId)
        {
            return IUseCaseTree.FindRootComponentRef(uniqueId);
        }

        public FeatureRef FindFeatureRef(string featureUniqueId)
        {
            return UseCases.FindFeatureRef(featureUniqueId);
        }

        /// <summary>
        /// Matches only by UniqueId, so an element from another release returns this release's
        /// element with the same id, or null if there is none.
        /// </summary>
        public BaseViewModel FindElement(UseCaseCatalogElement element)
        {
            return Find(element.UniqueId);
        }

        /// <summary>
        /// Without a header the check cannot run, so it logs an error and reports that no process
        /// is running.
        /// </summary>
        public bool IsProcessRunning()
        {
            var result = false;
            if (Header != null)
            {
                result = Header.IsProcessRunning();
            }
            else
            {
                WixLogger.Error(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) + " Header == null!!");
            }

            return result;
        }

        /// <summary>
        /// Returns false without logging when there is no header.
        /// </summary>
        public bool CloseRunningProcesses()
        {
            bool result = false;
            if (Header != null)
            {
                result = Header.CloseRunningProcesses();
            }

            return (result);
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no header.
        /// </summary>
        public List<DependentProcess> GetRunningProcessesList()
        {
            return Header?.GetRunningProcessesList();
        }

        /// <summary>
        /// An installed product is always available. Otherwise an explicit Visible value decides,
        /// and an unset Visible counts as available; for example, not installed with Visible false
        /// gives false.
        /// </summary>
        public bool IsAvailable()
        {
            if (!IsProductInstalled())
            {
                if (Visible.HasValue)
                {
                    return Visible.Value;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the selection passed in rather than the one stored by the constructor, adding each
        /// package's size for that selection; it returns 0 when there are no packages.
        /// </summary>
        public long TotalInstalledSize(ILanguageSelection languageSelection)
        {
            var result = 0L;
            foreach (Package package in Packages.Items)
            {
                result += package.TotalInstalledSize(languageSelection);
            }

            return result;
        }

        #endregion public methods

        #region protected methodfs

        /// <summary>
        /// The base element is read first, then the release's own attributes, and then the child
        /// collections are created before any child XML is read, so each section can reach the
        /// others while it reads.
        /// </summary>
        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);

            ReadVersion(node);

            ReadReleaseDateTime(node);

            ReadStatus(node);

            // The tree and the packages are created first because the UseCases constructor takes
            // both of them.
            UseCaseTree = new UseCaseTree(ErrorManagerEvents, this, MediaReader);
            IUseCaseTree = UseCaseTree;

            Packages = new Elements.Packages(ErrorManagerEvents, this, MediaReader, LanguageSelection);
            IPackages = Packages;

            UseCases = new UseCases(ErrorManagerEvents, IUseCaseTree, IPackages, MediaReader);
            IUseCases = UseCases;

            // Packages gets its link to the use cases before any section is read, whatever order
            // the sections appear in.
            Packages.UseCases = IUseCases;

            // Child elements are matched by name in any order, and unknown names are ignored. A
            // second header element replaces the first, and a missing section leaves its
            // collection created but unread.
            foreach (XmlNode nd in node.ChildNodes)
            {
                if (nd.Name == InstallerConstants.HeaderTagname)
                {
                    Header = new Header(ErrorManagerEvents, this, MediaReader);
                    Header.Read(nd);
                }
                else if (nd.Name == InstallerConstants.PackagesTagname)
                {
                    Packages.Read(nd);
                }
                else if (nd.Name == InstallerConstants.UseCasesTagname)
                {
                    UseCases.Read(nd);
                }
                else if (nd.Name == InstallerConstants.InstallerCatalogUseCaseTreeTagname)
                {
                    UseCaseTree.Read(nd);
                }
            }

            // Both links are assigned again once every section has been read, as the last step of
            // ReadContent.
            UseCases.UseCaseTree = IUseCaseTree;
            UseCases.Packages = Packages;
        }

        private void ReadVersion(XmlNode node)
        {
            // Version is a required attribute; the label passed along names this release by its
            // unique id.
            Version = FindRequiredXmlNodeAttributeInnerXmlStringValue("ProductRelease " + UniqueId, node, "Version");
        }

        private void ReadReleaseDateTime(XmlNode node)
        {
            // This fixed default remains when the attribute is missing, empty or not in the
            // expected format.
            ReleaseDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            try
            {
                if (FindXmlNodeAttributeInnerXmlStringValue(node, "ReleaseDateTime", out var releaseDateTimeStr)
                    && !string.IsNullOrEmpty(releaseDateTimeStr))
                {
                    // Only the exact pattern is accepted: a four-digit year, two-digit month and
                    // day, a single space and a 24-hour time with seconds. A 'T' separator or a
                    // missing seconds field throws FormatException, which is caught below, and the
                    // default is kept.
                    DateTime dateTimeValue = DateTime.ParseExact(
                        releaseDateTimeStr,
                        "yyyy-MM-dd HH:mm:ss",
                        CultureInfo.InvariantCulture.DateTimeFormat);
                    ReleaseDateTime = dateTimeValue;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (FormatException)
            {
            }
        }

        private void ReadStatus(XmlNode node)
        {
            // Matching is case-insensitive because of ToLower, and any value outside the five
            // known names, or an empty value, leaves the status at GA.
            string status = FindRequiredXmlNodeAttributeInnerXmlStringValue("ProductRelease " + UniqueId, node, "Status");

            Status = ReleaseStatus.GA; // Default Status
            if (!string.IsNullOrEmpty(status))
            {
                switch (status.ToLower())
                {
                    case "alpha":
                        Status = ReleaseStatus.Alpha;
                        break;
                    case "beta":
                        Status = ReleaseStatus.Beta;
                        break;
                    case "eol":
                        Status = ReleaseStatus.EoL;
                        break;
                    case "ga":
                        Status = ReleaseStatus.GA;
                        break;
                    case "rc":
                        Status = ReleaseStatus.RC;
                        break;
                    default:
                        Status = ReleaseStatus.GA;
                        break;
                }
            }
        }

        /// <summary>
        /// ActivateAllComponents
        /// </summary>
        public void ActivateAllComponents()
        {
            // Does nothing if the tree was never created.
            UseCaseTree?.ActivateAllComponents();
        }

        /// <summary>
        /// PopulateActivityDown
        /// </summary>
        public void PopulateActivityDown(UseCaseProduct useCaseProduct)
        {
            // Copies the product's active flag onto each top-level use case; only those items are
            // assigned here.
            if (UseCases?.Items != null)
            {
                foreach (var component in UseCases.Items)
                {
                    component.IsActive = useCaseProduct.IsActive;
                }
            }
        }

        /// <summary>
        /// DeactivateAllComponents
        /// </summary>
        public void DeactivateAllComponents()
        {
            UseCaseTree?.DeactivateAllComponents();
        }

        public override string ToString()
        {
            // Used by the constructor's debug message and by log output to identify the release.
            return "ProductRelease:[ UniqueId = " + UniqueId + " DisplayName: " + DisplayName + "  AObjectId: " + AObjectId + "]";
        }

        /// <summary>
        /// Returns null unless the parent is a UseCaseProduct whose own parent is a
        /// ProductCatalogDocument. ZeroReferenceCounter and ChangeReferenceCounterToState use the
        /// result directly.
        /// </summary>
        private ProductCatalogDocument GetCatalogDocument()
        {
            ProductCatalogDocument result = null;
            var useCaseProduct = Parent as UseCaseProduct;
            if (useCaseProduct != null)
            {
                var productCatalogDocument = useCaseProduct.Parent as ProductCatalogDocument;
                if (productCatalogDocument != null)
                {
                    result = productCatalogDocument;
                }
            }

            return result;
        }

        /// <summary>
        /// Only the use cases take part in the merge; packages are left as they are.
        /// </summary>
        public void Merge(ProductRelease target)
        {
            UseCases.Merge(target);
        }

        public void ModifyActiveToInstalled()
        {
            UseCases.ModifyActiveToInstalled();
            Packages.ModifyActiveToInstalled();
        }

        /// <summary>
        /// Either collection is skipped if it has not been created.
        /// </summary>
        public void UpdateInstalledStatus(bool installed)
        {
            UseCases?.UpdateInstalledStatus(installed);

            Packages?.UpdateInstalledStatus(installed);
        }

        public void ConnectMsiPackageReferences(List<MsiPackage> packages)
        {
            Packages.ConnectMsiPackageReferences(packages);
        }

        /// <summary>
        /// Packages are asked only when the use cases do not verify the component, so a true answer
        /// from the use cases ends the search.
        /// </summary>
        public bool VerifyComponent(ComponentState componentState)
        {
            var result = false;
            if (UseCases != null)
            {
                result = UseCases.VerifyComponent(componentState);
            }

            if ((Packages != null) && (result == false))
            {
                result = Packages.VerifyComponent(componentState);
            }

            return result;
        }

        /// <summary>
        /// Null states give false. If no state exists for this release's id, the release's own
        /// properties are left alone and the children are still processed; if applying its own
        /// state fails, the children are skipped.
        /// </summary>
        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            var result = false;
            if (componentStates != null)
            {
                // Make sure the check is okay:
                result = true;
                var state = componentStates.FindState(UniqueId);
                if (state != null)
                {
                    result = SetInternalProperties(state, mode);
                }

                if (result)
                {
                    result = SetChildComponentStates(componentStates, mode);
                }
            }

            return result;
        }

        private bool SetChildComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            var result = false;
            // The checks short-circuit in order: tree, then use cases, then packages. The first
            // failure stops the chain, so later collections keep their previous states, and a
            // missing collection gives false.
            if (UseCaseTree != null && UseCases != null && Packages != null
                && UseCaseTree.SetComponentStates(componentStates, mode)
                && UseCases.SetComponentStates(componentStates, mode))
            {
                result = Packages.SetComponentStates(componentStates, mode);
            }

            return result;
        }

        /// <summary>
        /// Only bundle packages whose product code appears in this release's product packages are
        /// reset, together with all of their nested features. Counts on other bundle packages are
        /// left as they are.
        /// </summary>
        public void ZeroReferenceCounter()
        {
            LogMessageZeroReferenceCounters(MethodBase.GetCurrentMethod()?.Name);

            var bundlePackages = GetCatalogDocument().BundlePackages; // Contains the packages known by the application manager.

            foreach (MsiPackage package in bundlePackages)
            {
                if (ContainsBundlePackageByProductCode(package.ProductCode))
                {
                    package.ReferenceCount = 0;
                    ZeroReferenceCounter(package.Features);
                }
            }
        }

        /// <summary>
        /// Recurses through every nesting level, so a feature's sub-features are zeroed as well.
        /// </summary>
        private void ZeroReferenceCounter(List<MsiFeature> bundleFeatures)
        {
            foreach (var feature in bundleFeatures)
            {
                feature.ReferenceCount = 0;
                ZeroReferenceCounter(feature.Features);
            }
        }

        /// <summary>
        /// The counters must be zeroed before they are incremented; otherwise each call would add
        /// to the previous counts. The states are derived only after all increments, so a package
        /// referenced twice ends with count 2 and not an intermediate value.
        /// </summary>
        public void SyncStateWithMsiComponents()
        {
            ZeroReferenceCounter();

            var product = Parent as UseCaseProduct;
            if (product != null)
            {
                // First, iterate the active use-cases to increase the reference-counter of the active packages.
                UpdateReferenceCounter(product);
            }

            // Second, set the state of the packages and features, depending
            // on the activity state of the corresponding use-cases, or product features.
            ChangeReferenceCounterToState();
        }

        /// <summary>
        /// Only packages flagged as use-case components get a new state, but features are walked
        /// for every matching package. A count of 0 gives Absent and any count above 0, for example
        /// 2, gives Present.
        /// </summary>
        private void ChangeReferenceCounterToState()
        {
            foreach (var package in GetCatalogDocument().BundlePackages)
            {
                if (ContainsBundlePackageByProductCode(package.ProductCode))
                {
                    if (package.UseCaseComponent)
                    {
                        package.State = (package.ReferenceCount == 0) ? PackageState.Absent : PackageState.Present;
                        LogMessageSetStateOfMsiPackage(MethodBase.GetCurrentMethod()?.Name, package);
                    }

                    ChangeReferenceCounterToState(package.Features);
                }
            }
        }

        /// <summary>
        /// Features follow the same rule, with Local in place of Present; sub-features are visited
        /// even when the parent is not a use-case component.
        /// </summary>
        private void ChangeReferenceCounterToState(List<MsiFeature> bundleFeatures)
        {
            foreach (var feature in bundleFeatures)
            {
                if (feature.UseCaseComponent)
                {
                    feature.State = (feature.ReferenceCount == 0) ? FeatureState.Absent : FeatureState.Local;
                    LogMessageSetStateOfMsiFeature(MethodBase.GetCurrentMethod()?.Name, feature);
                }

                ChangeReferenceCounterToState(feature.Features);
            }
        }

        /// <summary>
        /// Nothing is counted unless the product is active, and only active product packages
        /// contribute. Each of their MSI references marks itself Active when it finds its package;
        /// this loop only ever sets Active to true. Feature counting below considers only
        /// references that are marked Active.
        /// </summary>
        private static void UpdateReferenceCounter(UseCaseProduct product)
        {
            LogMessageUseCaseProductUpdateReferenceCounter(MethodBase.GetCurrentMethod()?.Name, product);
            if (product.IsActive)
            {
                foreach (Package productPackage in product.FindAllProductPackages())
                {
                    LogMessageProductPackageUpdateReferenceCounter(MethodBase.GetCurrentMethod()?.Name, productPackage);
                    if (productPackage.IsActive)
                    {
                        foreach (MsiReference msiReference in productPackage.MsiReferences.MsiReferenceList)
                        {
                            LogMessageMsiReferenceUpdateReferenceCounter(MethodBase.GetCurrentMethod()?.Name, msiReference);
                            foreach (var msiPackage in msiReference.MsiPackages)
                            {
                                LogMessageMsiPackageUpdateReferenceCounter(MethodBase.GetCurrentMethod()?.Name, msiPackage);
                                // Only the MSI package whose Id equals the reference's Id is
                                // counted. For example, a reference with Id A listing packages A
                                // and B raises A's count by 1 and leaves B unchanged.
                                if (msiPackage.Id == msiReference.Id)
                                {
                                    LogMessageMsiPackageIncreaseReferenceCounter(MethodBase.GetCurrentMethod()?.Name, msiPackage);
                                    msiPackage.ReferenceCount += 1;
                                    msiReference.Active = true;
                                }
                            }
                        }

                        // Features are counted after the package's references so that the Active
                        // flags set above are already in place.
                        IncreaseFeaturesReferenceCount(productPackage.Features);
                    }
                }
            }
        }

        /// <summary>
        /// Recurses into sub-features whether or not the parent feature is active, so an active
        /// sub-feature under an inactive one is still counted.
        /// </summary>
        private static void IncreaseFeaturesReferenceCount(List<Feature> features)
        {
            foreach (Feature productFeature in features)
            {
                LogMessageFeatureUpdateReferenceCounter(MethodBase.GetCurrentMethod()?.Name, productFeature);
                if (productFeature.IsActive)
                {
                    foreach (var msiComponent in productFeature.MsiComponents)
                    {
                        LogMessageMsiComponentReferenceCounter(
                            MethodBase.GetCurrentMethod()?.Name,
                            msiComponent);

                        var msiReferences = productFeature.MsiReferences;
                        if (msiReferences != null)
                        {
                            // Only components that are MSI features are counted; other component
                            // types are passed over.
                            var refMsiFeature = msiComponent as MsiFeature;
                            if (refMsiFeature != null)
                            {
                                foreach (MsiReference featureMsiReference in msiReferences.MsiReferenceList)
                                {
                                    LogMessageMsiReferenceUpdateReferenceCounter(
                                        MethodBase.GetCurrentMethod()?.Name,
                                        featureMsiReference);

                                    if (featureMsiReference.Active)
                                    {
                                        LogMessageMsiPackageIncreaseReferenceCounter(
                                            MethodBase.GetCurrentMethod()?.Name,
                                            refMsiFeature);

                                        // A match requires an active reference whose Id equals the
                                        // feature's PackageId. For example, feature F in package P
                                        // with an active reference to P raises F's count by 1 and
                                        // also raises the count of F's parent, either a feature or
                                        // a package, by 1.
                                        if (refMsiFeature.PackageId == featureMsiReference.Id)
                                        {
                                            LogMessageMsiComponentIncreaseReferenceCounter(
                                                MethodBase.GetCurrentMethod()?.Name,
                                                msiComponent);

                                            msiComponent.ReferenceCount += 1;

                                            // The parent is checked as a feature first and only
                                            // then as a package; a parent of any other type gets
                                            // no increment.
                                            if (msiComponent.Parent is MsiFeature msiFeature)
                                            {
                                                LogMessageMsiFeatureIncreaseReferenceCounter(
                                                    MethodBase.GetCurrentMethod()?.Name,
                                                    msiFeature);

                                                msiFeature.ReferenceCount += 1;
                                            }
                                            else
                                            {
                                                if (msiComponent.Parent is MsiPackage msiPackage)
                                                {
                                                    LogMessageMsiPackageIncreaseReferenceCounter(
                                                        MethodBase.GetCurrentMethod()?.Name,
                                                        msiPackage);
                                                    msiPackage.ReferenceCount += 1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                IncreaseFeaturesReferenceCount(productFeature.Features);
            }
        }

        /// <summary>
        /// Restores all activities, including sub use cases.
        /// </summary>
        /// <param name="releaseState"></param>
        public void RestoreActivity(ProductReleaseState releaseState)
        {
            // A null state leaves everything unchanged. Otherwise the preselected use attribute is
            // reset through a static call before each top-level use case restores its own
            // activity.
            if (releaseState != null)
            {
                ComponentState.ResetUseAttribute(ComponentStateAttribute.Preselected);
                if (UseCases?.Items != null)
                {
                    foreach (var component in UseCases.Items)
                    {
                        component.RestoreActivity(releaseState);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for a null state or while the use cases are unset.
        /// </summary>
        public void RestoreIndividualComponent(ProductReleaseState releaseState)
        {
            if (releaseState != null)
            {
                UseCases?.RestoreIndividualComponent(releaseState);
            }
        }

        /// <summary>
        /// LanguageStates is replaced before the language-pack activity is restored, and the state
        /// is read without a null check.
        /// </summary>
        public void RestoreLanguageState(ProductReleaseState productReleaseState, ILanguageSelection languageSelection)
        {
            LanguageStates = productReleaseState.FindAllLanguageElements();
            RestoreLanguagePackActivity(productReleaseState, languageSelection);
        }

        /// <summary>
        /// The language selection argument is not passed on; only the use cases are restored from
        /// the saved state.
        /// </summary>
        public void RestoreLanguagePackActivity(ProductReleaseState releaseState, ILanguageSelection languageSelection)
        {
            if (releaseState != null)
            {
                UseCases?.RestoreLanguagePackActivity(releaseState);
            }
        }

        /// <summary>
        /// Double-checked locking: the unlocked test avoids taking the lock once resolution is
        /// done, and the second test inside the lock stops a thread that waited from resolving
        /// again. If a step throws, the flag stays false and the next call repeats all three steps.
        /// </summary>
        public void ResolveParents()
        {
            if (_resolveCompleted == false)
            {
                lock (this)
                {
                    if (!_resolveCompleted)
                    {
                        // Resolving order is important:
                        UseCases.ResolveParents(this, Packages); // 1
                        UseCaseTree.ResolveComponentRefs(UseCases); // 2

                        UseCases.ResolveProperties(UseCaseTree); // 3  // Depends on 1 and 2.
                        _resolveCompleted = true;
                    }
                }
            }
        }

        public void ResolveComponentsTopics()
        {
            // When there is no header, null is passed as the topic list.
            UseCases?.ResolveComponentsTopics(Header?.ComponentTopics);
        }

        public void ResolveUseCasesReferences()
        {
            // Does nothing while the use cases are unset.
            UseCases?.ResolveUseCasesReferences();
        }

        /// <summary>
        /// These helpers only write debug messages and change no state; each one takes the calling
        /// method's name so the log shows which step produced the entry.
        /// </summary>
        private static void LogMessageUseCaseProductUpdateReferenceCounter(string methodName, UseCaseProduct product)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", $"Start updating UseCaseProduct {product.UniqueId} IsActive = {product.IsActive}"
            );
        }
        private static void LogMessageProductPackageUpdateReferenceCounter(string methodName, Package productPackage)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
            $"Start updating Package {productPackage.UniqueId} IsActive = {productPackage.IsActive}");
        }

        private static void LogMessageMsiReferenceUpdateReferenceCounter(string methodName, MsiReference msiReference)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Start updating MsiReference Id = {msiReference.Id} Active = {msiReference.Active}");
        }

        private static void LogMessageMsiPackageUpdateReferenceCounter(string methodName, MsiPackage msiPackage)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Start updating MsiPackage Id = {msiPackage.Id} ReferenceCount = {msiPackage.ReferenceCount}");
        }
        /// <summary>
        /// Overloaded with the MsiFeature version below so the same call name logs either a package
        /// or a feature.
        /// </summary>
        private static void LogMessageMsiPackageIncreaseReferenceCounter(string methodName, MsiPackage msiPackage)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Increasing MsiPackage Id = {msiPackage.Id} ReferenceCount = {msiPackage.ReferenceCount}");
        }

        private static void LogMessageFeatureUpdateReferenceCounter(string methodName, Feature productFeature)
        {
            WixLogger.Debug(
                GetClassMethodInfo(methodName) ?? "",
                $"Start updating Feature Id = {productFeature.UniqueId} IsActive = {productFeature.IsActive}");
        }

        private static void LogMessageMsiComponentReferenceCounter(
            string methodName,
            MsiComponent msiComponent)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Start updating MsiComponent Id = {msiComponent.Id} ReferenceCount = {msiComponent.ReferenceCount}");
        }
        private static void LogMessageMsiPackageIncreaseReferenceCounter(
            string methodName,
            MsiFeature msiFeature)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Increasing MsiFeature Id = {msiFeature.Id} ReferenceCount = {msiFeature.ReferenceCount}");
        }

        private static void LogMessageMsiComponentIncreaseReferenceCounter(string methodName, MsiComponent msiComponent)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Increasing MsiComponent Id = {msiComponent.Id} ReferenceCount = {msiComponent.ReferenceCount}");
        }

        private static void LogMessageMsiFeatureIncreaseReferenceCounter(string methodName, MsiFeature msiFeature)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Increasing MsiFeature Id = {msiFeature.Id} ReferenceCount = {msiFeature.ReferenceCount}");
        }

        /// <summary>
        /// Called after the state is assigned, so the log shows the final count and state together.
        /// </summary>
        private void LogMessageSetStateOfMsiPackage(string methodName, MsiPackage msiPackage)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                    $"Set State of MsiPackage Id = {msiPackage.Id} ReferenceCount = {msiPackage.ReferenceCount} State = {msiPackage.State}"
            );
        }

        private void LogMessageSetStateOfMsiFeature(string methodName, MsiFeature msiFeature)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "",
                $"Set State of MsiFeature Id = {msiFeature.Id} ReferenceCount = {msiFeature.ReferenceCount} State = {msiFeature.State}"
            );
        }

        private void LogMessageZeroReferenceCounters(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", "Set all ReferenceCounters to zero.");
        }

        /// <summary>
        /// The declaring type comes from this method itself, so every message carries this class's
        /// name, even for a subclass instance.
        /// </summary>
        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }

        /// <summary>
        /// Searches in the msi-packages labeled as managed by the installer that belongs to the
        /// Catalog Use Cases for the given product code.
        /// </summary>
        /// <param name="bundleProductCode">
        /// A string that contains a product code. The product code is a standard
        /// GUID that uniquely identifies an Windows Installer-based product instance.
        /// </param>
        /// <returns>
        /// True when the collection of bundle packages known by the application contains the
        /// given productCode, otherwise False.
        /// </returns>
        private bool ContainsBundlePackageByProductCode(string bundleProductCode)
        {
            var result = false;
            if (!string.IsNullOrWhiteSpace(bundleProductCode))
            {
                if (Parent is UseCaseProduct useCaseProduct)
                {
                    // Only product packages of a UseCaseProduct parent are searched; any other
                    // parent gives false.
                    foreach (var m in useCaseProduct.FindAllProductPackages())
                    {
                        var refenrences = m.MsiReferences;
                        if (refenrences != null)
                        {
                            foreach (var msiReference in refenrences.MsiReferenceList)
                            {
                                foreach (var package in msiReference.MsiPackages)
                                {
                                    if (string.Equals(
                                            package.ProductCode,
                                            bundleProductCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        result = true;
                                        break;
                                    }
                                }

                                // These breaks leave the nested loops as soon as one match is
                                // found.
                                if (result)
                                {
                                    break;
                                }
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }


        #endregion protected methods
    }
}
