/*
 * Models one wizard page as a node in a tree: a page sits either in a page group or under another
 * page, and it can hold sub pages of its own. Axis and parameter-dictionary context flows downward
 * through InitAxis, InitParameterDictionary and Initialize. Expansion and enabling flow upward, so
 * expanding or enabling a page also expands or enables its ancestor pages, and disabling the last
 * enabled sub page disables the parent. State is recomputed from IsValid whenever the page is
 * shown or hidden, or IsValid changes. NextSiblingPage and PreviousSiblingPage walk the parent's
 * list to find the neighbouring enabled, selectable page for navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Infos.DeviceInfos;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages
{
    public class WizardPageViewModel : UiElementViewModel
    {
        #region Private member variables.
        //------------------------------------------------------------------------------
        private List<WizardPageViewModel> _subPageItems;
        /// <summary>
        /// Starts true, so a page that never gets sub pages keeps reporting expanded and therefore
        /// still expands its ancestors whenever IsExpanded is set on it.
        /// </summary>
        private bool _isExpanded = true;
        private bool _isSelected = false;
        private bool _isSelectable = true;
        private bool _isStateIconVisible = true;
        /// <summary>
        /// Can be switched to false by the IsEnabled getter as well as by the setter.
        /// </summary>
        private bool _isEnabled = true;
        private WizardPageState _pageState;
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
        /// Never returns null: without an axis, each read builds a new DeviceAxisInfo, so two reads
        /// return different objects.
        /// </summary>
        public IAxisInfo AxisInfo => Axis?.AxisInfo ?? new DeviceAxisInfo(1, string.Empty);
        
        public ParameterDictionaryProxy ParameterDictionary
        {
            get { return _parameterDictionary; }
            // Unlike Axis, assigning this raises no change notification.
            set { _parameterDictionary = value; }
        }

        public IWizardDeviceInfos WizardDeviceInfos
        {
            get { return _wizardDeviceInfos; }
            set
            {
                // Pushes the value to every direct sub page, whose setter pushes it further down,
                // so the whole subtree ends up sharing one instance.
                _wizardDeviceInfos = value;
                foreach (var subPage in SubPageItems)
                {
                    subPage.WizardDeviceInfos = value;
                }
            }
        }

        public WizardPageState State
        {
            get { return _pageState; }
            // Only this class and its subclasses can write the state; within this class
            // UpdateState is the writer.
            protected set
            {
                _pageState = value;
                OnPropertyChanged("State");
            }
        }

        public bool IsStateIconVisible
        {
            get { return _isStateIconVisible; }
            set
            {
                _isStateIconVisible = value;
                OnPropertyChanged(nameof(IsStateIconVisible));
            }
        }

        public bool HasSubPages
        {
            // Reading SubPageItems creates the empty list on first use, so a page that never got
            // sub pages simply reports false.
            get { return SubPageItems.Count > 0; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // A page without sub pages ignores the new value, so its _isExpanded stays at its
                // initial true.
                if (value != _isExpanded && HasSubPages)
                {
                    _isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }
                // Expand all parent items.
                if (_isExpanded && Parent is WizardPageViewModel parent)
                {
                    // Setting the parent's property runs this same setter on it, so the request
                    // climbs page by page until the parent is a group or missing. It also runs
                    // when the value did not change, so even setting false on a leaf expands every
                    // ancestor page.
                    parent.IsExpanded = true;
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    // Selecting a non-selectable page leaves the field false but still raises the
                    // notification below, so bindings read false back.
                    if (value && !IsSelectable)
                    {
                        _isSelected = false;
                    }
                    else
                    {
                        _isSelected = value;
                    }
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsSelectable
        {
            get { return _isSelectable; }
            set
            {
                if (value != _isSelectable)
                {
                    _isSelectable = value;
                    OnPropertyChanged(nameof(IsSelectable));
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                // A page that has sub pages but none of them enabled is switched to false here,
                // without a change notification. Each sub page's getter applies the same check to
                // its own children, so the test recurses down the tree.
                if (_isEnabled)
                {
                    if (!IsAnySubPageEnabled())
                    {
                        _isEnabled = false;
                    }
                }
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    // Example: a parent with sub pages A and B. Disabling A leaves the parent
                    // enabled because B still is; disabling B then sets the parent to false;
                    // re-enabling A sets it back to true through EnableParent. Both paths go
                    // through the parent's own setter and so keep climbing.
                    if (_isEnabled)
                    {
                        // Parent must be enabled when modify this item.
                        EnableParent();
                    }
                    else
                    {
                        // Disable parent when all sub pages disable.
                        CheckParentEnableState();
                    }
                    // Any notifications from ancestor pages are raised before this page's own.
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }

        public List<WizardPageViewModel> SubPageItems
        {
            // Created lazily, so the getter never returns null.
            get { return _subPageItems ?? (_subPageItems = new List<WizardPageViewModel>()); }
        }

        /// <summary>
        /// Get next/previous page only for same hierarchy level, except have no next page in this hierarchy level.
        /// </summary>
        public WizardPageViewModel NextSiblingPage
        {
            get
            {
                // Stays null when the parent is neither a page nor a group, or when no later
                // candidate exists.
                WizardPageViewModel next = null;

                // If page is sub-page.
                if (Parent is WizardPageViewModel parentPage)
                {
                    bool isFound = false;
                    foreach (WizardPageViewModel pageItem in parentPage.SubPageItems)
                    {
                        // isFound is set only after the candidate test, so this page itself is
                        // never returned and only later pages count.
                        if (isFound && pageItem.IsSelectable && pageItem.IsEnabled)
                        {
                            next = pageItem;
                            break;
                        }
                        if (pageItem == this)
                        {
                            isFound = true;
                        }
                    }
                }
                else if (Parent is WizardPageGroupViewModel parentSection)
                {
                    // If page is independent page.
                    bool isFound = false;
                    foreach (WizardPageViewModel pageItem in parentSection.PageItems)
                    {
                        if (isFound && pageItem.IsSelectable && pageItem.IsEnabled)
                        {
                            next = pageItem;
                            break;
                        }

                        // In a group, a later page that is enabled but not selectable is not
                        // skipped: its first enabled, selectable sub page is returned, and the
                        // search stops there even if that lookup gives null. Example: with pages
                        // [this, P2 enabled but not selectable, holding S1 disabled and S2
                        // enabled], the result is S2.
                        if (isFound && pageItem.IsEnabled)
                        {
                            next = pageItem.GetFirstSubPage();
                            break;
                        }

                        if (pageItem == this)
                        {
                            isFound = true;
                        }
                    }
                }

                return next;
            }
        }

        /// <summary>
        /// Get next/previous page only for same hierarchy level, except have no next page in this hierarchy level.
        /// </summary>
        public WizardPageViewModel PreviousSiblingPage
        {
            get
            {
                // Scans from the start up to this page and keeps the last qualifying item, which
                // gives the nearest earlier one.
                WizardPageViewModel previous = null;
                
                // If page is sub-page.
                if (Parent is WizardPageViewModel parentPage)
                {
                    foreach (WizardPageViewModel pageItem in parentPage.SubPageItems)
                    {
                        if (pageItem != this && pageItem.IsSelectable && pageItem.IsEnabled)
                        {
                            previous = pageItem;
                        }
                        else if (pageItem == this)
                        {
                            break;
                        }
                    }
                }
                else if (Parent is WizardPageGroupViewModel parentSection)
                {
                    // If page is independent page.
                    foreach (WizardPageViewModel pageItem in parentSection.PageItems)
                    {
                        if (pageItem != this && pageItem.IsSelectable && pageItem.IsEnabled)
                        {
                            previous = pageItem;
                        }
                        else if (pageItem == this)
                        {
                            break;
                        }
                        else if (pageItem.IsEnabled)
                        {
                            // Reached only for an earlier page that is enabled but not selectable.
                            // Its last enabled, selectable sub page replaces any earlier
                            // candidate, and a null result overwrites it as well.
                            previous = pageItem.GetLastSubPage();
                        }
                    }
                }

                return previous;
            }
        }
        //------------------------------------------------------------------------------
        #endregion
        
        //------------------------------------------------------------------------------
        #region Public methods and events.
        //------------------------------------------------------------------------------
        public WizardPageViewModel() : base("WizardPageViewModel")
        {
            // Marks the page as visible after a Minimized initialization; OnInitialized acts on
            // that mark.
            SetAfterInitVisibility(UiElementInitializeMode.Minimized, true);
            Initialized += OnInitialized;
        }

        private void OnInitialized(object sender, UiElementInitializeEventArgs e)
        {
            // Only a Minimized initialization can show the page from here.
            if (e.Mode != UiElementInitializeMode.Minimized)
            {
                return;
            }

            // The page is shown when it is marked visible after init, or when it is both
            // selectable and currently selected; otherwise nothing happens.
            if (!IsVisibleAfterInit(e.Mode) && (!IsSelectable || !IsSelected))
            {
                return;
            }

            // Show must run on the GUI thread. When initialization came from the startup thread,
            // the call is marshalled to its application dispatcher, and Invoke blocks until Show
            // has finished. With any other source, Show is called directly on the current thread.
            if (e.Source is UiElementStartupThread thread)
            {
                var dispatcher = thread.ApplicationDispatcher;
                if (dispatcher.CheckAccess())
                {
                    Show();
                }
                else
                {
                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => Show()));
                }
            }
            else
            {
                Show();
            }
        }
        
        /// <summary>
        /// Only IsValid changes are handled. The State change that UpdateState raises is ignored
        /// here, so no loop arises.
        /// </summary>
        private void PagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsValid))
            {
                UpdateState();
            }
        }

        public void InitAxis(AxisProxy axis)
        {
            Axis = axis;
            // Assigns Axis directly on the direct sub pages rather than calling their InitAxis, so
            // deeper levels get it only when Initialize later pushes _axis down one level at a
            // time.
            foreach (var subPage in SubPageItems)
            {
                subPage.Axis = axis;
            }
        }

        public void InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            ParameterDictionary = parameterDictionary;
            foreach (var subPage in SubPageItems)
            {
                subPage.ParameterDictionary = parameterDictionary;
            }
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        /// <param name="source">Newly initialized source on which this object was initialized.</param>
        /// <param name="mode">Initialization mode.</param>
        /// <returns>True if initialize completed.</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            List<WizardPageViewModel> itemsToRemove = new List<WizardPageViewModel>();
            foreach (var subPage in SubPageItems)
            {
                // Context is copied into each sub page just before it initializes, so every level
                // receives it as the initialization recurses down.
                subPage.Axis = _axis;
                subPage.ParameterDictionary = _parameterDictionary;
                if (!subPage.Initialize(source, mode))
                {
                    itemsToRemove.Add(subPage);
                }
            }

            // Removal happens after the loop, because changing a List<T> during enumeration
            // throws.
            foreach (var item in itemsToRemove)
            {
                SubPageItems.Remove(item);
            }

            if (itemsToRemove.Count > 0)
            {
                // SubPageItems is a plain list, so this notification is the only signal that pages
                // vanished; it fires once, however many were removed.
                OnPropertyChanged("SubPageItems");
            }
            
            // Attached before the base initialization runs, so any IsValid change raised during it
            // already updates State.
            PropertyChanged += PagePropertyChanged;
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Releases the object.
        /// </summary>
        /// <param name="source">Source that calls for release the object.</param>
        /// <param name="mode">Release mode.</param>
        /// <returns>True if release completed.</returns>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Only a Minimized release detaches the IsValid handler; other modes leave it
            // attached.
            if (mode == UiElementInitializeMode.Minimized)
            {
                PropertyChanged -= PagePropertyChanged;
            }
            return base.Release(source, mode);
        }

        /// <summary>
        /// Add sub page representation.
        /// </summary>
        protected virtual void AddSubPage(WizardPageViewModel subPage)
        {
            // Null is ignored. Only the device-info object is handed over here; Axis and
            // ParameterDictionary reach the new sub page later through InitAxis,
            // InitParameterDictionary or Initialize.
            if (subPage == null)
            {
                return;
            }

            subPage.WizardDeviceInfos = WizardDeviceInfos;
            SubPageItems.Add(subPage);
        }

        /// <summary>
        /// Hide the object. This method must be called by GUI thread.
        /// </summary>
        public override bool Hide()
        {
            bool retval = base.Hide();
            // State is refreshed after the base call, whatever its result.
            UpdateState();
            return retval;
        }

        /// <summary>
        /// Show the object. This method must be called by GUI thread.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();
            // As in Hide, State is refreshed regardless of what base.Show returned.
            UpdateState();
            return result;
        }

        private void UpdateState()
        {
            // This method produces only Normal or Error; any other WizardPageState has to be set
            // by subclasses through the protected setter.
            State = IsValid ? WizardPageState.Normal : WizardPageState.Error;
        }

        private bool IsAnySubPageEnabled()
        {
            // A page without sub pages counts as having an enabled sub page, so the IsEnabled
            // getter never disables a leaf.
            bool isAnyEnabled = true;
            if (HasSubPages)
            {
                isAnyEnabled = false;
                foreach (var subPageItem in SubPageItems)
                {
                    if (subPageItem.IsEnabled)
                    {
                        isAnyEnabled = true;
                        break;
                    }
                }
            }
            return isAnyEnabled;
        }

        private void EnableParent()
        {
            // The parent is enabled only if it currently reads as disabled, and its setter then
            // re-enables the next page up in the same way.
            if (Parent is WizardPageViewModel parent && !parent.IsEnabled)
            {
                parent.IsEnabled = true;
            }
        }

        private void CheckParentEnableState()
        {
            // Disables the parent only once none of its sub pages reads as enabled; a parent that
            // is a group is left alone.
            if (Parent is WizardPageViewModel parent && !parent.IsAnySubPageEnabled())
            {
                parent.IsEnabled = false;
            }
        }

        protected bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
        {
            // Returns false with a null entry when no dictionary is set or the index and sub-index
            // pair is not found.
            bool isSuccess = false;
            if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
                if (parameterEntry != null)
                {
                    isSuccess = true;
                }
            }
            else
            {
                parameterEntry = null;
            }
            return isSuccess;
        }

        public void MakeSubPagesSelectable(bool isSelectable)
        {
            // Only direct sub pages change; deeper levels and this page's own IsSelectable stay as
            // they are.
            foreach (var subPage in SubPageItems)
            {
                subPage.IsSelectable = isSelectable;
            }
        }

        private WizardPageViewModel GetFirstSubPage()
        {
            WizardPageViewModel next = null;
            if (HasSubPages)
            {
                foreach (WizardPageViewModel page in SubPageItems)
                {
                    // Returns the first sub page in list order that is both enabled and
                    // selectable, or null.
                    if (page.IsEnabled && page.IsSelectable)
                    {
                        next = page;
                        break;
                    }
                }
            }
            return next;
        }

        private WizardPageViewModel GetLastSubPage()
        {
            WizardPageViewModel next = null;
            if (HasSubPages)
            {
                // Reversing a copy finds the last match without reordering SubPageItems itself.
                var subPagesReverse = new List<WizardPageViewModel>(SubPageItems);
                subPagesReverse.Reverse();
                foreach (WizardPageViewModel page in subPagesReverse)
                {
                    if (page.IsEnabled && page.IsSelectable)
                    {
                        next = page;
                        break;
                    }
                }
            }
            return next;
        }
        //------------------------------------------------------------------------------
        #endregion
    }
}
