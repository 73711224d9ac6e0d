/*
 * The constructor copies title, id and starting active state from the Package and subscribes to
 * its PropertyChanged, all before any children exist. CreateChildren then adds one
 * FeatureViewModel per available feature, and each of those builds its own subtree first. Install
 * and Uninstall run the base step, then the package step, with log lines around both. Questions
 * about whether a component is vital are passed on to the package.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree
{
    /// <summary>
    /// Tree node for a package with its available features as children; Install and Uninstall
    /// reach the model unless the change came from the model itself.
    /// </summary>
    public class PackageViewModel : UseCasesTreeItem
    {
        #region fields

        private readonly Package _package;

        private ProductRelease _productRelease;

        /// <summary>
        /// True only inside OnActivityChanged; it is cleared in a finally block, so an exception
        /// while setting IsActive cannot leave it set.
        /// </summary>
        private bool _updatingFromModel;
        
        #endregion


        #region constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PackageViewModel(IErrorManagerEvents errorManagerEvents, UseCasesTreeItem parent, Package package,
            ProductRelease productRelease) : base(errorManagerEvents, parent)
        {
            _productRelease = productRelease;

            IsExpanded = true;

            // With a null package the node keeps no model and gets no title, id or subscription.
            if (package != null)
            {
                _package = package;

                Title = _package.Title;

                Id = _package.UniqueId;

                // An installed package starts checked even when the model has it inactive.
                IsActive = _package.Installed || _package.IsActive;

                _package.PropertyChanged += OnActivityChanged;
            }
        }

        #endregion


        public override string ToString()
        {
            return $"[PackageViewModel: Id: {Id} IsActive: {IsActive} DisplayName: {DisplayName} AObjectId: {AObjectId}]";
        }

        #region override


        protected override void Install()
        {
            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Before base.Install this: {this}");

            base.Install();

            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Install this: {this}");

            // Skipped when the change came from OnActivityChanged, so the package is not told
            // about its own update.
            if (!_updatingFromModel)
                _package.Install();
            
            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After _package.Install this: {this}");
        }


        protected override void Uninstall()
        {
            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Before base.Uninstall this: {this}");

            base.Uninstall();

            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After base.Uninstall this: {this}");

            // Same rule as in Install: a change that comes from the model is not sent back.
            if (!_updatingFromModel)
                _package.Uninstall();

            WixLogger.Debug(this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"After _package.Uninstall this: {this}");
        }


        /// <summary>
        /// Packages answer this from the model by component id, while feature nodes always answer
        /// false.
        /// </summary>
        protected override Boolean IsComponentVital(String id)
        {
            return _package.IsComponentVital(id);
        }


        /// <summary>
        /// Only features that report IsAvailable get nodes, added in the package's order. Children
        /// is notified by hand because it is merged, not assigned.
        /// </summary>
        public override void CreateChildren()
        {
            UseCasesTreeItem item;

            var mainItems = new List<UseCasesTreeItem>();

            foreach (var feature in _package.Features)
            {
                if (feature.IsAvailable())
                {
                    item = new FeatureViewModel(ErrorManagerEvents, this, feature, _productRelease);
                    item.CreateChildren();
                    mainItems.Add(item);
                }
            }

            // Merge components .
            ListHelper.MergeLists(Children, mainItems);

            OnPropertyChanged("Children");

            base.CreateChildren();
        }


        /// <summary>
        /// Mirrors the model's active state; while updating from the model, Install and Uninstall
        /// do not call back into the model.
        /// </summary>
        private void OnActivityChanged(object sender, PropertyChangedEventArgs e)
        {
            // Three checks: the change is to IsActive, the node differs from the model, and no
            // update is already running, so a nested event cannot start a second update.
            if (e.PropertyName == "IsActive" && IsActive != _package.IsActive && !_updatingFromModel)
            {
                _updatingFromModel = true;
                try
                {
                    IsActive = _package.IsActive;
                }
                finally
                {
                    _updatingFromModel = false;
                }
            }
        }
        #endregion
    }
}
