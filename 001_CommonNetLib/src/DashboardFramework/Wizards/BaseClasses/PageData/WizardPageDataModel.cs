/*
 * Holds a wizard's page groups and passes shared resources and lifecycle calls down to each of
 * them. InitAxis and InitParameterDictionary store the axis and parameter dictionary and push them
 * to the groups already added, while AddPageGroup gives a new group the current axis, dictionary
 * and device info. Initialize wires each group and forwards every group's page count change as
 * PageGroupItemChanged. Show, Hide and Release are applied to every group in list order.
 */
using System;
using System.Collections.Generic;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Events;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData
{
    public class WizardPageDataModel : ModelBase
    {
        #region Events
        public event EventHandler<PageGroupItemEventArgs> PageGroupItemChanged;
        protected virtual void OnPageGroupItemChanged(PageGroupItemEventArgs e)
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // test and the call cannot cause a null invocation.
            EventHandler<PageGroupItemEventArgs> handler = PageGroupItemChanged;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        #region PageGroup
        private List<WizardPageGroupViewModel> _pageGroupItems;
        public List<WizardPageGroupViewModel> PageGroupItems
        {
            get
            {
                // Created on first access, so the list is never null, and callers can iterate or
                // add without checking.
                return _pageGroupItems ?? (_pageGroupItems = new List<WizardPageGroupViewModel>());
            }
        }
        #endregion

        private AxisProxy _axis;
        protected AxisProxy Axis
        {
            get
            {
                return _axis;
            }
        }

        private ParameterDictionaryProxy _parameterDictionary;
        private ParameterDictionaryProxy ParameterDictionary
        {
            get
            {
                return _parameterDictionary;
            }
        }

        private IWizardDeviceInfos _wizardDeviceInfos;
        private IWizardDeviceInfos WizardDeviceInfos
        {
            // Built on first use through the overridable factory and then reused. It captures
            // whatever Axis holds at that moment, so a later InitAxis does not reach it.
            get { return _wizardDeviceInfos ?? (_wizardDeviceInfos = CreateWizardDeviceInfos()); }
        }

        public virtual bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;
            // Every group is initialized even after an earlier one fails; the result is true only
            // if all groups succeed, and it is true for an empty list.
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                group.Axis = _axis;
                group.InitParameterDictionary(_parameterDictionary);
                // Each call to Initialize adds another subscription per group. A sender that is
                // not a WizardPageGroupViewModel is forwarded as a null PageGroupItem.
                group.PagesItemsCountChanged += (sender, args) => OnPageGroupItemChanged(new PageGroupItemEventArgs { PageGroupItem = sender as WizardPageGroupViewModel });

                if (!group.Initialize(source, mode))
                {
                    success = false;
                }
            }

            return success;
        }

        public virtual bool Release(UiElementInitializeMode mode)
        {
            bool success = true;
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                // Passes this model as the source, and, as in Initialize, keeps releasing the
                // remaining groups after a failure.
                if (!group.Release(this, mode))
                {
                    success = false;
                }
            }

            return success;
        }

        public void InitAxis(AxisProxy axis)
        {
            _axis = axis;
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                group.InitAxis(axis);
            }
        }

        public void InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            _parameterDictionary = parameterDictionary;
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                group.InitParameterDictionary(parameterDictionary);
            }
        }

        protected virtual void AddPageGroup(WizardPageGroupViewModel pageGroup)
        {
            // These values are copied at the moment of adding, so the axis and dictionary should
            // be set before groups are added, or be pushed again later with the Init methods.
            pageGroup.Axis = Axis;
            pageGroup.ParameterDictionary = ParameterDictionary;
            pageGroup.WizardDeviceInfos = WizardDeviceInfos;

            PageGroupItems.Add(pageGroup);
        }

        public void Show()
        {
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                group.Show();
            }
        }

        public void Hide()
        {
            foreach (WizardPageGroupViewModel group in PageGroupItems)
            {
                group.Hide();
            }
        }

        /// <summary>
        /// Override this to supply custom device info; it is called at most once, when the first
        /// group is added.
        /// </summary>
        protected virtual IWizardDeviceInfos CreateWizardDeviceInfos()
        {
            return new WizardDeviceInfos(Axis);
        }
    }
}
