/*
 * Models one catalog product: Read parses its XML into releases, actions, conditions, an image, a
 * localized description and an icon path, and the last release with GA status becomes the active
 * release. The active release drives the public view of the product: its use cases, MSI
 * references, version, release notes and installed size. Restore loads a persisted product state
 * through the persistence manager and reapplies the installed flag, the active release, activity,
 * individual components and languages, or activates everything when nothing was stored. Install,
 * Uninstall and Serialize write that state back. The product-state object and the upgrade helper
 * are created lazily on first use and then shared by these methods, so Read should run before
 * either is first touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using CommonNetLib.Controls.WebCtrl;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.Actions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Catalogs.Product.Product;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Upgrade;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

#pragma warning disable CS0618

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// This elements represent a product on page level.
    /// Content in this element is the results of user decisions what to do with the product. For example: install, modify, uninstall, upgrade or maintenance actions.
    /// </summary>
    public class UseCaseProduct : StdCatalogElement
    {
        #region Fields

        /// <summary>
        /// Parsed once per Read; kept so that the UI-culture handler can pick a new label later
        /// without reparsing the XML.
        /// </summary>
        private readonly DescriptionNode _descriptionNode;
        /// <summary>
        /// Backing list for MsiReferences; it is replaced with the active release's list whenever
        /// the active release changes.
        /// </summary>
        private List<MsiReference> _productLanguages;
        private bool _isActive;
        /// <summary>
        /// Set only through ActiveRelease so that every change updates the reference id, the MSI
        /// list, the use-case subscriptions and the release history.
        /// </summary>
        private ProductRelease _activeRelease;
        /// <summary>
        /// Holds a version only for the case where no release is active; the getter overwrites it
        /// with the active release's version whenever one exists.
        /// </summary>
        private string _version;
        private string _downloadUrl;
        private List<ProductRelease> _releases;
        private UseCaseProductUpgrade _productUpgrade;
        /// <summary>
        /// Ordered oldest to newest by activation: each newly activated release is moved to the
        /// end, so the last entry is the current release and the second-to-last is the one before
        /// it.
        /// </summary>
        private List<ProductRelease> _releaseHistory;
        /// <summary>
        /// Created on first access to ProductState; stays null, and creation is retried on each
        /// access, while no persistence manager is available.
        /// </summary>
        private IProductState _productState;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UseCaseProduct(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader, ILanguageSelection languageSelection, IPersistenceManager persistenceManager)
            : base(errorManagerEvents, parent, mediaReader)
        {
            // Runs before LanguageSelection and the description are assigned, so the ToString
            // output logged here shows only what the base constructor has set.
            LogMessageConstructorBegin(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"));

            LanguageSelection = languageSelection;
            PersistenceManager = persistenceManager;
            
            // The description reader is created before RegisterEvents so that the culture-change
            // handler always has a node to query.
            _descriptionNode = new DescriptionNode(errorManagerEvents, this, MediaReader);
            RegisterEvents();
        }

        private IPersistenceManager PersistenceManager { get; }

        private IProductState ProductState
        {
            // The version list passed to the state object is built from the releases present at
            // first access, so touching this before Read gives a state built from an empty list
            // that is then cached.
            get { return _productState ?? (_productState = CreateProductStateObject()); }
        }

        #endregion Constructor/Destructor

        #region Properties

        public Actions.Actions Actions { get; set; }

        public string Description { get; set; }

        public ProductImage ProductImage { get; set; }
        
        public UseCaseConditions Conditions { get; set; }

        /// <summary>
        /// Represents a product reference to the active release.
        /// </summary>
        public string ActiveReleaseUniqueIdRef { get; set; }

        /// <summary>
        /// Represents a product reference to the active release.
        /// This simple construct will be used also when restoring releases are fully implemented.
        /// </summary>
        public string Version
        {
            // The active release wins over any stored value: after RestoreReleaseInfo assigns the
            // stored version, a non-null active release still reports its own version here.
            get 
            {
                if (ActiveRelease != null)
                {
                    _version = ActiveRelease.Version;
                }

                return _version; 
            }

            set
            {
                _version = value;
            }
        }

        public string DownloadUrl
        {
            get
            {
                // The raw attribute value read from the catalog is passed through
                // ResolveDownloadUrl on every read, so callers never see the unresolved string.
                return ResolveDownloadUrl(_downloadUrl);
            }
            // Private because the only writer is ReadDownloadUrl during Read.
            private set { _downloadUrl = value; }
        }

        public List<UseCase> UseCases
        {
            get
            {
                // Null when no release is active or that release has no use cases; callers such as
                // FindAllProductPackages check for this, while the loops in
                // FindComponentInSiblingUseCase and FindAllProductFeatures assume a non-null list.
                return ActiveRelease?.UseCases?.Items;
            }
        }

        public ILanguageSelection LanguageSelection { get; }

        public override bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises
                // ActivityChanged once.
                if (_isActive != value)
                {
                    _isActive = value;
                    OnActivityChanged();
                }
            }
        }

        public string CatalogVersion { get; set; }
        public bool Restored { get; set; }

        public List<ProductRelease> Releases
        {
            get { return _releases; }
            set
            {
                // Assigning a list notifies the upgrade helper; adding to the existing list does
                // not, which is why ReadContent calls OnReleasesChanged itself after each Add.
                _releases = value;
                OnReleasesChanged();
            }
        }

        public ProductRelease ActiveRelease
        {
            get { return _activeRelease; }
            set
            {
                // Reference comparison: assigning a different object with the same UniqueId still
                // counts as a change and reruns OnActiveReleaseChanged.
                if (!ReferenceEquals(_activeRelease, value))
                {
                    _activeRelease = value;
                    OnActiveReleaseChanged();
                }
            }
        }

        public List<ProductRelease> ReleaseHistory
        {
            // Created empty on first read so RestorePreviousRelease and OnActiveReleaseChanged can
            // use it without null checks.
            get { return _releaseHistory ?? (_releaseHistory = new List<ProductRelease>()); }
        }

        public ReleaseStatus ReleaseStatus
        {
            get
            {
                // Undefined stands for "no active release"; otherwise the active release's own
                // status is returned.
                ReleaseStatus result = ReleaseStatus.Undefined;
                if (ActiveRelease != null)
                {
                    result = ActiveRelease.Status;
                }

                return result;
            }
        }

        public string ReleaseNotes
        {
            get
            {
                // Empty string when no release is active, but null if the active release itself
                // has no notes.
                string result = string.Empty;
                if (ActiveRelease != null)
                {
                    result = ActiveRelease?.ReleaseNotes;
                }

                return result;
            }
        }

        public string ReleaseNotesDownloadUrl
        {
            get
            {
                // Empty unless the active release has a header with a notes element.
                string result = string.Empty;
                if (ActiveRelease?.Header?.Notes != null)
                {
                    result = ActiveRelease.Header.Notes.DownloadUrl;
                }

                return result;
            }
        }

        public List<MsiReference> MsiReferences
        {
            // Never returns null: an empty list is created and kept on first read.
            get { return _productLanguages ?? (_productLanguages = new List<MsiReference>()); }

            set 
            {
                _productLanguages = value;
                OnPropertyChanged("MsiReferences");
            }
        }

        public ProductSetup ProductSetup { get; set; }

        private UseCaseProductUpgrade ProductUpgrade
        {
            // Created on first use, which in practice is the Releases assignment during Read, so
            // the helper exists from then on.
            get { return _productUpgrade ?? (_productUpgrade = CreateProductUpgrade()); }
        }

        /// <summary>
        /// Shows the version and build of the latest release in the catalog product.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProductRelease LatestRelease { get { return ProductUpgrade.LatestRelease; } }

        /// <summary>
        /// Both upgrade properties go through ProductUpgrade and so create the helper if it does
        /// not exist yet.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUpgradeAvailable {get{return ProductUpgrade.IsUpdateAvailable;}}

        public bool ProductSetupUsed { get; set; }

        /// <summary>
        /// Comes from setup.exe SetupRegKeyPath
        /// </summary>
        public string ProductRootLocationPath { get; set; }

        public string DisplayIconPath { get; set; }

        /// <summary>
        /// The two parts are joined as plain strings, so the root path must end with a separator:
        /// for example "X\" plus "icon.ico" gives "X\icon.ico", while "X" plus "icon.ico" gives
        /// "Xicon.ico".
        /// </summary>
        public string AbsoluteProductDisplayIconPath
        {
            get
            {
                // Without an icon path the result is empty even when a root path is set.
                if (!string.IsNullOrEmpty(DisplayIconPath))
                {
                    return ProductRootLocationPath + DisplayIconPath;
                }

                return string.Empty;
            }
        }

        #endregion
               
        public event EventHandler ActivityChanged;

        /// <summary>
        /// Copies the product's RestoringActive flag to the active release and to every release in
        /// Releases, so release-level code sees the same restore phase as the product.
        /// </summary>
        protected override void OnRestoringActiveChanged()
        {
            if (_activeRelease != null)
            {
                _activeRelease.RestoringActive = RestoringActive;
            }

            // Releases is iterated without a null check, so this relies on Read having assigned
            // the list.
            foreach (ProductRelease release in Releases)
            {
                release.RestoringActive = RestoringActive;
            }
        }

        protected virtual void OnReleasesChanged()
        {
            // Hands the same list instance to the upgrade helper, so later additions to it are
            // visible there as well.
            ProductUpgrade.Releases = Releases;
        }

        protected virtual void OnActivityChanged()
        {
            // Activity is pushed down to the active release only when connected; during Restore
            // the state is Connecting, so setting IsActive there does not overwrite the activity
            // that is about to be restored per component.
            if (State == CatalogElementState.Connected)
            {
                ActiveRelease?.PopulateActivityDown(this);
            }

            ActivityChanged?.Invoke(this, EventArgs.Empty);

            // Raised after the event so listeners to both see the new activity before the size is
            // recomputed.
            OnPropertyChanged("TotalInstalledSize");
        }

        protected virtual void OnActiveReleaseChanged()
        {
            // Keeps the persisted reference id in step with the active release; it becomes empty
            // when the release is cleared.
            ActiveReleaseUniqueIdRef = _activeRelease != null ? _activeRelease.UniqueId : string.Empty;
            
            if (ActiveRelease != null)
            {
                MsiReferences = ActiveRelease.MsiReferences;

                foreach (UseCase useCase in UseCases)
                {
                    // Forwards each use case's TotalInstalledSize change as the product's own
                    // notification, so a binding on the product refreshes when any use case
                    // changes its size.
                    useCase.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
                    {
                        if (args.PropertyName == "TotalInstalledSize")
                        {
                            OnPropertyChanged("TotalInstalledSize");
                        }
                    };
                }

                // Removing an earlier entry with the same UniqueId before appending keeps one
                // entry per release and moves the reactivated release to the end; for example,
                // history [A, B] and activating A gives [B, A].
                ProductRelease oldProductRelease = ReleaseHistory.Find(i => i.UniqueId == ActiveRelease.UniqueId);
                if (oldProductRelease != null)
                {
                    ReleaseHistory.Remove(oldProductRelease);
                }

                ReleaseHistory.Add(ActiveRelease);
            }
        }

        /// <summary>
        /// Searches active release for element uniqueId
        /// returns the element found otherwise null
        /// </summary>
        public BaseViewModel FindElement(UseCaseCatalogElement element)
        {
            // Returns null when no release is active.
            return ActiveRelease?.FindElement(element);
        }

        public UseCaseComponent FindComponentInSiblingUseCase(UseCase refUseCase, string uniqueId)
        {
            UseCaseComponent result = null;
            foreach (UseCase nextUseCase in UseCases)
            {
                // Use cases are matched by UniqueId, so the reference use case is skipped even if
                // a different instance is passed; the first match in list order wins.
                if (nextUseCase.UniqueId != refUseCase.UniqueId)
                {
                    result = nextUseCase.FindElement(uniqueId) as UseCaseComponent;
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        private MsiPackage FindMsiPackage(List<MsiPackage> packages, string msiId)
        {
            MsiPackage result = null;

            // An exact id match is tried first; the fallback search runs only when none is found.
            foreach (MsiPackage next in packages)
            {
                if (next.Id == msiId)
                {
                    result = next;
                    break;
                }
            }

            if (result == null)
            {
                result = FindNewestMotionStudioMetadataMsiPackage(packages, msiId);
            }

            return result;
        }

        /// <summary>
        /// There can be several versions of MotionStudioMetadata in product catalog.
        /// </summary>
        private MsiPackage FindNewestMotionStudioMetadataMsiPackage(List<MsiPackage> packages, string msiId)
        {
            MsiPackage result = null;

            // Only one specific package id triggers the fallback; for any other id a missing exact
            // match yields null.
            if (packages != null && !string.IsNullOrEmpty(msiId) && msiId.Equals("PKG_MotionStudioMetadata"))
            {
                foreach (MsiPackage next in packages)
                {
                    // Any package whose id starts with the requested id counts as a candidate.
                    if (next?.Id != null && next.Id.StartsWith(msiId))
                    {
                        // A strictly greater version replaces the current pick, so among equal
                        // versions the first one found is kept; for example, candidates with
                        // versions 1.0, 2.0 and 2.0 give the first 2.0 package.
                        if (result == null || result.FindVersionObject()
                            .CompareTo(next.FindVersionObject()) < 0)
                        {
                            result = next;
                            WixLogger.Debug(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"),
                                    $@"Found MotionStudioMetadata version {next.Version} {this}");
                        }
                    }
                }
            }

            return result;
        }

        public List<Feature> FindAllProductFeatures()
        {
            List<Feature> result = new List<Feature>();

            foreach (UseCase useCase in UseCases)
            {
                // Each use case's features are merged into one result via ListHelper.MergeLists.
                ListHelper.MergeLists(result, useCase.FindAllUseCaseFeatures());
            }

            return result;
        }

        public List<Feature> FindAllOptionalProductFeatures()
        {
            List<Feature> result = new List<Feature>();

            foreach (Feature feature in FindAllProductFeatures())
            {
                // A feature counts as optional unless it is vital for some hidden use case; see
                // IsVitalForShadowUseCase.
                if (!IsVitalForShadowUseCase(feature))
                {
                    result.Add(feature);
                }
            }

            return result;
        }

        private bool IsVitalForShadowUseCase(Feature feature)
        {
            bool result = false;

            if (feature?.UseCases != null)
            {
                // Looks for active use cases that depend on this feature as an active vital
                // feature; the feature is kept out of the optional list when any of them is
                // hidden.
                List<UseCase> dependentOn = feature.UseCases.FindActiveUseCasesDependentOnActiveVitalFeature(feature.UniqueId);
                if (dependentOn != null)
                {
                    foreach (UseCase useCase in dependentOn)
                    {
                        // Visible is a nullable bool, so only an explicit false counts as hidden;
                        // null and true do not.
                        if (useCase.Visible == false) // completely nullsafe when "false" because nullable bool
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        public List<Package> FindAllProductPackages()
        {
            List<Package> result = new List<Package>();

            if (UseCases != null)
            {
                LogMessageUseCaseProductUseCases(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"));
                foreach (UseCase usecase in UseCases)
                {
                    List<Package> packages = usecase.FindAllUseCasePackages();
                    // Packages from all use cases are collected into one list through
                    // AddRangeOfElementToDistinctList.
                    AddRangeOfElementToDistinctList(result, packages);
                }
            }
            else
            {
                // With no active release or no use cases the result is an empty list, and only a
                // log entry marks the case.
                LogMessageUseCaseProductNoUseCases(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"));
            }

            return result;
        }

        public void Navigate(NavigatingEventArgs eventArgs, string releaseNotesDownloadUrl)
        {
            // Does nothing when no media reader is set.
            MediaReader?.Navigate(eventArgs, releaseNotesDownloadUrl);
        }

        /// <summary>
        /// Lookup installation state wth langugaeId of language package
        /// </summary>
        /// <param name="languagePackProductLanguage">
        /// Unique product language id. e.g. "zh-CN" or "ko-KR"
        /// </param>
        /// <returns>
        /// Returns a LanguageState element.
        /// </returns>
        public LanguageState FindLanguageState(string languagePackProductLanguage)
        {
            LanguageState result = null;

            // Reading ProductState creates the state object on first use; the result stays null
            // when there is no persistence manager.
            if (ProductState != null)
            {
                // The lookup goes through the state of the active release, so a language is found
                // only if it was stored for that release.
                result = ProductState.FindActiveProductReleaseState().FindLanguageElement(languagePackProductLanguage);
            }

            return result;
        }

        public override bool IsProductInstalled()
        {
            return Installed;
        }

        /// <summary>
        /// Check whether a process of the current product snapshot is running.
        /// </summary>
        /// <returns>True when any process is running.</returns>
        public bool IsProcessRunning()
        {
            bool result = false;

            // Reads the field rather than the lazy property so a check never creates the helper;
            // if none exists yet the answer is false and an error is logged.
            if (_productUpgrade != null)
            {
                result = _productUpgrade.IsProcessRunning();
            }
            else
            {
                WixLogger.Error(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) + " _productUpgrade == null!!");
            }

            return result;
        }
        
        public bool IsAvailable()
        {
            // A missing visibility value counts as available; only an explicit false makes the
            // product unavailable.
            if (Visible != null)
            {
                return Visible.Value;
            }

            return true;
        }

        public long TotalInstalledSize()
        {
            // Zero when no release is active; otherwise the active release computes the size for
            // the current language selection.
            long result = 0L;

            if (ActiveRelease != null)
            {
                result = ActiveRelease.TotalInstalledSize(LanguageSelection);
            }

            return result;
        }

        private IProductState CreateProductStateObject()
        {
            IProductState result = null;

            List<string> versionList = BuildVersionList();           
            if (PersistenceManager != null)
            {
                // full catalog file version kann als default Wert für producstate genommen werden
                string catalogVersion = string.Empty;
                // The version of the parent catalog document serves as the default version for the
                // product state; with any other parent it stays empty.
                if (Parent is ProductCatalogDocument productCatalogDocument)
                {
                    catalogVersion = productCatalogDocument.Version;
                }

                // The product id, the versions of all releases read so far and the catalog version
                // are handed to the persistence manager, which builds the state object.
                result = PersistenceManager.CreateProductState(UniqueId, versionList, catalogVersion);
            }

            // A null result is not cached by ProductState, so this log entry can repeat on each
            // access.
            if (result == null)
            {
                LogMessageNoProductStateFound(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"));
            }

            return result;
        }

        private List<string> BuildVersionList()
        {
            List<string> result = new List<string>();

            // Reads the field directly; before Read it is null and the list comes back empty.
            if (_releases != null)
            {
                foreach (ProductRelease release in _releases)
                {
                    result.Add(release.Version);
                }
            }

            return result;
        }

        /// <summary>
        /// Searches for all running processes and asks the user if he/she wants to close.
        /// </summary>
        /// <returns>True if the app was closed.</returns>
        public bool CloseRunningProcesses()
        {
            bool result = false;

            // Without an upgrade helper nothing is closed and the result is false.
            if (_productUpgrade != null)
            {
                result = _productUpgrade.CloseRunningProcesses();
            }

            return result;
        }

        /// <summary>
        /// Creates product upgrade with reference to current product.
        /// </summary>
        private UseCaseProductUpgrade CreateProductUpgrade()
        {
            return new UseCaseProductUpgrade(ErrorManagerEvents, this);
        }

        /// <summary>
        /// Verifies if the component has been received within setup.exe commandline
        /// </summary>
        public bool VerifyComponent(ComponentState componentState)
        {
            bool result = false;

            // A match on the product's own id is enough; only if that fails is each release asked
            // in turn, stopping at the first that accepts the state.
            if (UniqueId != null && componentState?.UniqueId != null)
            {
                result = UniqueId.Equals(componentState.UniqueId);
            }

            if (!result && Releases != null)
            {
                foreach (ProductRelease release in Releases)
                {
                    if (release.VerifyComponent(componentState))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Every product that was received within setup.exe commandline.
        /// Modification of Activity, Installed and Visible property.
        /// </summary>
        public bool SetComponentStates(ComponentStates componentStates, ComponentStateMode mode)
        {
            // Starts as true so that missing states or releases count as success.
            bool result = true;

            if (componentStates != null && Releases != null)
            {
                // The product-level entry is optional; releases are processed whether or not one
                // exists for this product.
                ComponentState state = componentStates.FindState(UniqueId);
                if (state != null)
                {
                    result = SetInternalProperties(state, mode);
                }

                foreach (ProductRelease nextProductRelease in Releases)
                {
                    // Stops at the first release that fails, so later releases are not updated and
                    // the result is false.
                    if (!nextProductRelease.SetComponentStates(componentStates, mode))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Every component that was received within setup.exe commandline.
        /// Modification of Activity, Installed and Visible property.
        /// </summary>
        protected override bool SetInternalProperties(ComponentState componentState, ComponentStateMode mode)
        {
            bool result = false;

            if (componentState != null)
            {
                // The base class handles the common properties; this override only adds the
                // preselection flags.
                result = base.SetInternalProperties(componentState, mode);

                // The product-level flag is set only in Preselection mode, but the active
                // release's flag below is set in any mode whenever the state is preselected.
                if (mode == ComponentStateMode.Preselection)
                {
                    if (componentState.Preselected != null)
                    {
                        // These flags are only ever set to true here; a state that is not
                        // preselected leaves an earlier true in place.
                        if (componentState.Preselected.Value)
                        {
                            ProductSetupUsed = true;
                        }
                    }
                }

                if (_activeRelease != null)
                {
                    if (componentState.Preselected != null)
                    {
                        if (componentState.Preselected.Value)
                        {
                            _activeRelease.ProductSetupUsed = true;
                        }
                    }
                }
            }

            return result;
        }
        
        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        /// <summary>
        /// Product/Version/@uniqueId
        /// </summary>
        protected override void ReadContent(XmlNode node)
        {
            // The base content, download URL, description, icon and actions are read before the
            // children loop, so releases created below already see a parent with those values.
            base.ReadContent(node);
            ReadAttributes(node);
            ReadDescription(node);
            ReadDisplayIcon(node);
            ReadActions(node);

            // Assigning a new list resets any earlier releases and, through the setter, creates
            // the upgrade helper.
            Releases = new List<ProductRelease>();
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.ImageTagname)
                {
                    ProductImage = new ProductImage(ErrorManagerEvents, this, MediaReader);
                    ProductImage.Read(childNode);
                }
                else if (childNode.Name == InstallerConstants.InstallerConditionsTagname)
                {
                    UseCaseConditions conditions = new UseCaseConditions(ErrorManagerEvents, this, MediaReader);
                    conditions.Read(childNode);
                    Conditions = conditions;
                }
                else if (childNode.Name == InstallerConstants.ProductReleaseTagname)
                {
                    ProductRelease nextRelease = new ProductRelease(ErrorManagerEvents, this, MediaReader, LanguageSelection);
                    nextRelease.Read(childNode);
                    // Every GA release becomes active as it is read, so the last GA release in
                    // document order wins; for example, releases A (GA), B and C (GA) leave C
                    // active and the history as [A, C]. With no GA release nothing is made active.
                    if (nextRelease.Status == ReleaseStatus.GA)
                    {
                        ActiveRelease = nextRelease;
                    }

                    Releases.Add(nextRelease);
                    // Needed because Add bypasses the Releases setter; it passes the same list to
                    // the upgrade helper again after each addition.
                    OnReleasesChanged();
                }
            }
            // Parents and component topics are resolved only after all releases exist, so
            // cross-release lookups can find every release.
            ResolveParents();
            ResolveComponentsTopics();
        }

        private void ReadAttributes(XmlNode node)
        {
            ReadDownloadUrl(node);
        }

        private void ReadDownloadUrl(XmlNode node)
        {
            // The attribute is read as required, so the helper decides what happens when it is
            // missing.
            DownloadUrl = FindRequiredXmlNodeAttributeInnerXmlStringValue("Installer", node, InstallerConstants.InstallerCatalogDownloadUrlAttributeName);
        }

        private void ReadActions(XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // If several Actions children exist, each replaces the previous one and the last
                // one wins.
                if (childNode.Name == "Actions")
                {
                    Actions = new Actions.Actions(ErrorManagerEvents, this, MediaReader);
                    Actions.Read(childNode);
                }
            }
        }

        private void ReadDescription(XmlNode node)
        {
            // Only a direct Description child is read; without one the Description property keeps
            // its earlier value.
            XmlNode descriptionNode = node.SelectSingleNode("Description");
            if (descriptionNode != null)
            {
                _descriptionNode.Read(descriptionNode);
                // The label for the UI culture current at read time is stored; RegisterEvents
                // updates it when the culture changes later.
                Description = _descriptionNode.FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
            }
        }

        /// <summary>
        /// Reads the DisplayIcon value only.
        /// </summary>
        private void ReadDisplayIcon(XmlNode node)
        {
            // Reads the Path element nested under the display icon element; a missing element at
            // either level gives an empty path.
            XmlNode displayIconNode = node.SelectSingleNode($@"{InstallerConstants.DisplayIconTagname}")?.SelectSingleNode(InstallerConstants.PathTagname);
            DisplayIconPath = displayIconNode != null ? displayIconNode.InnerText : string.Empty;
        }

        internal void ResolveUseCasesReferences()
        {
            WixLogger.Info(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"Resolve product '{UniqueId}' references");

            // Each release resolves its own use-case references; the product only iterates and
            // logs.
            foreach (ProductRelease productRelease in Releases)
            {
                WixLogger.Info(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"Resolve Release '{productRelease.UniqueId}' references");
                productRelease.ResolveUseCasesReferences();
            }
        }

        private void ResolveComponentsTopics()
        {
            if (Releases != null)
            {
                foreach (ProductRelease nextProductRelease in Releases)
                {
                    // Null entries are skipped here, unlike in ResolveParents.
                    nextProductRelease?.ResolveComponentsTopics();
                }
            }
        }

        private void ResolveParents()
        {
            foreach (ProductRelease nextProductRelease in Releases)
            {
                // The parent is assigned before the release resolves its own children, so they can
                // walk up to this product.
                nextProductRelease.Parent = this;
                nextProductRelease.ResolveParents();
            }
        }

        /// <summary>
        /// Ask user or modify Installed and Activity property
        /// </summary>
        private void RestoreProductSetupComponentsState()
        {
            // Applies the product setup's component states in Activity mode; the success value
            // returned by SetComponentStates is ignored.
            if (ProductSetup?.ComponentStates != null)
            {
                ComponentStates comStates = ProductSetup.ComponentStates;
                if (comStates != null)
                {
                    SetComponentStates(comStates, ComponentStateMode.Activity);
                }
            }
        }

        /// <summary>
        /// Ask user or modify Activity property
        /// </summary>
        private void RestoreActivity(IProductState productState)
        {
            // Restore releases
            // Let activity "bubble" up from selected use cases to its product level
            // optionalcomponents selected are restored as "active"
            // optionalcomponents not selected are restored as "inactive"
            // mandatorycomponents are restored as "active"
            if (productState != null)
            {
                // Set while the product is Connecting, so OnActivityChanged raises its events but
                // does not push activity down; the release then restores per-component activity
                // from the stored state.
                IsActive = true;

                ProductReleaseState releaseState = productState.FindActiveProductReleaseState();
                ActiveRelease?.RestoreActivity(releaseState);
            }
        }

        private void RestoreIndividualComponent(IProductState productState)
        {
            if (productState != null)
            {
                // Works on the state stored for the active release only; other releases are left
                // untouched.
                ProductReleaseState releaseState = productState.FindActiveProductReleaseState();
                ActiveRelease?.RestoreIndividualComponent(releaseState);
            }
        }

        private void RestoreLanguageStates(IProductState productState)
        {
            // Needs both a state and an active release, because the language state is applied to
            // that release.
            if (productState != null && ActiveRelease != null)
            {
                ProductReleaseState releaseState = productState.FindActiveProductReleaseState();
                ActiveRelease.RestoreLanguageState(releaseState, LanguageSelection);
            }
        }

        /// <summary>
        /// Get stored activity information for current product and its components.
        /// </summary>
        public bool Restore()
        {
            bool result = false;
            try
            {
                // Connecting suppresses the push-down of activity in OnActivityChanged until the
                // restore steps below have finished.
                State = CatalogElementState.Connecting;
                // Reading ProductState here may create the state object for the first time.
                if (PersistenceManager != null &&
                    ProductState != null)
                {
                    ProductState.UniqueId = UniqueId;
                    result = PersistenceManager.Read(ProductState);
                }

                // With nothing stored, defaults are applied: parents are resolved and every
                // component of the active release is activated.
                if (!result)
                {
                    LogMessageProductStateNotFound(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name);

                    RestoreDefault();
                    Restored = true;
                }

                if (result)
                {
                    // Marks the restore phase for the product for the duration of the steps below.
                    RestoringActive = true;

                    // Installed is restored first because RestoreReleaseInfo uses it to decide
                    // which release becomes active.
                    Installed = ProductState.Installed;
                    // The active release must be chosen before activity, components and languages
                    // are restored, since those steps all work on it.
                    RestoreReleaseInfo(ProductState);

                    RestoreActivity(ProductState);
                    RestoreIndividualComponent(ProductState);

                    RestoreLanguageStates(ProductState);
                    RestoreProductSetupComponentsState();

                    Restored = true;
                    RestoringActive = false;
                }
                else
                {
                    // The default path also ends here, so parents are resolved a second time and
                    // the method reports success even though nothing was stored.
                    ResolveParents();
                    result = true;
                }

                // Reached only without an exception; if one is thrown the state stays Connecting
                // and the result is whatever was set before the failure.
                State = CatalogElementState.Connected;
            }
            catch (Exception error)
            {
                string stackTrace = WixLogger.GetStringAsOneLineString(Environment.StackTrace);
                LogException(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, stackTrace, error);
            }

            return result;
        }

        /// <summary>
        /// In case there is nothing to restore we set the UCP to defaults.
        /// </summary>
        private void RestoreDefault()
        {
            ResolveParents();
            ActivateAllComponents();
        }

        private void RestoreReleaseInfo(IProductState storedProduct)
        {
            Version = storedProduct.Version;
            // A stored id that matches no release gives null.
            ProductRelease foundRelease = Releases.Find(r => r.UniqueId == storedProduct.ActiveReleaseUniqueIdRef);

            // For a product that is not installed, the release chosen from the catalog stays
            // active and the stored one is used only when none is active; for an installed product
            // the stored release always wins, even if that clears the active release.
            if (Installed == false)
            {
                if (ActiveRelease == null)
                {
                    ActiveRelease = foundRelease;
                }
            }
            else
            {
                ActiveRelease = foundRelease;
            }
        }

        public void RestorePreviousRelease()
        {
            // Needs at least two entries; the second-to-last is the release active before the
            // current one. Activating it moves it to the end, so history [A, B] becomes [B, A] and
            // a second call switches back.
            if (ReleaseHistory.Count > 1)
            {
                ProductRelease oldRelease = ReleaseHistory[ReleaseHistory.Count - 2];
                if (oldRelease != null)
                {
                    ActiveRelease = oldRelease;
                }
            }
        }

        public bool RestoreState()
        {
            // Same as Restore; both public names lead to the same work.
            return Restore();
        }

        public override string GetDownloadUrl()
        {
            return DownloadUrl;
        }
        
        /// <summary>
        /// Call this method when installer is launched.
        /// Products will be serialized so that a restore of the product activity states is possible.
        /// </summary>
        public void Serialize()
        {
            LogMessageSerializeBegin(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"));

            // ProductState and PersistenceManager are used without null checks, so this relies on
            // both being available.
            ProductState.BeginBuildStateModel(this);
            
            // Only the active release is written into the state model.
            ProductReleaseState releaseState = new ProductReleaseState(ActiveRelease);
            ProductState.AddRelease(releaseState);
            // The current language selection is copied into the state before it is persisted.
            ProductState.RefreshLanguageSelection(LanguageSelection);

            PersistenceManager.Serialize(ProductState);

            WixLogger.Debug(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"Serialize UseCaseProduct finished. Installed={Installed} ps.installed={ProductState.Installed} this = {this}");
        }

        public void InstallActions(LaunchAction launchAction)
        {
            if (Actions != null)
            {
                // Logs only when actions exist; the call below is skipped the same way when
                // Actions is null.
                WixLogger.Print(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"LaunchAction={launchAction} Actions: {Actions}");
            }

            Actions?.InstallActions(launchAction);
        }

        public void Install()
        {
            WixLogger.Debug(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"Install product - {UniqueId} {this}");

            // The installed flag is set on the product, its active release and the state object
            // before Serialize writes it out.
            Installed = true;
            ActiveRelease?.UpdateInstalledStatus(Installed);

            if (ProductState != null)
            {
                ProductState.Installed = Installed;
            }

            Serialize();
        }
        
        public void ModifyActiveToInstalled()
        {
            ActiveRelease?.ModifyActiveToInstalled();
        }
        public void Uninstall()
        {
            WixLogger.Debug(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), $@"Uninstall product - {UniqueId} {this}");

            Installed = false;
            ActiveRelease?.UpdateInstalledStatus(Installed);

            // The final state is written before the store file is deleted; the order of these two
            // calls is kept as shown.
            PersistenceManager.Serialize(ProductState);
            PersistenceManager.DeleteProductStoreFile(ProductState);
        }

        public void SyncStateWithMsiComponents()
        {
            ActiveRelease?.SyncStateWithMsiComponents();
        }

        public void BuildVirtualComponentTree(List<MsiPackage> packages)
        {
            // Actions are connected before the release references, and each release resolves its
            // own MSI references from the same package list.
            ConnectActions(packages);

            foreach (ProductRelease productRelease in Releases)
            {
                productRelease.ConnectMsiPackageReferences(packages);
            }
        }

        private void ConnectActions(List<MsiPackage> packages)
        {
            if (Actions != null)
            {
                foreach (Actions.Action action in Actions.ActionList)
                {
                    // A missing package raises an error event for that action and the loop
                    // continues with the next action.
                    MsiPackage nextPackage = FindMsiPackage(packages, action.MsiId);
                    if (nextPackage != null)
                    {
                        action.MsiPackage = nextPackage;
                    }
                    else
                    {
                        InvokeActionMsiNotFoundErrorEvent(GetType().Name + "::" + (MethodBase.GetCurrentMethod()?.Name ?? "null"), action);
                    }
                }
            }
        }

        public void ActivateAllComponents()
        {
            if (ActiveRelease != null)
            {
                // Components are changed before IsActive, so the activity push-down and events in
                // OnActivityChanged run on the updated release; without an active release nothing
                // changes.
                ActiveRelease.ActivateAllComponents();
                IsActive = true;
            }
        }

        public void DeactivateAllComponents()
        {
            if (ActiveRelease != null)
            {
                ActiveRelease.DeactivateAllComponents();
                IsActive = false;
            }
        }

        #region Private methods

        private void RegisterEvents()
        {
            // Keeps Description in step with the UI culture; an empty label for the new culture
            // leaves the previous description in place.
            CurrentUiCulture.ThreadCultureChanged += delegate (object sender, CultureInfo info)
            {
                string label = _descriptionNode.FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
                if (!string.IsNullOrEmpty(label))
                {
                    Description = label;
                }
            };
        }

        private void LogMessageProductStateNotFound(string source)
        {
            WixLogger.Debug(source, $@"No ProductState found(2)--> Restore this = {this}");
        }

        private void LogMessageNoProductStateFound(string source)
        {
            WixLogger.Debug(source, $@"No ProductState found(1) this = {this}");
        }
        private void LogMessageSerializeBegin(string source)
        {
            WixLogger.Debug(source, $@"Serialize UseCaseProduct started. Installed={Installed} this = {this}");
        }

        private void LogMessageConstructorBegin(string source)
        {
            WixLogger.Debug(source, $@"***** Instantiates UseCaseProduct: {ToString()}");
        }

        private void LogMessageUseCaseProductUseCases(string source)
        {
            // Called only when UseCases is non-null, so reading Count here does not fail.
            WixLogger.Info(source, "UseCaseProduct " + DisplayName + " v " + Version + " contains " + UseCases.Count + " use cases.");
        }

        private void LogMessageUseCaseProductNoUseCases(string source)
        {
            WixLogger.Info(source, "UseCaseProduct " + DisplayName + " v " + Version + " contains null use cases.");
        }

        private void LogException(string source, string stackTrace, Exception exception)
        {
            WixLogger.Exception(source + ": " + stackTrace, exception);
        }

        private void InvokeActionMsiNotFoundErrorEvent(string source, Actions.Action action)
        {
            // Reported through the error manager with the action's package id and this product's
            // description.
            ErrorManagerEvents.Error(this, DaltelixErrors.ActionMsiNotFound1, $@"{source}: Error: action.MsiId: {action.MsiId} not found! {this}");
        }

        private string GetClassMethodInfo(String methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #endregion Private methods

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Used by the log messages throughout this class; Version goes through the getter, so
            // it shows the active release's version when one exists.
            result.Append($@"[{GetType()}: UniqueId={UniqueId} Version={Version}] Installed={Installed} IsActive={IsActive} State={State} ActiveReleaseUniqueIdRef={ActiveReleaseUniqueIdRef} AObjectID={AObjectId}");

            return result.ToString();
        }
    }
}
