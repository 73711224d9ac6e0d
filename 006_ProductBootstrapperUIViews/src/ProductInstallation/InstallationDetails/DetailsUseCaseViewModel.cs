/*
 * Wraps one UseCase for the installation details tree, exposing its name, description, active and
 * visible state and building a child view model for each nested use case. IsActive reads and
 * writes the use case directly, and the use case's own PropertyChanged is relayed as IsActive and
 * IsVisible notifications. The public constructor makes the top node; nested nodes come from the
 * private constructor through CreateChildren, recursively. Each node lazily creates an
 * IncludedUseCasesViewModel and an OptionalUseCasesViewModel, and optional-feature activity
 * requests from any depth bubble up through BeginOptionalActivityStateChange to listeners on the
 * top node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Classes;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    public class DetailsUseCaseViewModel : BaseViewModel
    {
        private readonly IBootstrapperManager _bootstrapperManager;
        private IncludedUseCasesViewModel      _includedUseCasesViewModel;
        private OptionalUseCasesViewModel      _optionalUseCasesViewModel;
        private List<DetailsUseCaseViewModel>  _children;
        private string _description;
        private bool   _isExpanded;

        #region Constructor


        public DetailsUseCaseViewModel(IErrorManagerEvents       errorManagerEvents,
                                       IBootstrapperManager      bootstrapperManager,
                                       UseCase                   useCase)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;

            // Only these assignments are guarded; RegisterEvents and CreateChildren dereference
            // UseCase, so a usable node needs a non-null use case.
            if (useCase != null)
            {
                UseCase     = useCase;
                DisplayName = useCase.DisplayName;
                Description = useCase.Description;
                // The setter compares with UseCase.IsActive, which already holds this value, so
                // this writes and raises nothing.
                IsActive    = useCase.IsActive;
            }
            
            RegisterEvents();
            CreateChildren();
            InitExpanderState();
        }

        private DetailsUseCaseViewModel(IErrorManagerEvents       errorManagerEvents,
                                        BaseViewModel             parent,
                                        UseCase                   useCase)
            : base(errorManagerEvents)
        {
            // Nodes built here keep IsExpanded false, because InitExpanderState is called only by
            // the public constructor.
            Parent = parent;

            if (useCase != null)
            {
                UseCase       = useCase;
                DisplayName   = useCase.DisplayName;
                Description   = useCase.Description;
                IsActive      = useCase.IsActive;
            }

            RegisterEvents();
            CreateChildren();
        }


        #endregion

        #region Public events


        /// <summary>
        /// Relays requests from this node's OptionalUseCasesViewModel and from child nodes, passing
        /// the same arguments object through unchanged.
        /// </summary>
        public event EventHandler<OptionalFeatureEventArgs> BeginOptionalActivityStateChange;


        #endregion

        #region Properties


        public string UniqueId
        {
            get
            {
                return UseCase.UniqueId;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            } 
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        public UseCase UseCase { get; }

        public IncludedUseCasesViewModel IncludedUseCasesViewModel
        {
            get
            {
                // Created on first read and kept; this class never replaces it.
                return _includedUseCasesViewModel ?? (_includedUseCasesViewModel =  new IncludedUseCasesViewModel(ErrorManagerEvents, _bootstrapperManager, UseCase));
            }
        }

        public OptionalUseCasesViewModel OptionalUseCasesViewModel
        {
            get
            {
                return _optionalUseCasesViewModel ?? (_optionalUseCasesViewModel =  CreateOptionalUseCaseViewModel());
            }
        }

        public bool IsActive
        {
            get
            {
                return UseCase.IsActive;
            }
            set 
            {
                if (UseCase.IsActive != value)
                {
                    UseCase.IsActive = value;
                    OnPropertyChanged(nameof(IsActive));
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                var result = false;

                // A use case without a Visible value counts as hidden.
                if (UseCase.Visible.HasValue)
                {
                    result = UseCase.Visible.Value;
                }
                return result;
            }
            set
            {
                // The assigned value is discarded; the setter only raises the notification so
                // bindings reread UseCase.Visible.
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsExpanded 
        { 
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        private  List<DetailsUseCaseViewModel> Children 
        {
            get
            {
                // Filled by CreateChildren during construction; CreateDetailsUseCaseViewModel only
                // supplies the empty list on first access.
                return _children ?? (_children =  CreateDetailsUseCaseViewModel());
            }
        }


        #endregion
        
        #region Events


        private void OnUseCaseActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsActive))
            {
                // On activation IsVisible is raised first when the use case still reports itself
                // hidden, so bindings reread UseCase.Visible.
                if (IsActive && !IsVisible)
                {
                    OnPropertyChanged(nameof(IsVisible));
                }
                
                // Runs before IsActive is raised, so listeners reacting to IsActive see the
                // features already converted.
                ConvertIndividualComponentsToActiveUseCaseFeatures();
                
                OnPropertyChanged(nameof(IsActive));
            }
            else
            {
                if (e.PropertyName == nameof(IsVisible))
                {
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }


        /// <summary>
        /// Only an active use case touches its features: every element from FindAllUseCaseFeatures
        /// gets IndividualComponent cleared, which hides the matching DetailsFeatureViewModel on
        /// its next RefreshVisibility; deactivation never sets the flag back.
        /// </summary>
        private  void ConvertIndividualComponentsToActiveUseCaseFeatures()
        {
            if (IsActive && UseCase != null)
            {
                var elements = UseCase.FindAllUseCaseFeatures();

                if (elements != null)
                {
                    foreach (var varElement in elements)
                    {
                        varElement.IndividualComponent = false;
                    }
                }
            }
        }


        protected virtual void OnBeginOptionalActivityStateChange(OptionalFeatureEventArgs e)
        {
            BeginOptionalActivityStateChange?.Invoke(this, e);
        }

        private void OnBeginOptionalActivityStateChange(object sender, OptionalFeatureEventArgs e)
        {
            OnBeginOptionalActivityStateChange(e);
        }

        #endregion
        
        /// <summary>
        /// Searches this node's optional list first, then each child depth-first, and returns the
        /// first match, or null when nothing matches.
        /// </summary>
        public DetailsFeatureViewModel FindFeature(DetailsFeatureViewModel featureViewModel, FeatureSearchMode searchMode)
        {
            DetailsFeatureViewModel result = null;

            // The getter creates the view model on first read, so this check passes whenever that
            // creation succeeds.
            if (OptionalUseCasesViewModel != null)
            {
                result = OptionalUseCasesViewModel.FindFeature(featureViewModel, searchMode);

                if (result == null)
                {
                    foreach (var varUseCaseViewModel in Children)
                    {
                        result = varUseCaseViewModel.FindFeature(featureViewModel, searchMode);

                        if (result != null)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }


        #region Private methods


        private void RegisterEvents()
        {
            UseCase.PropertyChanged += OnUseCaseActivityChanged;
        }


        private  List<DetailsUseCaseViewModel> CreateDetailsUseCaseViewModel()
        {
            return new List<DetailsUseCaseViewModel>();
        }

        private OptionalUseCasesViewModel CreateOptionalUseCaseViewModel()
        {
            var viewModel = new OptionalUseCasesViewModel(ErrorManagerEvents, _bootstrapperManager, UseCase);
            viewModel.BeginActivityStateChange += OnBeginOptionalActivityStateChange;
            return viewModel;
        }


        /// <summary>
        /// Child requests are forwarded through the sender-taking overload, which re-raises them on
        /// this node with the same arguments.
        /// </summary>
        private  DetailsUseCaseViewModel CreateDetailsUseCase(UseCase useCase)
        {
            var viewModel = new DetailsUseCaseViewModel(ErrorManagerEvents, this, useCase);
            viewModel.BeginOptionalActivityStateChange += OnBeginOptionalActivityStateChange;
            return viewModel;
        }


        private  void CreateDetailsUseCases(List<UseCase> useCases)
        {
            // A use case with no nested list gets no children.
            if (useCases != null)
            {
                foreach (var varUseCase in useCases)
                {
                    var varUseCaseViewModel = CreateDetailsUseCase(varUseCase);
                    AddChild(varUseCaseViewModel);
                }
            }
        }


        private  void CreateChildren()
        {
            CreateDetailsUseCases(UseCase.UseCases);
        }

        private void InitExpanderState()
        {
            IsExpanded = true;
        }
        

        private void AddChild(DetailsUseCaseViewModel child)
        {
            // Null children are skipped.
            if (child != null)
            {
                Children?.Add(child);
            }
        }


        #endregion
    }
}
