/*
 * Builds the list of optional product feature groups for the components page, one group per topic.
 * At construction it asks the product use case for all optional product features. Each feature is
 * either added to the group whose TopicId matches its TopicIdRef or starts a new group. Each group
 * receives this view model, the shared event source and the bootstrapper manager. The installation
 * details view model is only stored and exposed.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails;

namespace ProductBootstrapperUI.Views.ProductInstallation.Components
{
    public class ComponentsViewModel : BaseViewModel
    {
        #region Members

        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly UseCaseProduct _useCaseProduct;
        private List<TopicItemListViewModel> _topicItemListViewModel;

        #endregion

        #region Constructor

        public ComponentsViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ProductInstallationEventSource eventSource, UseCaseProduct useCaseProduct,
            InstallationDetailsViewModel installationDetailsViewModel) : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            EventSource = eventSource;
            _useCaseProduct = useCaseProduct;
            InstallationDetailsViewModel = installationDetailsViewModel;

            // The grouped list is built once here; nothing in this class rebuilds it afterwards.
            TopicItemListViewModel = CreateTopicItemList();
        }

        #endregion

        #region Accessors

        private ProductInstallationEventSource EventSource { get; }
        /// <summary>
        /// Reading never yields null, because an empty list is created when the field is null;
        /// setting raises PropertyChanged.
        /// </summary>
        public List<TopicItemListViewModel> TopicItemListViewModel { get => _topicItemListViewModel ??= new List<TopicItemListViewModel>(); set { _topicItemListViewModel = value; OnPropertyChanged(nameof(TopicItemListViewModel)); } }
        public InstallationDetailsViewModel InstallationDetailsViewModel { get; }

        #endregion

        #region Methodes

        /// <summary>
        /// Linear search that returns the first group whose TopicId equals topicId by string
        /// equality, or null when the list is null or holds no match.
        /// </summary>
        private TopicItemListViewModel FindTopicItem(List<TopicItemListViewModel> topicItemListViewModel, string topicId)
        {
            TopicItemListViewModel topicItem = null;

            if (topicItemListViewModel != null)
            {
                foreach (var item in topicItemListViewModel)
                {
                    if (item.TopicId == topicId)
                    {
                        topicItem = item;
                        break;
                    }
                }
            }

            return topicItem;
        }

        /// <summary>
        /// Groups features by topic. For F1 (topic T1), F2 (T2) and F3 (T1) in that order, F1
        /// creates group T1, F2 creates group T2 and F3 is added to group T1, giving two groups. A
        /// null feature or list adds nothing.
        /// </summary>
        private void AddItem(Feature feature, ref List<TopicItemListViewModel> topicItemListViewModel)
        {
            if (feature != null && topicItemListViewModel != null)
            {
                var item = FindTopicItem(topicItemListViewModel, feature.TopicIdRef);

                if (item != null)
                {
                    item.AddItem(feature);
                }
                else
                {
                    // The first feature of a topic goes into the new group's constructor rather
                    // than through AddItem.
                    var topicItem = new TopicItemListViewModel(ErrorManagerEvents, this, EventSource, _bootstrapperManager, feature);
                    topicItemListViewModel.Add(topicItem);
                }
            }
        }

        private List<TopicItemListViewModel> CreateTopicItemList()
        {
            var topicItemListViewModel = new List<TopicItemListViewModel>();

            foreach (var productFeature in _useCaseProduct.FindAllOptionalProductFeatures())
            {
                AddItem(productFeature, ref topicItemListViewModel);
            }

            return topicItemListViewModel;
        }

        public virtual void Show()
        {
        }

        #endregion
    }
}
