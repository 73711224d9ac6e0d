/*
 * Presents one installer feature as a checkable row and keeps its active flag in step with the
 * underlying Feature in both directions. A change from the view goes through the IsActive setter,
 * which asks CanChangeActivity before writing the value back to the feature. A change made on the
 * feature itself arrives through its PropertyChanged and is copied in with InternalChange set.
 * Switching a feature off raises BeginActivityChange so listeners can report dependent use cases
 * and features. The user is then asked through a removal dialog whether to switch those off too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.Dialogs;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    public class DetailsFeatureViewModel : BaseViewModel
    {
        #region Members


        private readonly IBootstrapperManager      _bootstrapperManager;
        private readonly Feature                   _feature;
        /// <summary>
        /// Passed to the dialog service as the owner of the removal dialog and used for nothing
        /// else.
        /// </summary>
        private readonly BaseViewModel             _parent;
        private          string                    _label;
        private          bool                      _isVisible;
        /// <summary>
        /// Holds rows with the same label that were hidden in favour of this one.
        /// </summary>
        private          List<DetailsFeatureViewModel> _duplicates;

        /// <summary>
        /// Starts from the feature's state and afterwards changes only in the IsActive setter, once
        /// CanChangeActivity agrees.
        /// </summary>
        private bool _isActive;


        #endregion

        #region Constructor


        public DetailsFeatureViewModel(IErrorManagerEvents   errorManagerEvents,
                                       IBootstrapperManager  bootstrapperManager,
                                       BaseViewModel         parent,
                                       Feature               feature)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            _parent              = parent;
            _isVisible           = true;
            _feature             = feature;
            // Both copies are set directly, so construction neither raises BeginActivityChange nor
            // shows a dialog.
            _isActive            = feature.IsActive;
            FeatureIsActive      = feature.IsActive;
            
            RegisterEvents();
        }


        #endregion

        #region Public events


        /// <summary>
        /// Raised only for deactivation requests; handlers fill RelatedUseCases and RelatedFeatures
        /// on the arguments, which CanChangeActivity reads after the call returns.
        /// </summary>
        public event EventHandler<OptionalFeatureEventArgs> BeginActivityChange;


        #endregion

        #region Properties


        public string UniqueId
        {
            get
            {
                return _feature.UniqueId;
            }
        }

        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }

        public  string Title
        {
            get
            {
                return _feature.Title;
            }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                // Equal values return at once, so writing back the value just read from the
                // feature raises nothing and asks nothing.
                if (_isActive != value)
                {
                    if (CanChangeActivity(value))
                    {
                        _isActive = value;

                        // The feature is written before PropertyChanged is raised; if the feature
                        // reports that write, OnFeaturePropertyChanged finds _isActive already
                        // holding the new value and only refreshes FeatureIsActive.
                        OnViewModelActivityChanged();

                        OnPropertyChanged(nameof(IsActive));
                    }
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public Feature Feature
        {
            get
            {
                return _feature;
            }
        }
        /// <summary>
        /// The last state taken from the feature, used to ignore feature notifications that carry
        /// no change.
        /// </summary>
        private bool FeatureIsActive { get; set; }


        public List<DetailsFeatureViewModel> Duplicates
        {
            get
            {
                if (_duplicates == null)
                {
                    _duplicates = new List<DetailsFeatureViewModel>();
                }

                return _duplicates;
            }
        }

        /// <summary>
        /// True only while a state is copied in from the feature, so the user is not asked about a
        /// change that already happened.
        /// </summary>
        private bool InternalChange { get; set; }

        #endregion

        #region Events


        private void OnFeaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IsActive))
            {
                return;
            }

            if ((Feature == null) || (FeatureIsActive == Feature.IsActive))
            {
                return;
            }

            InternalChange  = true;
            // The chained assignment records the feature's state, then passes it through the
            // IsActive setter; with InternalChange set, CanChangeActivity still raises
            // BeginActivityChange but always returns true.
            IsActive        = FeatureIsActive = Feature.IsActive;
            InternalChange  = false;
        }

        protected virtual void OnBeginActivityChange(OptionalFeatureEventArgs e)
        {
            BeginActivityChange?.Invoke(this, e);
        }

        private void OnViewModelActivityChanged()
        {
            if (_feature != null)
            {
                if (_feature.IsActive != IsActive)
                {
                    _feature.IsActive = IsActive;
                }
            }
        }

        #endregion

        #region Methods


        private void RegisterEvents()
        {
            _feature.PropertyChanged += OnFeaturePropertyChanged;
        }


        /// <summary>
        /// Returns false only when the dialog raises Cancel; a missing dialog service, a normal
        /// close or an exception all leave the default true.
        /// </summary>
        private bool DeactivateUseCaseQuestion(string componentName, List<UseCase> useCases)
        {
            var result = true;

            try
            {
                var dialogService = ServiceLocator.Resolve<IDialogService>();

                if (dialogService != null)
                {
                    var dialogViewModel = new MsiPackageRemoveDialogViewModel(ErrorManagerEvents, _bootstrapperManager)
                    {
                        PackageName = componentName,
                        UseCases    = useCases
                    };

                    dialogViewModel.Cancel += (o, e) =>
                    {
                        result = false;
                    };

                    // The result is read only after this synchronous call returns; with no
                    // bootstrapper manager the dialog is not shown and the answer stays true.
                    _bootstrapperManager?.SafeExecutionSync(dialogService.ShowDialog, _parent, dialogViewModel);
                }
            }
            catch (Exception e)
            {
                WixLogger.Exception(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, e);
            }

            return result;
        }


        /// <summary>
        /// Activation is always allowed. Example: if handlers report two related use cases and the
        /// user cancels, this returns false and IsActive keeps its old value; confirming turns both
        /// use cases and every related feature off first.
        /// </summary>
        private bool CanChangeActivity(bool newIsActiv)
        {
            var result = true;
            
            if(!newIsActiv)
            { 
                OptionalFeatureEventArgs eventArgs = new OptionalFeatureEventArgs { Source = this, IsActiveRequest = newIsActiv };

                OnBeginActivityChange(eventArgs);

                // With no related use cases nothing is asked, and any reported related features
                // are left untouched.
                if (eventArgs.RelatedUseCases.Count > 0 && !InternalChange)
                {
                    var ok = DeactivateUseCaseQuestion(_feature.Title, eventArgs.RelatedUseCases);

                    if (!ok)
                    {
                        result = false;
                    }
                    else
                    {
                        foreach (var varUseCase in eventArgs.RelatedUseCases)
                        {
                            varUseCase.IsActive = false;
                        }
                        
                        foreach (var varFeature in eventArgs.RelatedFeatures)
                        {
                            varFeature.IsActive = false;
                        }
                    }
                }
            }
            
            return result;
        }


        public void RefreshVisibility()
        {
            // Visible only for an active leaf feature still flagged as an individual component.
            IsVisible = _feature.IsActive && (_feature.Features.Count == 0) && _feature.IndividualComponent;
        }

        #endregion
    }
}
