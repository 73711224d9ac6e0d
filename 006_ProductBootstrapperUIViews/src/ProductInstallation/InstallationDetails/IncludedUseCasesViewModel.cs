/*
 * Builds the list of vital leaf features included by a use case and rebuilds it whenever that use
 * case or any nested one changes its active state. The constructor subscribes to PropertyChanged
 * on the whole use case tree. An IsActive notification from any of them replaces Vitals with a
 * fresh list, which raises the Vitals notification. Rows come from a depth-first walk of the
 * feature references, and each new row hides earlier rows that share its label.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    public class IncludedUseCasesViewModel : BaseViewModel
    {
        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly UseCase              _useCase;

        /// <summary>
        /// Null until first read; afterwards replaced as a whole, never edited in place.
        /// </summary>
        private List<DetailsFeatureViewModel> _vitals;



        #region Constructor


        public IncludedUseCasesViewModel(IErrorManagerEvents   errorManagerEvents,
                                         IBootstrapperManager  bootstrapperManager,
                                         UseCase               useCase)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            _useCase             = useCase;
            RegisterEvents();
        }


        #endregion

        #region Properties

        public List<DetailsFeatureViewModel> Vitals
        {
            get
            {
                return _vitals ?? (_vitals =  CreateVitals(_useCase));
            }
            set
            {
                _vitals = value;
                OnPropertyChanged(nameof(Vitals));
            }
        }
        #endregion

        #region Events


        /// <summary>
        /// Rebuilds from the top use case even when the notification came from a nested one; an
        /// inactive top use case gives an empty list.
        /// </summary>
        private void OnUseCaseActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UseCase.IsActive))
            {
                Vitals = CreateVitals(_useCase);
            }
        }

        #endregion

        #region Methods


        private void RegisterEvents()
        {
            _useCase.PropertyChanged += OnUseCaseActivityChanged;
            RegisterEvents(_useCase.UseCases);
        }


        private void RegisterEvents(List<UseCase> useCases)
        {
            // Every UseCases list in the tree, the top one included, is enumerated without a null
            // check, so each must exist.
            foreach (var varUseCase in useCases)
            {
                varUseCase.PropertyChanged += OnUseCaseActivityChanged;
                RegisterEvents(varUseCase.UseCases);
            }
        }


        /// <summary>
        /// Only vital features without sub-features get a row, but the walk continues into each
        /// resolved feature's FeatureRefs, so a vital leaf below a non-vital parent is still
        /// listed.
        /// </summary>
        private void AddFeatures(List<FeatureRef> features, ref List<DetailsFeatureViewModel> detailFeatureViewModels)
        {
            foreach (FeatureRef currentFeatureRef in features)
            {
                var currentFeature = currentFeatureRef.ComponentEntity as Feature;

                if (currentFeature != null)
                {
                    bool vital    = currentFeatureRef.Vital;
                    int  subCount = currentFeature.Features.Count;

                    if (currentFeatureRef.Vital &&
                        (currentFeature.Features.Count == 0))
                    {
                        var viewModel = new DetailsFeatureViewModel(ErrorManagerEvents, _bootstrapperManager, this, currentFeature);
                        viewModel.Label = currentFeature.Title;
                        // Matches the state the constructor already copied, so the setter returns
                        // without checks or dialogs.
                        viewModel.IsActive = currentFeature.IsActive;
                        // Runs before the new row is added, so it is compared only with earlier
                        // rows.
                        HideDuplicates(detailFeatureViewModels, viewModel);

                        detailFeatureViewModels?.Add(viewModel);

                        WixLogger.Debug(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, $@"Added DetailsFeatureViewModel: UniqueId: {currentFeatureRef.UniqueIDRef} Vital: {vital} IsActive: {currentFeature.IsActive} SubFeatureCount: {subCount}");
                    }
                    else
                    {
                        WixLogger.Debug(GetType().Name + @"::" + MethodBase.GetCurrentMethod()?.Name, $@"Not added DetailsFeatureViewModel: UniqueId: {currentFeatureRef.UniqueIDRef} Vital: {vital} SubFeatureCount: {subCount}");
                    }

                    AddFeatures(currentFeature.FeatureRefs, ref detailFeatureViewModels);
                }
                else
                {
                    // An unresolved reference stops the whole build, and the exception leaves
                    // CreateVitals.
                    throw new InvalidDataException("FeatureRef has no resolved Feature!");
                }
            }
        }


        private List<DetailsFeatureViewModel> CreateVitals(UseCase useCase)
        {
            List<DetailsFeatureViewModel> detailFeatureViewModels = new List<DetailsFeatureViewModel>();

            // A null or inactive use case, or one without references, yields an empty list, so
            // deactivating the use case clears Vitals.
            if (useCase != null &&
                useCase.IsActive &&
                useCase.FeatureRefs != null)
            {
                AddFeatures(useCase.FeatureRefs, ref detailFeatureViewModels);
            }

            return detailFeatureViewModels;
        }


        /// <summary>
        /// Labels are compared by string equality and the candidate itself is excluded by
        /// reference; its Duplicates is cleared first even when nothing matches.
        /// </summary>
        private bool GetDuplicates(List<DetailsFeatureViewModel> components, DetailsFeatureViewModel duplicateCandidate, out List<DetailsFeatureViewModel> duplicateList)
        {
            duplicateList = new List<DetailsFeatureViewModel>();
            
            if (components             != null && 
                duplicateCandidate     != null)
            {
                duplicateCandidate.Duplicates.Clear();
                
                foreach (var component in components)
                {
                    if ((duplicateCandidate.Label == component.Label) &&
                        (duplicateCandidate      != component))
                    {
                        duplicateList.Add(component);
                    }
                }
            }

            return (duplicateList.Count > 0);
        }


        /// <summary>
        /// Example: rows labelled X, Y, X in walk order; adding the second X hides the first and
        /// records it in the second's Duplicates, so the last row with a label stays visible.
        /// </summary>
        private void HideDuplicates(List<DetailsFeatureViewModel> components, DetailsFeatureViewModel component)
        {
            if (components != null &&
                component  != null)
            {
                if (GetDuplicates(components, component, out var duplicates))
                {
                    foreach (DetailsFeatureViewModel duplicate in duplicates)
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
