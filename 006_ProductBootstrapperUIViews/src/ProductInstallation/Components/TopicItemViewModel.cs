/*
 * Presents one feature as a selectable item and keeps its IsActive in step with the feature in
 * both directions. When the user changes IsActive, the feature is installed or uninstalled. A
 * change coming from the feature is applied under the _internalChange flag, so it is not sent
 * back. Turning an item off may first ask, in a removal dialog, about deactivating dependent use
 * cases, and refusing keeps the item on. The size text is recomputed on each installation
 * selection event from the shared event source, and every property change of this item is
 * forwarded to that source.
 */
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.Dialogs;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace ProductBootstrapperUI.Views.ProductInstallation.Components
{
    public class TopicItemViewModel : BaseViewModel
    {
        private readonly Feature _feature;

        private readonly IBootstrapperManager _bootstrapperManager;
        private string _title;
        private string _description;
        private string _installedSizeAsString;
        private bool _isActive;
        private bool _isVisible;

        /// <summary>
        /// True only while IsActive is written from the feature side; while it is set, the setter
        /// neither asks about use cases nor installs or uninstalls.
        /// </summary>
        private bool _internalChange;

        public TopicItemViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, ProductInstallationEventSource eventSource, IBootstrapperManager bootstrapperManager, Feature feature) : base(errorManagerEvents, parent)
        {
            this.EventSource = eventSource;
            this._bootstrapperManager = bootstrapperManager;
            this._feature = feature;

            this.Init();
        }

        private ProductInstallationEventSource EventSource { get; }

        /// <summary>
        /// Id and UniqueId read the feature on every call and rely on it being non-null.
        /// </summary>
        public string Id => this._feature.MsiId;

        public string UniqueId => this._feature.UniqueId;

        public string Title
        {
            get => this._title;
            set
            {
                this._title = value;
                this.OnPropertyChanged(nameof(this.Title));
            }
        }

        public string Description
        {
            get => this._description;
            set
            {
                this._description = value;
                this.OnPropertyChanged(nameof(this.Description));
            }
        }

        public string InstalledSizeAsString
        {
            get => this._installedSizeAsString;
            set
            {
                this._installedSizeAsString = value;
                this.OnPropertyChanged(nameof(this.InstalledSizeAsString));
            }
        }

        public bool IsActive
        {
            get => this._isActive;
            set
            {
                // Writing the same value does nothing; a new value is applied only if
                // CanChangeActivity allows it, and then the feature is updated before
                // PropertyChanged is raised.
                if (this._isActive != value)
                {
                    if (this.CanChangeActivity(value))
                    {
                        WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Changing IsActive from '{this._isActive}' to '{value}'  {this}");
                        this._isActive = value;
                        this.OnViewModelActivityChanged();
                        this.OnPropertyChanged(nameof(this.IsActive));
                    }
                }
            }
        }

        public bool IsVisible
        {
            get => this._isVisible;
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged(nameof(this.IsVisible));
                }
            }
        }

        private void OnFeaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.IsActive))
            {
                if (this._feature != null)
                {
                    this._internalChange = true;

                    // The item counts as active when its feature is active or, failing that, when
                    // any child of the feature is active.
                    this.IsActive = (this._feature.IsActive) ? this._feature.IsActive : this._feature.IsAnyChildActive();

                    this._internalChange = false;
                }
            }
            else if (e.PropertyName == nameof(this.Description))
            {
                if (this._feature != null)
                {
                    this.Description = this._feature.Description;
                }
            }
        }

        private void OnViewModelActivityChanged()
        {
            if (this._feature != null)
            {
                if (!this._internalChange)
                {
                    WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $" this: {this}");

                    if (this.IsActive)
                    {
                        // Turning the item on marks the feature as individually chosen before
                        // installing it.
                        this._feature.IndividualComponent = true;
                        this._feature.Install();
                    }
                    else
                    {
                        this._feature.Uninstall();
                    }
                }

                // This runs for user changes and internal ones alike, so any switch to inactive
                // clears IndividualComponent.
                if (!this.IsActive)
                {
                    this._feature.IndividualComponent = false;
                }
            }
        }

        public override string ToString()
        {
            return $"[TopicItemViewModel: Title: {this.Title} Description: {this.Description} IsActive: {this.IsActive} IsVisible: {this.IsVisible}  AObjectId: {this.AObjectId}]";
        }

        private void Init()
        {
            if (this._feature != null)
            {
                this._internalChange = true;

                // The initial state is taken from the feature without prompting or installing,
                // because _internalChange is set.
                this.IsActive = this._feature.IsActive;

                this._internalChange = false;

                this.Title = this._feature.Title;
                this.Description = this._feature.Description;

                this.CalculateInstalledSize();
                // Events are registered only after the initial assignments, so those first
                // property changes are not forwarded to the event source.
                this.RegisterEvents();
            }
        }

        private void RegisterEvents()
        {
            if (this._feature != null)
            {
                this._feature.PropertyChanged += this.OnFeaturePropertyChanged;
            }

            // Every property change of this item, not only IsActive, reaches the shared event
            // source.
            this.PropertyChanged += this.EventSource.OnPropertyChanged;
            this.EventSource.InstallationSelectionEvent += this.InstallationSelectionEvent;
        }

        private void InstallationSelectionEvent(object sender, EventArgs e)
        {
            this.CalculateInstalledSize();
        }

        private void CalculateInstalledSize()
        {
            // Copies the feature's ready-made size text; this runs once at start and again on each
            // installation selection event.
            this.InstalledSizeAsString = this._feature.InstalledSizeAsString;
        }

        private bool DeactivateUseCaseQuestion(string componentName, List<UseCase> useCases)
        {
            // Starts as true, so deactivation goes ahead when no dialog service is registered or
            // when showing the dialog throws.
            bool result = true;
            try
            {
                IDialogService dialogService = ServiceLocator.Resolve<IDialogService>();
                if (dialogService != null)
                {
                    MsiPackageRemoveDialogViewModel msiPackageRemoveDialogViewModel =
                        new MsiPackageRemoveDialogViewModel(this.ErrorManagerEvents, this._bootstrapperManager)
                        {
                            PackageName = componentName,
                            UseCases = useCases
                        };

                    // Only the dialog's Cancel event sets the answer to false; any outcome that
                    // does not raise Cancel leaves it true.
                    msiPackageRemoveDialogViewModel.Cancel += (object e, EventArgs o) => { result = false; };
                    // The result is read after this call returns; with a null manager, no dialog
                    // is shown and the result stays true.
                    this._bootstrapperManager?.SafeExecutionSync(dialogService.ShowDialog, this.Parent ?? this, msiPackageRemoveDialogViewModel);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, and result keeps the value it had.
                WixLogger.Exception(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, ex);
            }

            return result;
        }

        private bool CanChangeActivity(bool newIsActive)
        {
            bool enabled = true;
            if (!newIsActive)
            {
                List<UseCase> useCaseCandidateList = this._feature.GetUseCaseCandidatesToDeactivate();
                // Only a user-driven switch to off that has at least one candidate use case asks
                // first; switching on is always allowed.
                if ((useCaseCandidateList.Count > 0) && !this._internalChange)
                {
                    if (!this.DeactivateUseCaseQuestion(this._feature.Title, useCaseCandidateList))
                    {
                        enabled = false;
                    }
                    else
                    {
                        // On consent, each candidate use case is deactivated before the item's
                        // state changes.
                        foreach (UseCase useCase in useCaseCandidateList)
                        {
                            useCase.Deactivate();
                        }
                    }
                }
            }
            return enabled;
        }
    }
}
