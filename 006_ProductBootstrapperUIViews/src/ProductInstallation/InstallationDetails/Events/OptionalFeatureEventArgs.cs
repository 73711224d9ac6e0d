/*
 * Event data for a request to change an optional feature's activity. It holds the requesting view
 * model, whether activation or deactivation is asked, and lists of related use cases and features
 * that handlers can add to while the event is raised.
 */
using System;
using System.Collections.Generic;
using InstallerNetLib.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerNetLib.Logging;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events
{
    public class OptionalFeatureEventArgs : EventArgs
    {
        #region Members

        private List<UseCase> _relatedUseCases;
        private List<Feature> _relatedFeatures;

        #endregion

        #region Accessors

        public BaseViewModel Source { get; set; }
        public bool IsActiveRequest { get; set; }
        /// <summary>
        /// Created empty on first read, so handlers can add to it without a null check.
        /// </summary>
        public List<UseCase> RelatedUseCases => _relatedUseCases ??= new List<UseCase>();

        public List<Feature> RelatedFeatures => _relatedFeatures ??= new List<Feature>();

        #endregion

        #region Methodes

        /// <summary>
        /// Merging goes through ListHelper.MergeLists on the lazily created list; the caller's list
        /// is passed as given.
        /// </summary>
        public void AddRelatedUseCases(List<UseCase> useCases)
        {
            ListHelper.MergeLists(RelatedUseCases, useCases);
        }

        public void AddRelatedFeatures(List<Feature> features)
        {
            ListHelper.MergeLists(RelatedFeatures, features);
        }

        #endregion
    }
}
