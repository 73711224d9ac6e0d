/*
 * Lists, as DetailsFeatureViewModel objects, the features of the use cases' packages whose
 * IndividualComponent flag is set. The list is built on first read of Components and cached. When
 * any feature's IndividualComponent flag changes, the cache is dropped and a Components change is
 * raised, so the next read rebuilds it. Each component's BeginActivityChange is passed on as
 * BeginActivityStateChange, with this view model as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    /// <summary>
    /// The components the user chose on their own, outside the use cases; the list follows the
    /// features' IndividualComponent flags.
    /// </summary>
    public class IndividualComponentsViewModel : BaseViewModel
    {
        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly List<Feature> _features;
        private List<DetailsFeatureViewModel> _components;

        public IndividualComponentsViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager,
            InstallerBL.Application.Metadata.Catalogs.Product.UseCases.UseCases useCases) : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            // With no use cases or no packages there are no features, and Components stays empty.
            _features = useCases?.Packages?.FindAllFeaturesInPackages() ?? new List<Feature>();
            // Every feature is watched, not just the individual ones, so a feature whose flag is
            // set later joins the list.
            _features.ForEach(feature => feature.PropertyChanged += OnFeaturePropertyChanged);
        }

        public event EventHandler<OptionalFeatureEventArgs> BeginActivityStateChange;

        public List<DetailsFeatureViewModel> Components => _components ??= CreateComponents();

        private List<DetailsFeatureViewModel> CreateComponents()
        {
            var components = new List<DetailsFeatureViewModel>();
            foreach (var feature in _features)
            {
                if (feature.IndividualComponent)
                {
                    var component = new DetailsFeatureViewModel(ErrorManagerEvents, _bootstrapperManager, this, feature) { Label = feature.Title };
                    // The event arguments pass through unchanged; only the sender becomes this
                    // view model.
                    component.BeginActivityChange += (sender, e) => BeginActivityStateChange?.Invoke(this, e);
                    components.Add(component);
                }
            }

            return components;
        }

        private void OnFeaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Feature.IndividualComponent))
            {
                // The rebuild makes new DetailsFeatureViewModel objects for all individual
                // features, not just the one that changed.
                _components = null;
                OnPropertyChanged(nameof(Components));
            }
        }
    }
}
