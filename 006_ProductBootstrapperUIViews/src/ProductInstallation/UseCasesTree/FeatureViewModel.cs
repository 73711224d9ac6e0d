/*
 * Shows a product feature as a node in the installation tree. The constructor looks up the
 * feature's reference in the product release, copies title, id and starting active state from the
 * Feature, and subscribes to its PropertyChanged. Later IsActive changes in the model are copied
 * into the node while _internalUpdate is set. Install and Uninstall pass a UI change on to the
 * Feature only when that flag is clear. CreateChildren builds nested feature nodes recursively and
 * merges the vital ones into Children ahead of the rest.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Model;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree
{
    public class FeatureViewModel : UseCasesTreeItem
    {
        #region fields

        private Feature _feature;

        /// <summary>
        /// This feature's reference in the product release, or null when none was found; IsVital
        /// reads it.
        /// </summary>
        private FeatureRef _featureRef;

        /// <summary>
        /// Set only while OnActivityChanged copies the model's IsActive into this node.
        /// </summary>
        private Boolean _internalUpdate;

        private ProductRelease _productRelease;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FeatureViewModel(IErrorManagerEvents errorManagerEvents, UseCasesTreeItem parent, 
            Feature feature, ProductRelease productRelease) : base(errorManagerEvents, parent)
        {
            _productRelease = productRelease;

            // feature must not be null: its UniqueId is read here, before InitFeature does its
            // null check.
            _featureRef = _productRelease.FindFeatureRef(feature.UniqueId);

            IsExpanded = true;
         
            InitFeature(feature);

            RegisterEvents();
        }

        /// <summary>
        /// Acts only on IsActive changes whose new value differs from the node's current state;
        /// when the values already match, nothing happens.
        /// </summary>
        private void OnActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActive")
            {
                if (sender is Feature feature)
                {
                    var active = IsActive;

                    var modified = feature.IsActive;

                    if (active != modified)
                    {
                        _internalUpdate = true;

                        WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Change IsActive to {modified} this: " + this);

                        // sender is always _feature, the only object subscribed to this handler,
                        // so this reads the same value as modified.
                        IsActive = _feature.IsActive;

                        _internalUpdate = false;
                    }
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return $"[FeatureViewModel: Id: {Id} IsActive: {IsActive} DisplayName: {DisplayName} AObjectId: {AObjectId}]";
        }


        /// <summary>
        /// Taken from the feature's reference; it is false, and a debug line is logged, when no
        /// reference was found.
        /// </summary>
        public bool IsVital
        {
            get
            {
                var value = false;

                if (_featureRef != null)
                {
                    value = _featureRef.Vital;
                }
                else
                {
                    WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, " NULL EXCEPTION exception.");
                }

                return value;
            }
        }

        #region init properties

        private void RegisterEvents()
        {
            if (_feature != null)
            {
                _feature.PropertyChanged += OnActivityChanged;
            }
        }


        private void InitFeature(Feature feature)
        {
            if (feature != null)
            {
                _feature = feature;

                Title = _feature.Title;

                Id = _feature.UniqueId;

                // An installed feature starts checked even when the model has it inactive.
                IsActive = _feature.Installed || _feature.IsActive;
            }
        }
        #endregion


        #region override

        /// <summary>
        /// Install all the components linked from this feature.
        /// </summary>
        protected override void Install()
        {
           WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Before base.Install this: {this}");

            base.Install();
           
           // Install and Uninstall do not call the model during an internal update.
           if (!_internalUpdate)
           {
               WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Install calling model.Install begin this: {this}");

               _feature.Install();

               WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Install calling model.Install end this: {this}");
           }
           else
           {
               WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Install not calling model.Install (is internal update) this: {this}");
           }
        }


        /// <summary>
        /// Uninstall all the activated components linked from this feature.
        /// </summary>
        protected override void Uninstall()
        {
            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Before base.Uninstall this: {this}");

            base.Uninstall();

            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Uninstall this: {this}");

            // Skipped during an internal update, as in Install.
            if (!_internalUpdate)
            {
                _feature.Uninstall();
            }

            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After _feature.Uninstall this: {this}");
        }


        /// <summary>
        /// Feature nodes report no component as vital, whatever the id; PackageViewModel asks its
        /// package instead.
        /// </summary>
        protected override Boolean IsComponentVital(String id)
        {
            return false;
        }


        public override void CreateChildren()
        {
            // Children are split by the reference's Vital flag so that vital nodes are merged into
            // Children before the rest.
            var vitalItems = new List<UseCasesTreeItem>();

            var otherItems = new List<UseCasesTreeItem>();

            foreach (FeatureRef componentRef in _feature.FeatureRefs)
            {
                // Nested references whose entity is not a Feature are skipped.
                var component = componentRef.ComponentEntity as Feature;

                if (component != null)
                {
                    var item = new FeatureViewModel(ErrorManagerEvents, this, component, this._productRelease);
                    item.CreateChildren();

                    if (componentRef.Vital)
                    {
                        vitalItems.Add(item);
                    }
                    else
                    {
                        otherItems.Add(item);
                    }
                }
            }

            // Merge components .
            ListHelper.MergeLists(Children, vitalItems);

            ListHelper.MergeLists(Children, otherItems);

            // Raised by hand, because Children is changed through MergeLists and not by
            // assignment.
            OnPropertyChanged("Children");

            base.CreateChildren();
        }

        #endregion

    }
}
