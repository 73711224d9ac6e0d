/*
 * Builds the feature list for one use case, split into optional features shown to the user and
 * vital ones kept for lookups. The lists are built lazily on the first read of Optionals and
 * rebuilt whenever the use case or any nested use case reports an IsActive change, so an inactive
 * use case shows nothing. An optional feature is hidden when its label also belongs to an already
 * collected vital feature or to a later optional. The visible optional records its hidden twins in
 * Duplicates. Activity changes of visible optionals are raised as OptionalActivityStateChanged,
 * and activity change requests from any optional are relayed as BeginActivityStateChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

using static ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Classes.FeatureSearchMode;

using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Classes;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    public class OptionalUseCasesViewModel : BaseViewModel
    {
        #region Members

        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly UseCase _useCase;
        /// <summary>
        /// CreateItemViewModels replaces both lists together under lock(this). _vitals has no
        /// accessor and is read only by the vital search and the duplicate check.
        /// </summary>
        private List<DetailsFeatureViewModel> _optionals;

        private List<DetailsFeatureViewModel> _vitals;

        #endregion

        #region Constructor

        public OptionalUseCasesViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, UseCase useCase) : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            _useCase = useCase;

            // Subscribes to the whole nested use case tree at once, before any list is built.
            RegisterEvents();
        }

        #endregion

        #region Events

        public event EventHandler<OptionalFeatureEventArgs> OptionalActivityStateChanged;

        /// <summary>
        /// Source is the feature whose activity changed, while the sender is this view model.
        /// </summary>
        protected virtual void OnOptionalActivityStateChanged(DetailsFeatureViewModel optional)
        {
            var eventArgs = new OptionalFeatureEventArgs
            { Source = optional };

            OptionalActivityStateChanged?.Invoke(this, eventArgs);
        }

        public event EventHandler<OptionalFeatureEventArgs> BeginActivityStateChange;

        protected virtual void OnBeginOptionalActivityStateChange(OptionalFeatureEventArgs e)
        {
            BeginActivityStateChange?.Invoke(this, e);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// The first read builds both lists, and later reads return the existing optionals list.
        /// </summary>
        public List<DetailsFeatureViewModel> Optionals
        {
            get
            {
                if (_optionals == null)
                {
                    lock (this)
                    {
                        CreateItemViewModels(_useCase, out _optionals, out _vitals);
                    }
                }

                return _optionals;
            }

            set
            {
                // Setting replaces only the optionals list, not _vitals, and raises
                // PropertyChanged.
                _optionals = value;
                OnPropertyChanged(nameof(Optionals));
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Rebuilds from _useCase rather than from the sender, so a change on any nested use case
        /// refreshes this list. _vitals receives the new vitals list directly, while the new
        /// optionals are published through the setter to raise PropertyChanged.
        /// </summary>
        private void OnUseCaseActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActive")
            {
                if (sender is UseCase useCase)
                {
                    List<DetailsFeatureViewModel> optionals;

                    lock (this)
                    {
                        CreateItemViewModels(_useCase, out optionals, out _vitals);
                    }

                    Optionals = optionals;
                }
            }
        }

        private void OnOptionalFeaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActive")
            {
                var source = sender as DetailsFeatureViewModel;

                // Hidden optionals, such as parents with children or suppressed duplicates, never
                // raise OptionalActivityStateChanged.
                if (source != null && source.IsVisible)
                {
                    OnOptionalActivityStateChanged(source);
                }
            }
        }

        /// <summary>
        /// Both checks the vitals first and falls back to the optionals; any other mode returns
        /// null.
        /// </summary>
        public DetailsFeatureViewModel FindFeature(DetailsFeatureViewModel featureViewModel, FeatureSearchMode searchMode)
        {
            DetailsFeatureViewModel detailsFeature = null;

            switch (searchMode)
            {
                case Vital:
                    detailsFeature = SearchFeatureInVitals(featureViewModel);
                    break;
                case Optional:
                    detailsFeature = SearchFeatureInOptionals(featureViewModel);
                    break;
                case Both:
                    detailsFeature = SearchFeatureInVitals(featureViewModel) ?? SearchFeatureInOptionals(featureViewModel);
                    break;
            }

            return detailsFeature;
        }

        /// <summary>
        /// Matches by Label and skips the very instance passed in. It reads _vitals without
        /// building it, so it returns null until Optionals has been read once.
        /// </summary>
        private DetailsFeatureViewModel SearchFeatureInVitals(DetailsFeatureViewModel featureViewModel)
        {
            DetailsFeatureViewModel detailsFeature = null;

            lock (this)
            {
                if (_vitals != null)
                {
                    foreach (var vital in _vitals)
                    {
                        if (featureViewModel != vital && vital.Label == featureViewModel.Label)
                        {
                            detailsFeature = vital;
                            break;
                        }
                    }
                }
            }

            return detailsFeature;
        }

        /// <summary>
        /// Reading Optionals here builds the lists if they do not exist yet.
        /// </summary>
        private DetailsFeatureViewModel SearchFeatureInOptionals(DetailsFeatureViewModel featureViewModel)
        {
            DetailsFeatureViewModel detailsFeature = null;

            if (Optionals != null)
            {
                foreach (var optional in Optionals)
                {
                    if (featureViewModel != optional && optional.Label == featureViewModel.Label)
                    {
                        detailsFeature = optional;
                        break;
                    }
                }
            }

            return detailsFeature;
        }

        private void RegisterEvents()
        {
            _useCase.PropertyChanged += OnUseCaseActivityChanged;
            RegisterEvents(_useCase.UseCases);
        }

        /// <summary>
        /// Recurses through nested UseCases, and expects every level's list to be non-null.
        /// </summary>
        private void RegisterEvents(List<UseCase> useCases)
        {
            foreach (var useCase in useCases)
            {
                useCase.PropertyChanged += OnUseCaseActivityChanged;
                RegisterEvents(useCase.UseCases);
            }
        }

        /// <summary>
        /// Depth-first walk over feature refs. Each entity that is a Feature becomes an optional or
        /// a vital view model, then its own refs are walked with the same lists, so nested features
        /// land in the same flat lists. A ref whose entity is not a Feature is skipped along with
        /// its children.
        /// </summary>
        private void AddFeatures(List<FeatureRef> features, ref List<DetailsFeatureViewModel> optionals, ref List<DetailsFeatureViewModel> vitals)
        {
            foreach (var featureRef in features)
            {
                if (featureRef.ComponentEntity is Feature feature)
                {
                    if (featureRef.Vital == false)
                    {
                        // An optional counts as active if it or any child is active. It starts
                        // hidden, and only a leaf with no child Features is made visible below.
                        var optionalComponent = new DetailsFeatureViewModel(ErrorManagerEvents, _bootstrapperManager, this, feature)
                        {
                            Label = feature.Title,
                            IsActive = feature.IsActive | feature.IsAnyChildActive(),
                            IsVisible = false
                        };

                        // Properties are set in the initializer before these handlers are
                        // attached, so building raises no activity events.
                        optionalComponent.PropertyChanged += OnOptionalFeaturePropertyChanged;
                        optionalComponent.BeginActivityChange += OnBeginOptionalActivityChange;

                        if (feature.Features.Count == 0)
                        {
                            optionalComponent.IsVisible = true;
                        }

                        // Runs before the add, so the newcomer is never its own duplicate. Suppose
                        // leaves labelled X are added first and third: adding the third hides the
                        // first and records it in the third's Duplicates. The third stays visible
                        // unless a vital labelled X was collected earlier in the walk.
                        HideDuplicates(optionals, optionalComponent);

                        optionals.Add(optionalComponent);
                    }
                    else
                    {
                        // Vitals keep their default visibility and get no handlers; they serve
                        // only label lookups.
                        var vitalComponent = new DetailsFeatureViewModel(ErrorManagerEvents, _bootstrapperManager, this, feature)
                        {
                            Label = feature.Title,
                            IsActive = feature.IsActive
                        };

                        vitals.Add(vitalComponent);
                    }

                    AddFeatures(feature.FeatureRefs, ref optionals, ref vitals);
                }
            }
        }

        private void OnBeginOptionalActivityChange(object sender, OptionalFeatureEventArgs e)
        {
            OnBeginOptionalActivityStateChange(e); 
        }

        /// <summary>
        /// Both lists start empty and stay empty when the use case is null, inactive or has no
        /// Packages.
        /// </summary>
        private void CreateItemViewModels(UseCase useCase, out List<DetailsFeatureViewModel> optionals, out List<DetailsFeatureViewModel> vitals)
        {
            optionals = new List<DetailsFeatureViewModel>();
            vitals = new List<DetailsFeatureViewModel>();

            if (useCase != null && useCase.IsActive && useCase.Packages != null)
            {
                AddFeatures(useCase.FeatureRefs, ref optionals, ref vitals);
            }
        }

        /// <summary>
        /// Returns true when another instance in components shares the candidate's label. Each call
        /// also clears the candidate's Duplicates.
        /// </summary>
        private bool GetDuplicates(List<DetailsFeatureViewModel> components, DetailsFeatureViewModel duplicateCandidate, out List<DetailsFeatureViewModel> duplicateList)
        {
            duplicateList = new List<DetailsFeatureViewModel>();

            if (components != null && duplicateCandidate != null)
            {
                duplicateCandidate.Duplicates.Clear();

                foreach (var component in components)
                {
                    if (duplicateCandidate.Label == component.Label && duplicateCandidate != component)
                    {
                        duplicateList.Add(component);
                    }
                }
            }

            return duplicateList.Count > 0;
        }

        private void HideDuplicates(List<DetailsFeatureViewModel> components, DetailsFeatureViewModel component)
        {
            if (components != null && component != null)
            {
                lock (this)
                {
                    // Reads _vitals, which the current build fills in place.
                    if (GetDuplicates(_vitals, component, out var vitals) && vitals.Count > 0)
                    {
                        component.IsVisible = false;
                    }
                }

                // Earlier optionals with the same label are hidden and collected in the newcomer's
                // Duplicates, which the call above has just cleared.
                if (GetDuplicates(components, component, out var duplicates))
                {
                    foreach (var duplicate in duplicates)
                    {
                        ListHelper.AddToAccumulatedList(component.Duplicates, duplicate);
                        duplicate.IsVisible = false;
                    }
                }
            }
        }

        #endregion
    }
}
