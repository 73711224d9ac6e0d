/*
 * Drives the product update dialog from one UseCaseProduct. The constructor copies the product
 * name and installed version, builds the list of newer available releases, preselects a release
 * and fills in its release notes. Notes appear either as plain text or as HTML in a
 * WebBrowserViewModel, chosen by the release's ReleaseNotesIsHtml flag, and only while the notes
 * region is expanded. Changing SelectedRelease or toggling the region recomputes which view shows
 * the notes, and empty notes are reported through ErrorManagerEvents. Update and Cancel close the
 * open UpdateDialogView through the bootstrapper manager and then raise their events, with Update
 * carrying the selected release.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Controls.WebCtrl;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.Common.Helpers;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    public class UpdateDialogViewModel : BaseViewModel
    {
        // parameters
        private readonly IBootstrapperManager _bootstrapperManager;
        /// <summary>
        /// Source of the name, version, releases, image and navigation; the constructor
        /// dereferences it, so it must not be null.
        /// </summary>
        private readonly UseCaseProduct _useCaseProduct;

        // members
        private bool _releaseNotesExpanded;
        private string _installedProductVersion;
        private string _releaseNotes;
        private bool _releaseNotesPlainText;
        private bool _releaseNotesWebContent;
        private string _productName;
        private string _releaseNotesButtonImage;
        /// <summary>
        /// Releases offered for update; UpdateReleases fills it once in the constructor.
        /// </summary>
        private List<ProductRelease> _releases;
        /// <summary>
        /// Backing field for SelectedRelease; UpdateReleases writes it directly, bypassing the
        /// setter's notes update and change notification.
        /// </summary>
        private ProductRelease _selectedRelease;
        private WebBrowserViewModel _webBrowserViewModel;

        /// <summary>
        /// Initializes a new instance of the UpdateDialogViewModel class.
        /// </summary>
        public UpdateDialogViewModel(
            IErrorManagerEvents errorManagerEvents,
            IBootstrapperManager bootstrapperManager,
            UseCaseProduct useCaseProduct)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            _useCaseProduct = useCaseProduct;

            // Starts collapsed, so the first UpdateReleaseNotes call leaves both notes regions
            // hidden and the button shows the collapsed image.
            ReleaseNotesExpanded = false;
            SetReleaseNotesButtonImage();

            // Runs last because it reads ReleaseNotesExpanded to decide which notes region is
            // visible.
            UpdateProperties();
        }

        #region Public Events

        /// <summary>
        /// Event is raised when update is selected.
        /// </summary>
        public event EventHandler<UpdateConfirmationEventArgs> Update;

        /// <summary>
        /// Event is raised when cancel is selected.
        /// </summary>
        public event EventHandler Cancel;

        #endregion Public Events

        #region Commands

        /// <summary>
        /// Gets the ButtonUpdateClicked command.
        /// </summary>
        public ICommand ButtonUpdateClicked => new DelegateCommand(OnButtonUpdateClicked, () => true);

        /// <summary>
        /// Gets the ButtonCancelClicked command.
        /// </summary>
        public ICommand ButtonCancelClicked => new DelegateCommand(OnButtonCancelClicked, () => true);

        /// <summary>
        /// Gets the ButtonToggleReleaseNotesClicked command.
        /// </summary>
        public ICommand ButtonToggleReleaseNotesClicked => new DelegateCommand(OnButtonToggleReleaseNotesClicked, () => true);

        #endregion Commands

        #region Public Properties

        /// <summary>
        /// Gets the image uri.
        /// </summary>
        public string Image => _useCaseProduct?.ProductImage?.Content;

        /// <summary>
        /// Gets or sets a value indicating whether the release notes are expanded.
        /// </summary>
        public bool ReleaseNotesExpanded
        {
            get { return _releaseNotesExpanded; }
            set
            {
                _releaseNotesExpanded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the product release notes button image.
        /// </summary>
        public string ReleaseNotesButtonImage
        {
            get { return _releaseNotesButtonImage; }
            set
            {
                _releaseNotesButtonImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the InstalledProductVersion.
        /// </summary>
        public string InstalledProductVersion
        {
            get { return _installedProductVersion; }
            set
            {
                _installedProductVersion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the ReleaseNotes.
        /// </summary>
        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the web browser view model showing the release notes.
        /// </summary>
        public WebBrowserViewModel WebBrowserViewModel
        {
            get
            {
                // Created on first access, which includes the first UpdateReleaseNotes call;
                // Navigating is hooked only then, so exactly one handler is attached.
                if (null == _webBrowserViewModel)
                {
                    _webBrowserViewModel = CreateBrowserViewModel();
                    _webBrowserViewModel.Navigating += WebBrowserNavigating;
                }

                return _webBrowserViewModel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the Release Notes region is to be displayed.
        /// </summary>
        public bool ReleaseNotesWebContent
        {
            get
            {
                return _releaseNotesWebContent;
            }
            set
            {
                _releaseNotesWebContent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the Release Notes region is to be displayed.
        /// </summary>
        public bool ReleaseNotesPlainText
        {
            get
            {
                return _releaseNotesPlainText;
            }
            set
            {
                _releaseNotesPlainText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the product releases.
        /// </summary>
        public List<ProductRelease> Releases
        {
            // Never null: an empty list is created on first read, so without an active release the
            // list stays empty.
            get { return _releases ?? (_releases = new List<ProductRelease>()); }
            set
            {
                _releases = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected release. This is the release for which the release notes will be shown.
        /// </summary>
        public ProductRelease SelectedRelease
        {
            get { return _selectedRelease; }
            set
            {
                _selectedRelease = value;
                // Notes and visibility flags are rebuilt for the new release before
                // SelectedRelease itself is announced.
                UpdateReleaseNotes(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the ProductName.
        /// </summary>
        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Properties

        #region Private Methods

        private WebBrowserViewModel CreateBrowserViewModel()
        {
            return new WebBrowserViewModel();
        }

        /// <summary>
        /// Updates the view model when the catalog elements changes.
        /// </summary>
        private void UpdateProperties()
        {
            ProductName = _useCaseProduct.DisplayName;
            InstalledProductVersion = _useCaseProduct.Version;

            // UpdateReleases must run first, because it sets the preselected release that
            // UpdateReleaseNotes then reads through SelectedRelease.
            UpdateReleases();
            UpdateReleaseNotes(_useCaseProduct.ActiveRelease);
        }

        /// <summary>
        /// Updates the release notes.
        /// </summary>
        private void UpdateReleaseNotes(ProductRelease activeRelease)
        {
            // The notes always come from SelectedRelease; the activeRelease argument is used only
            // in the error report.
            var releaseDescription = SelectedRelease?.ReleaseNotes;
            var releaseNotesIsHtml = false;

            if (null != SelectedRelease)
            {
                releaseNotesIsHtml = SelectedRelease.ReleaseNotesIsHtml;
            }

            // Both flags are false while collapsed, and exactly one is true when expanded.
            // Example: expanded with HTML notes gives PlainText false and WebContent true.
            ReleaseNotesPlainText = (ReleaseNotesExpanded && (false == releaseNotesIsHtml));
            ReleaseNotesWebContent = ReleaseNotesExpanded && releaseNotesIsHtml;

            // The unused channel is cleared so the plain-text block and the browser never keep
            // notes from a previously selected release.
            if (releaseNotesIsHtml)
            {
                WebBrowserViewModel.HtmlData = releaseDescription ?? string.Empty;
                ReleaseNotes = string.Empty;
            }
            else
            {
                WebBrowserViewModel.HtmlData = string.Empty;
                ReleaseNotes = releaseDescription ?? string.Empty;
            }

            // A null SelectedRelease also lands here because its notes read as null; the error is
            // raised even while the region is collapsed, including during construction.
            if (string.IsNullOrWhiteSpace(releaseDescription))
            {
                // GetCurrentMethod supplies this method's own name for the error text.
                InvokeActiveReleaseNotesIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name, activeRelease);
            }
        }

        private void WebBrowserNavigating(object sender, NavigatingEventArgs eventArgs)
        {
            // Only a release that is a PayloadElement with a payload leads to a Navigate call; for
            // any other release this handler leaves the event args untouched.
            if ((null != _useCaseProduct) && (null != SelectedRelease))
            {
                if (SelectedRelease is PayloadElement payloadElement)
                {
                    if (null != payloadElement.Payload)
                    {
                        var url = payloadElement.Payload.DownloadUrl;
                        // Passes the navigation event and the release payload's DownloadUrl to the
                        // product's Navigate.
                        _useCaseProduct.Navigate(eventArgs, url);
                    }
                }
            }
        }

        private void UpdateReleases()
        {
            if (_useCaseProduct != null)
            {
                List<ProductRelease> filteredReleases = new List<ProductRelease>();

                // Without an active release nothing is filtered or preselected, and Releases keeps
                // its previous value.
                var activeRelease = _useCaseProduct.ActiveRelease;
                if (null != activeRelease)
                {
                    foreach (var release in _useCaseProduct.Releases)
                    {
                        if (release.IsAvailable())
                        {
                            // A release is offered only if it is available, dated after the active
                            // release, and has a different version. Example: with the active
                            // release at version 2, a later available version 3 is kept, while a
                            // later release still at version 2 and an unavailable later one are
                            // both dropped.
                            if ((release.ReleaseDateTime > activeRelease.ReleaseDateTime) &&
                                (release.Version != activeRelease.Version))
                            {
                                filteredReleases.Add(release);
                            }
                        }
                    }

                    Releases = filteredReleases;

                    // Preselects the latest release, falling back to the active one; this need not
                    // be one of the filtered Releases.
                    _selectedRelease = _useCaseProduct.LatestRelease ?? activeRelease;
                }
            }
        }

        /// <summary>
        /// executes the when update clicked button command.
        /// </summary>
        private void OnButtonUpdateClicked()
        {
            var dialogService = CommonNetLib.MvvmFramework.Services.ServiceLocator.Resolve<IDialogService>();

            foreach (var dialogView in dialogService.Views)
            {
                if (dialogView is UpdateDialogView modelessProductUpdateDialogView)
                {
                    // Closes the first open UpdateDialogView before raising Update; if none is
                    // open, Update is not raised.
                    _bootstrapperManager?.SafeExecutionSync(modelessProductUpdateDialogView.Close);

                    OnUpdate();
                    break;
                }
            }
        }

        /// <summary>
        /// executes the when cancel clicked button command.
        /// </summary>
        private void OnButtonCancelClicked()
        {
            // Same lookup as the update path, ending with Cancel instead.
            var dialogService = CommonNetLib.MvvmFramework.Services.ServiceLocator.Resolve<IDialogService>();

            foreach (var dialogView in dialogService.Views)
            {
                if (dialogView is UpdateDialogView view)
                {
                    _bootstrapperManager?.SafeExecutionSync(view.Close);

                    OnCancel();
                    break;
                }
            }
        }

        /// <summary>
        /// executes the when toggle release notes clicked button command.
        /// </summary>
        private void OnButtonToggleReleaseNotesClicked()
        {
            // Flips the state first, then recomputes the notes visibility and the button image
            // from the new state.
            ReleaseNotesExpanded = !ReleaseNotesExpanded;
            UpdateReleaseNotes(_useCaseProduct.ActiveRelease);
            SetReleaseNotesButtonImage();
        }

        private void SetReleaseNotesButtonImage()
        {
            // The image reflects the expanded state; it is set in the constructor and after each
            // toggle.
            if (ReleaseNotesExpanded)
            {
                ReleaseNotesButtonImage = "pack://application:,,,/Resources/arrow2_right_16_blue.png";
            }
            else
            {
                ReleaseNotesButtonImage = "pack://application:,,,/Resources/arrow2_down_16_blue.png";
            }
        }

        /// <summary>
        /// Raises the <see cref="Update"/> event.
        /// </summary>
        protected virtual void OnUpdate()
        {
            // Logs the call stack on one line before and after the handlers, which run
            // synchronously in between.
            WixLogger.Debug(
                this.GetType().Name + "::" + nameof(OnUpdate),
                "begin StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));

            // Update handlers receive InitialStart plus the release chosen in the dialog.
            var eventArgs = new UpdateConfirmationEventArgs(UpdateConfirmationEnum.InitialStart);
            eventArgs.SelectedRelease = SelectedRelease;
            Update?.Invoke(this, eventArgs);

            WixLogger.Debug(
                this.GetType().Name + "::" + nameof(OnUpdate),
                "end StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
        }

        /// <summary>
        /// Raises the <see cref="Cancel"/> event.
        /// </summary>
        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        private void InvokeActiveReleaseNotesIsNullErrorEvent(string methodName, ProductRelease activeRelease)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            // The message names the class and method plus the active release's UniqueId, or the
            // text null when there is none.
            ErrorManagerEvents.Error(this, DaltelixErrors.UI_VIEWMODEL_UPDATE_PROPERTIES_RELEASE_NOTES_EMPTY, $"{classMethodInfo}: activeRelease {activeRelease?.UniqueId ?? "null"} Notes is null");
        }

        private string GetClassMethodInfo(string methodName)
        {
            // Uses the runtime type, so a derived view model reports its own class name.
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion Private Methods
    }
}
