/*
 * Groups the leaf features under one topic heading in the installation view. The constructor takes
 * the given feature's topic label in the current UI culture and its topic id, then walks the
 * feature's tree. Each feature without children becomes a TopicItemViewModel, and features with
 * children are searched recursively. AddItem can be called again with other features to extend the
 * same list, and an item is skipped if it is already listed or if an item with the same UniqueId
 * is. A handler on the culture-change event refreshes the label and id from the constructor's
 * feature.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using System.Collections.Generic;

namespace ProductBootstrapperUI.Views.ProductInstallation.Components
{
    public class TopicItemListViewModel :BaseViewModel
    {
        private readonly IBootstrapperManager _bootstrapperManager;
        private string _topic;
        private string _topicId;
        private List<TopicItemViewModel> _topicItemList;
     
        public TopicItemListViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, ProductInstallationEventSource eventSource, IBootstrapperManager bootstrapperManager, Feature feature) : base(errorManagerEvents, parent)
        {
            this.EventSource = eventSource;
            this._bootstrapperManager = bootstrapperManager;
            if (feature != null)
            {
                // Label and id come only from the feature passed here; later AddItem calls do not
                // change them.
                this.Topic = feature.GetComponentTopicLabel(CurrentUiCulture.CurrentThreadUiCulture);
                this.TopicId = feature.GetComponentTopicId();

                this.AddItem(feature);
                this.RegisterEvents(feature);
            }
        }

        private ProductInstallationEventSource EventSource { get; }

        public string Topic
        {
            get => this._topic;
            set
            {
                this._topic = value;
                this.OnPropertyChanged(nameof(this.Topic));
            }
        }

        public string TopicId
        {
            get => this._topicId;
            set
            {
                this._topicId = value;
                this.OnPropertyChanged(nameof(this.TopicId));
            }
        }

        public List<TopicItemViewModel> TopicItemList
        {
            get => this._topicItemList ??= new List<TopicItemViewModel>();
            set
            {
                this._topicItemList = value;
                this.OnPropertyChanged(nameof(this.TopicItemList));
            }
        }
        
        /// <summary>
        /// Returns the first listed item whose MsiId names a component that
        /// feature.FindMsiComponent finds, or null; this lets a feature reuse an existing item.
        /// </summary>
        private TopicItemViewModel FindTopicItem(List<TopicItemViewModel> topicItemList, Feature feature)
        {
            TopicItemViewModel findTopicItem = null;

            if (topicItemList != null && feature != null)
            {
                foreach (TopicItemViewModel topicItem in topicItemList)
                {
                    if (feature.FindMsiComponent(topicItem.Id) != null)
                    {
                        findTopicItem = topicItem;
                        break;
                    }
                }
            }

            return findTopicItem;
        }

        public void AddItem(Feature feature)
        {
            if (feature != null)
            {
                // Only leaf features get an item; a feature with children is replaced by its
                // children, at any depth.
                if (feature.Features.Count == 0)
                {
                    TopicItemViewModel topicItem 
                        = this.FindTopicItem(this.TopicItemList, feature);
                    
                    if(topicItem == null)
                    { 
                        // New items get this list's parent as their parent, or the list itself
                        // when it has no parent.
                        topicItem = new TopicItemViewModel(this.ErrorManagerEvents, this.Parent ?? this, this.EventSource, this._bootstrapperManager, feature);
                    }

                    // A reused item is made visible again even though it is not appended.
                    topicItem.IsVisible = true;
                    // An item found through FindTopicItem, or one whose UniqueId is already listed,
                    // is not appended a second time.
                    if (!this.TopicItemList.Contains(topicItem) && !this.TopicListContainsFeature(feature.UniqueId))
                    {
                        this.AddTopicItemToList(topicItem);
                    }
                }
                else
                {
                    this.AddItem(feature.Features);
                }
            }
        }

        private void AddTopicItemToList(TopicItemViewModel topicItemViewModel)
        {
                this.TopicItemList.Add(topicItemViewModel);           
        }
        
        private bool TopicListContainsFeature(string uniqueId)
        {
            bool result = false;

            foreach (TopicItemViewModel item in this.TopicItemList)
            {
                if (item.UniqueId == uniqueId)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Recursion step for feature groups; an empty child list adds nothing.
        /// </summary>
        private void AddItem(List<Feature> featureList)
        {
            foreach (Feature feature in featureList)
            {
                this.AddItem(feature);
            }
        }

        private void RegisterEvents(Feature feature)
        {
            // The handler captures the constructor's feature, and nothing in this class
            // unsubscribes it.
            CurrentUiCulture.ThreadCultureChanged += (sender, info) =>
            {
                string topic = feature.GetComponentTopicLabel(CurrentUiCulture.CurrentThreadUiCulture);
                string topicId = feature.GetComponentTopicId();

                // An empty label leaves both Topic and TopicId unchanged, even if the id is
                // different.
                if (!string.IsNullOrEmpty(topic))
                {
                    this.TopicId = topicId;
                    this.Topic = topic;
                }
            };
        }
    }
}
