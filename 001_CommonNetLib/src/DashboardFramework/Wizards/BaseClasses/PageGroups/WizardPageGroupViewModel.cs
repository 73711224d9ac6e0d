/*
 * Holds one group of wizard pages and feeds them the shared context they need. The axis proxy, the
 * parameter dictionary and the device-info object are stored here and copied into every page, and
 * each page then copies them into its own sub pages. Pages enter through AddPage, which hands over
 * the context the group holds at that moment. Initialize later re-pushes the context, initializes
 * each page in list order and drops the pages that fail, announcing the shrink through
 * PagesItemsCountChanged. Setting the context after pages exist also reaches them, because the
 * setters and Init methods loop over PageItems.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups
{
    public class WizardPageGroupViewModel : UiElementViewModel
    {
        #region Private member variables.
        //------------------------------------------------------------------------------
        private List<WizardPageViewModel> _pageItems;
        private AxisProxy _axis;
        private ParameterDictionaryProxy _parameterDictionary;
        private IWizardDeviceInfos _wizardDeviceInfos;
        #endregion

        //------------------------------------------------------------------------------
        #region Public properties.
        //------------------------------------------------------------------------------
        public AxisProxy Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
                OnPropertyChanged("Axis");
            }
        }

        /// <summary>
        /// Unlike the page-level AxisInfo, this yields null when no axis has been set.
        /// </summary>
        public IAxisInfo AxisInfo => Axis?.AxisInfo;

        public ParameterDictionaryProxy ParameterDictionary
        {
            get { return _parameterDictionary; }
            set
            {
                _parameterDictionary = value;
                OnPropertyChanged("ParameterDictionary");
            }
        }

        public IWizardDeviceInfos WizardDeviceInfos
        {
            get { return _wizardDeviceInfos; }
            set
            {
                // Stores the value and pushes it into every current page, whose own setter passes
                // it on to its sub pages; no change notification is raised here.
                _wizardDeviceInfos = value;
                foreach (var pageItem in PageItems)
                {
                    pageItem.WizardDeviceInfos = value;
                }
            }
        }

        public List<WizardPageViewModel> PageItems
        {
            // Created lazily on first read, so the getter never returns null and loops over an
            // empty group simply do nothing.
            get { return _pageItems ?? (_pageItems = new List<WizardPageViewModel>()); }
        }

        /// <summary>
        /// In this class it is raised only from Initialize, once, after pages that failed to
        /// initialize have been removed; AddPage does not raise it.
        /// </summary>
        public event EventHandler PagesItemsCountChanged;
        #endregion
        
        //------------------------------------------------------------------------------
        #region Public methods and events.
        //------------------------------------------------------------------------------
        public WizardPageGroupViewModel() : base("WizardPageGroupViewModel")
        {
        }
        
        public WizardPageGroupViewModel(string uniqueId) : base(uniqueId)
        {
        }
        
        protected virtual void OnPagesItemsCountChanged()
        {
            PagesItemsCountChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        /// <param name="source">Newly initialized source on which this object was initialized.</param>
        /// <param name="mode">Initialization mode.</param>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Failing pages are collected first and removed after the loop, because removing from
            // a List<T> while it is being enumerated throws InvalidOperationException.
            List<WizardPageViewModel> itemsToRemove = new List<WizardPageViewModel>();
            foreach (var page in PageItems)
            {
                // The context is pushed again right before each page initializes, so a page sees
                // the group's current values even if they changed after AddPage.
                page.InitAxis(Axis);
                page.InitParameterDictionary(ParameterDictionary);
                if (!page.Initialize(source, mode))
                {
                    itemsToRemove.Add(page);
                }
            }

            foreach (var item in itemsToRemove)
            {
                PageItems.Remove(item);
            }

            // Fires once per call, not once per removed page; when nothing failed, nothing is
            // raised.
            if (itemsToRemove.Count > 0)
            {
                OnPagesItemsCountChanged();
            }
            // The base initialization runs last, after pruning, and its result is the one
            // returned; failing pages do not make the group fail.
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Add page representation.
        /// </summary>
        protected virtual void AddPage(WizardPageViewModel page)
        {
            // A page added before the axis is set receives null here and gets the real axis later
            // through InitAxis or Initialize.
            page.InitAxis(Axis);
            page.InitParameterDictionary(ParameterDictionary);
            page.WizardDeviceInfos = WizardDeviceInfos;
            PageItems.Add(page);
        }

        public void InitAxis(AxisProxy axis)
        {
            Axis = axis;
            foreach (var page in PageItems)
            {
                page.InitAxis(axis);
            }
        }

        public void InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            ParameterDictionary = parameterDictionary;
            foreach (var page in PageItems)
            {
                page.InitParameterDictionary(parameterDictionary);
            }
        }

        /// <summary>
        /// Changes only the sub pages of each page; the top-level pages keep their own
        /// IsSelectable.
        /// </summary>
        protected void MakeSubPagesSelectable(bool isSelectable)
        {
            foreach (var page in PageItems)
            {
                page.MakeSubPagesSelectable(isSelectable);
            }
        }
        //------------------------------------------------------------------------------
        #endregion
    }
}
