/*
 * Tracks a wizard's active page group and active page, and moves between pages in depth-first
 * order through a tree of pages and sub-pages. Callers assign PageData, then call
 * SetDefaultSelection or ActivatePageGroup. Activating a group subscribes to property changes on
 * its pages at every depth, so user selection and enablement changes feed back into ActivatePage.
 * ActivatePage hides the old page, shows the new one and raises PageActivated, and a reentrancy
 * flag stops nested activations. The count of selectable, enabled pages is republished whenever
 * page availability or the page data changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Navigation
{
    public class WizardPageNavigator : IWizardPageNavigation, IWizardPageEvents
    {
        // prevents recursion
        private bool _lock;
        private WizardPageDataModel _pageData;

        /// <summary>
        /// Set only by ActivatePageGroup. While it is null, the published page count is zero.
        /// </summary>
        public WizardPageGroupViewModel ActivePageGroup { get; private set; }
        /// <summary>
        /// The page last accepted by ActivatePage. It was selectable and enabled when accepted and
        /// is null until the first activation.
        /// </summary>
        public WizardPageViewModel ActivePage { get; private set; }

        public WizardPageDataModel PageData
        {
            get
            {
                return _pageData;
            }
            // A null assignment is ignored and the previous model stays. Each non-null assignment
            // subscribes to that model's PageGroupItemChanged event.
            set
            {
                if (value != null)
                {
                    _pageData = value;
                    RegisterPageDataEvents();
                }
            }
        }

        public event EventHandler<GenericEventArgs<WizardPageGroupViewModel>> PageGroupActivated;
        public event EventHandler<GenericEventArgs<WizardPageViewModel>> PageActivated;

        /// <summary>
        /// Carries the number of pages in the active group, at any depth, that are both selectable
        /// and enabled.
        /// </summary>
        public event EventHandler<GenericEventArgs<int>> ActivatablePageCountChanged;

        #region C'tor

        public WizardPageNavigator()
        {
        }

        #endregion C'tor

        #region Private event handlers

        /// <summary>
        /// Subscribed on each page when it becomes active. It tests ActivePage rather than sender,
        /// so an event from a formerly active page still checks the current one. A disabled active
        /// page is left backward when nothing follows it structurally, and forward otherwise.
        /// </summary>
        private void OnActivePagePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "IsEnabled":
                    if (!ActivePage.IsEnabled)
                    {
                        // IsLastPage ignores enablement. A page followed only by disabled pages
                        // takes the forward branch, ActivateNextPage finds nothing, and the page
                        // stays active.
                        if (IsLastPage(ActivePage))
                        {
                            ActivatePreviousPage();
                        }
                        else
                        {
                            ActivateNextPage();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Subscribed on every page and sub-page of each activated group.
        /// </summary>
        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "IsEnabled":
                case "IsSelectable":
                case "SubPageItems":
                    // Any change that can alter how many pages are usable triggers a full recount
                    // of the active group.
                    OnActivatablePageCountChanged(new GenericEventArgs<int>(GetSelectablePagesCount()));
                    break;

                case "IsSelected":
                    WizardPageViewModel page = sender as WizardPageViewModel;
                    // A page selected from outside is activated. Deselection, unusable pages and
                    // the already active page are ignored. Selections made while ActivatePage runs
                    // are blocked by _lock inside ActivatePage.
                    if (page != null && page.IsSelected && page.IsEnabled && page.IsSelectable && page != ActivePage)
                    {
                        ActivatePage(page);
                    }
                    break;
            }
        }

        #endregion Private event handlers

        /// <summary>
        /// Counts group pages and their sub-pages at any depth.
        /// </summary>
        private int GetSelectablePagesCount()
        {
            int result = 0;
            if (ActivePageGroup != null)
            {
                // Example: a group with usable page A and disabled page B, where B has one usable
                // sub-page, gives 2. A counts, B does not, and B's sub-page still counts.
                foreach (WizardPageViewModel pageItem in ActivePageGroup.PageItems)
                {
                    if (pageItem.IsSelectable && pageItem.IsEnabled)
                    {
                        result++;
                    }
                    result += GetSelectableSubPagesCount(pageItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Recursive. An unusable parent does not stop its sub-pages from being counted.
        /// </summary>
        private int GetSelectableSubPagesCount(WizardPageViewModel page)
        {
            int result = 0;
            foreach (WizardPageViewModel subPageItem in page.SubPageItems)
            {
                if (subPageItem.IsSelectable && subPageItem.IsEnabled)
                {
                    result++;
                }
                result += GetSelectableSubPagesCount(subPageItem);
            }
            return result;
        }

        /// <summary>
        /// Recursive. It subscribes only the sub-pages present at the time of the call.
        /// </summary>
        private void RegisterSubPageEvents(WizardPageViewModel page)
        {
            foreach (WizardPageViewModel subPageItem in page.SubPageItems)
            {
                subPageItem.PropertyChanged += OnPagePropertyChanged;
                RegisterSubPageEvents(subPageItem);
            }
        }

        #region IWizardPageNavigation Members

        /// <summary>
        /// Only fills gaps, so an already active group or page is kept. When the first page of the
        /// first group is unusable, the next page in traversal order is tried. That page is not
        /// checked here; ActivatePage refuses it if it is unusable too, and a null next page does
        /// nothing.
        /// </summary>
        public void SetDefaultSelection()
        {
            if (PageData != null)
            {
                List<WizardPageGroupViewModel> pageGroups = PageData.PageGroupItems;
                if (pageGroups != null)
                {
                    if (ActivePageGroup == null && pageGroups.Count > 0)
                    {
                        ActivatePageGroup(pageGroups[0]);
                    }

                    if (ActivePage == null && pageGroups.Count > 0 && pageGroups[0].PageItems.Count > 0)
                    {
                        WizardPageViewModel page = pageGroups[0].PageItems[0];
                        if (!page.IsSelectable || !page.IsEnabled)
                            page = GetNextPage(page);
                        ActivatePage(page);
                    }
                }
            }
        }

        /// <summary>
        /// Indexes are zero-based. An out-of-range group index does nothing. An out-of-range page
        /// index activates the group but keeps the current page. Only IsSelectable is checked
        /// before stepping forward, and ActivatePage still refuses a disabled result.
        /// </summary>
        public void ActivatePageGroup(int pageGroup, int subPage)
        {
            if (PageData != null)
            {
                List<WizardPageGroupViewModel> pageGroups = PageData.PageGroupItems;
                if (pageGroups != null && pageGroups.Count > 0 && pageGroup >= 0 && pageGroups.Count > pageGroup)
                {
                    ActivatePageGroup(pageGroups[pageGroup]);

                    if (subPage >= 0 && pageGroups[pageGroup].PageItems.Count > subPage)
                    {
                        WizardPageViewModel page = pageGroups[pageGroup].PageItems[subPage];
                        if (!page.IsSelectable)
                            page = GetNextPage(page);
                        ActivatePage(page);
                    }
                }
            }
        }

        /// <summary>
        /// Does not change the active page. Subscriptions are added on every call and none are
        /// removed here, so activating the same group again subscribes its pages again.
        /// </summary>
        public void ActivatePageGroup(WizardPageGroupViewModel pageGroup)
        {
            if (pageGroup != null)
            {
                ActivePageGroup = pageGroup;

                // Register page events
                foreach (var pageItem in pageGroup.PageItems)
                {
                    pageItem.PropertyChanged += OnPagePropertyChanged;

                    // Register subpage events
                    RegisterSubPageEvents(pageItem);
                }

                OnPageGroupActivated(new GenericEventArgs<WizardPageGroupViewModel>(pageGroup));
            }
        }

        /// <summary>
        /// Ignored for null, for the page that is already active, and while another activation is
        /// running. An unusable page is refused: its IsSelected is reset and the active page is
        /// marked selected again, which returns a rejected UI selection to the current page.
        /// </summary>
        public void ActivatePage(WizardPageViewModel page)
        {
            WizardPageViewModel oldPage = ActivePage;
            if (page != null && oldPage != page && !_lock)
            {
                // Set before any IsSelected write, because those writes raise PropertyChanged into
                // the handlers, which can call back into ActivatePage.
                _lock = true;

                if (page.IsSelectable && page.IsEnabled)
                {
                    if (oldPage != null)
                    {
                        // Hide and Show run only on pages already initialized in Minimized mode.
                        // IsSelected is always cleared.
                        oldPage.IsSelected = false;
                        if (oldPage.IsInitialized(UiElementInitializeMode.Minimized))
                        {
                            oldPage.Hide();
                        }
                    }

                    // Set new page
                    ActivePage = page;
                    ActivePage.IsSelected = true;
                    // Added each time a page becomes active and not removed when the page stops
                    // being active.
                    ActivePage.PropertyChanged += OnActivePagePropertyChanged;
                    if (ActivePage.IsInitialized(UiElementInitializeMode.Minimized))
                    {
                        ActivePage.Show();
                    }

                    // Raised after Show has run on the new page.
                    OnPageActivated(new GenericEventArgs<WizardPageViewModel>(page));
                }
                else
                {
                    page.IsSelected = false;
                    if (ActivePage != null)
                    {
                        ActivePage.IsSelected = true;
                    }
                }

                // Reset only on normal completion. If Hide, Show or a PageActivated handler
                // throws, the flag stays set and later calls are ignored.
                _lock = false;
            }
        }

        /// <summary>
        /// Returns false at the first usable page. GetPreviousPage already skips unusable pages, so
        /// no loop is needed here.
        /// </summary>
        public bool ActivatePreviousPage()
        {
            bool result = false;
            WizardPageViewModel page = GetPreviousPage(ActivePage);

            if (page != null)
            {
                ActivatePage(page);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Depth-first successor that ignores IsEnabled. It returns the first sub-page if that
        /// sub-page is selectable, else the next sibling, else the nearest ancestor's next sibling,
        /// and null after the last page. An unselectable first sub-page skips that page's whole
        /// subtree. Example: A with sub-pages A1 and A2, followed by B, gives A→A1, A1→A2, and A2→B
        /// via A.
        /// </summary>
        public WizardPageViewModel GetNextPage(WizardPageViewModel page)
        {
            if (page != null)
            {
                if (page.SubPageItems.Count > 0 && page.SubPageItems[0].IsSelectable)
                    return page.SubPageItems[0];   // First SubPage
                if (page.NextSiblingPage != null)
                    return page.NextSiblingPage;   // Next SiblingPage
                else
                {
                    // Search next sibling from top
                    WizardPageViewModel topPage = page;
                    // Climbs through parents until one has a next sibling. A Parent that is not a
                    // WizardPageViewModel ends the walk and means there is no next page.
                    while (true)
                    {
                        var parentPage = topPage.Parent as WizardPageViewModel;
                        if (parentPage == null)
                            return null;  // Last Page
                        if (parentPage.NextSiblingPage != null)
                            return parentPage.NextSiblingPage;   // Next SiblingPage
                        topPage = parentPage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetNextPage. A sub-page with no usable sibling before it goes back to its
        /// parent. Any other page goes to the deepest last descendant of the previous usable sibling.
        /// </summary>
        public WizardPageViewModel GetPreviousPage(WizardPageViewModel page)
        {
            WizardPageViewModel prevPage = null;

            if (page != null)
            {
                var parentPage = page.Parent as WizardPageViewModel;
                // This shortcut applies only when the parent is usable. An unusable parent falls
                // through to the sibling search below.
                if (parentPage != null && parentPage is WizardPageViewModel &&
                    parentPage.SubPageItems.Count > 0 &&
                    page.PreviousSiblingPage == null &&
                    parentPage.IsSelectable && parentPage.IsEnabled)   // First usable SubPage
                    return parentPage;

                // Example with A (sub-pages A1, A2) followed by B: from B the sibling A is found
                // and the descent reaches A2. A2 goes to A1, and A1 goes to A through the rule
                // above.
                prevPage = page;
                do
                {
                    WizardPageViewModel previousSiblingPage = prevPage.PreviousSiblingPage;
                    if (previousSiblingPage != null)
                    {
                        prevPage = previousSiblingPage;   // Previous SiblingPage
                        // If the sibling is unusable, the descent below or the check after it
                        // moves on to a usable page.
                        break;
                    }
                    // With no earlier sibling, the walk climbs and looks for the parent's earlier
                    // sibling, so the parent itself is skipped here. Climbing past the top leaves
                    // null, meaning no previous page.
                    prevPage = prevPage.Parent as WizardPageViewModel;
                }
                while (prevPage != null);


                // Descends through last sub-pages while each one is usable, reaching the page just
                // before in depth-first order. An unusable last sub-page stops the descent at its
                // parent.
                if (prevPage != null && prevPage.SubPageItems.Count > 0)  // Search last SubPage
                {
                    WizardPageViewModel lastSubPageItem = prevPage.SubPageItems[prevPage.SubPageItems.Count - 1];
                    // The loop ends when the reached page has no sub-pages. lastSubPageItem is
                    // refreshed only when more sub-pages remain to check.
                    while (prevPage.SubPageItems.Count > 0 && lastSubPageItem.IsSelectable && lastSubPageItem.IsEnabled)
                    {
                        prevPage = prevPage.SubPageItems[prevPage.SubPageItems.Count - 1];
                        if (prevPage.SubPageItems.Count > 0)
                        {
                            lastSubPageItem = prevPage.SubPageItems[prevPage.SubPageItems.Count - 1];
                        }
                    }
                }
            }

            // An unusable candidate continues the search backward from itself. Example: for
            // top-level pages X, Y, Z with Y disabled, Z finds Y, which fails here, and
            // GetPreviousPage(Y) returns X.
            if (prevPage != null && (!prevPage.IsSelectable || !prevPage.IsEnabled))
                prevPage = GetPreviousPage(prevPage);

            return prevPage;
        }

        /// <summary>
        /// GetNextPage does not check IsEnabled, so the loop skips unusable pages. It returns false
        /// and leaves the active page unchanged when no usable page follows.
        /// </summary>
        public bool ActivateNextPage()
        {
            bool result = false;
            WizardPageViewModel page = GetNextPage(ActivePage);
            while (page != null && (!page.IsSelectable || !page.IsEnabled))
                page = GetNextPage(page);

            if (page != null)
            {
                ActivatePage(page);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A structural check only: a page followed solely by disabled pages is not counted as
        /// last.
        /// </summary>
        public bool IsLastPage(WizardPageViewModel page)
        {
            var result = GetNextPage(page) == null;
            return result;
        }

        /// <summary>
        /// GetPreviousPage skips unusable pages, so a page preceded only by unusable pages counts
        /// as first. IsFirstPage and IsLastPage therefore treat unusable neighbours differently.
        /// </summary>
        public bool IsFirstPage(WizardPageViewModel page)
        {
            var result = GetPreviousPage(page) == null;
            return result;
        }

        #endregion IWizardPageNavigation Members

        /// <summary>
        /// The handler is an anonymous lambda, so it cannot be unsubscribed. Each time it fires it
        /// recounts the group that is active at that moment.
        /// </summary>
        private void RegisterPageDataEvents()
        {
            if (_pageData != null)
            {
                _pageData.PageGroupItemChanged += (sender, args) =>
                    {
                        OnActivatablePageCountChanged(
                            new GenericEventArgs<int>(GetSelectablePagesCount()));
                    };
            }
        }

        #region Event Callers

        protected virtual void OnPageGroupActivated(GenericEventArgs<WizardPageGroupViewModel> e)
        {
            // Copying to a local keeps the delegate from becoming null between the check and the
            // call, even if a handler is removed in between.
            var handler = PageGroupActivated;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnPageActivated(GenericEventArgs<WizardPageViewModel> e)
        {
            var handler = PageActivated;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnActivatablePageCountChanged(GenericEventArgs<int> e)
        {
            var handler = ActivatablePageCountChanged;
            if (handler != null)
                handler(this, e);
        }

        #endregion Event Callers
    }
}
