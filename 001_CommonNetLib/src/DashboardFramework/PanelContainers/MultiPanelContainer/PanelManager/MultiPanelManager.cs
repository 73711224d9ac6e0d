/*
 * Switches between the panels of one multi-panel container. It holds the panel views and their
 * view models in two lists filled together by AddPanel, and pairs a view with its model by label
 * through the view's LayoutRoot DataContext. The public entry points first re-run themselves on
 * the container view's dispatcher. Navigation then looks up the panel by label, updates the header
 * and the container's selection, hides the other panels, shows the chosen view model and pages its
 * view in through the TransitionCtrl named PanelContent. The container view must be set with
 * InitMultiPanelContainerView before any navigation does anything. The header must be set with
 * InitHeader before Show or a mode switch, because UpdateHeader uses it without a null check. The
 * last panel chosen in minimized mode and the last chosen in maximized mode are remembered
 * separately and restored on each mode switch.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.Controls.Transition;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.MvvmFramework.ViewModels;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.PanelManager
{
    public class MultiPanelManager : IDashboardPanelManager
    {
        #region fields

        /// <summary>
        /// The name of the content control of the MultiPanelContainerView. 
        /// </summary>
        protected const string PanelContentName = "PanelContent";

        /// <summary>
        /// The name of the LayoutRoot element of a page.
        /// </summary>
        protected const string LayoutRootName = "LayoutRoot";

        // Default settings
  	    public const TransitionType DefaultTransitionType = TransitionType.None;
        private const TransitionType DefaultForwardTransitionType = TransitionType.SlideToRight;
        private const TransitionType DefaultBackwardTransitionType = TransitionType.SlideToLeft;

        /// <summary>
        /// The two lists are filled together but are never matched by index; lookups go by label.
        /// </summary>
        private List<UserControl> PanelViewItems { get; } = new List<UserControl>();
        protected List<PanelViewModel> PanelViewModelItems { get; } = new List<PanelViewModel>();
        /// <summary>
        /// Null until InitMultiPanelContainerView is called. Until then the navigation and mode
        /// methods do nothing, and NavigateTo returns false.
        /// </summary>
        public Dispatcher Dispatcher => MultiPanelContainerView?.Dispatcher;
        #endregion

        #region contructor
        public MultiPanelManager(MultiPanelContainerViewModel multiPanelContainerViewModel)
        {   
            MultiPanelContainerViewModel = multiPanelContainerViewModel;
        }
        #endregion

        #region properties
        private MultiPanelContainerView MultiPanelContainerView { get; set; }
        private MultiPanelContainerViewModel MultiPanelContainerViewModel { get; set; }
        private PanelContainerHeaderViewModel HeaderViewModel { get; set; }

        /// <summary>
        /// Assigned only in ShowPanelViewModel; it is the panel that IsPanelSelectionChanged, Show
        /// and the left/right search compare against.
        /// </summary>
        private PanelViewModel SelectedViewModel { get; set; }
        /// <summary>
        /// Written by UpdateMinimizedMaximizedSelection after a successful navigation and read by
        /// DoMinimizePanel and DoMaximizePanel to re-activate the panel last chosen in each mode.
        /// </summary>
        private string MinimizedSelection { get; set; }
        private string MaximizedSelection { get; set; }

        #endregion

        #region IDashboardPanelManager

        public void NavigateLeft(UiElementViewModel source)
        {
            if (Dispatcher != null)
            {
                // When called off the UI thread, Invoke re-enters this method synchronously on the
                // dispatcher thread, where CheckAccess is true. Left means the previous visible
                // panel with a SlideToLeft transition.
                if (Dispatcher.CheckAccess())
                {
                    DoSlideToPanel(true);
                }
                else
                {
                    Dispatcher?.Invoke(new Action<UiElementViewModel>(NavigateLeft), source);
                }
            }
        }
        public void NavigateRight(UiElementViewModel source)
        {
            if (Dispatcher != null)
            {
                // Right means the next visible panel with a SlideToRight transition.
                if (Dispatcher.CheckAccess())
                {
                    DoSlideToPanel(false);
                }
                else
                {
                    Dispatcher?.Invoke(new Action<UiElementViewModel>(NavigateRight), source);
                }
            }
        }

        public void MaximizePanel(UiElementViewModel source)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    DoMaximizePanel();
                }
                else
                {
                    Dispatcher?.Invoke(new Action<UiElementViewModel>(MaximizePanel), source);
                }
            }
        }
        public void MinimizePanel(UiElementViewModel source)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    DoMinimizePanel();
                }
                else
                {
                    Dispatcher?.Invoke(new Action<UiElementViewModel>(MinimizePanel), source);
                }
            }
        }
        public void MaximizeDashboard(UiElementViewModel source)
        {
            //intentionally blank!
        }
        public void MinimizeDashboard(UiElementViewModel source)
        {
            //intentionally blank!
        }
        public void UpdateSelectedPanel(UiElementViewModel source, bool selected)
        {
            //intentionally blank!
        }
        public void UpdateSelectedDashboard(UiElementViewModel source, bool selected)
        {
            //intentionally blank!
        }

        public bool NavigateTo(UiElementViewModel containerViewModel, ViewModelBase viewModel)
        {
            bool ret = false;

            if (Dispatcher != null)
            {
                // Only PanelViewModel targets are handled; any other view model returns false.
                // NavigateTo also returns true when the panel is already selected.
                if (Dispatcher.CheckAccess())
                {
                    PanelViewModel panelViewModel = viewModel as PanelViewModel;
                    if (panelViewModel != null)
                    {
                        ret = DoNavigateToPanel(panelViewModel.Label);
                    }
                }
                else
                {
                    // Invoke blocks until the UI thread has run the call, so its bool result can
                    // be returned to the caller.
                    ret = (bool)Dispatcher?.Invoke(new Func<UiElementViewModel, ViewModelBase, bool>(NavigateTo), containerViewModel, viewModel);
                }
            }

            return ret;
        }

        public bool NavigateTo(UiElementViewModel containerViewModel, string panelLabel)
        {

            bool ret = false;

            if (Dispatcher != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    ret = DoNavigateToPanel(panelLabel);
                }
                else
                {
                    ret = (bool)Dispatcher?.Invoke(new Func<UiElementViewModel, string, bool>(NavigateTo), containerViewModel, panelLabel);
                }
            }

            return ret;
        }

        #endregion

        #region Panels

        public void InitMultiPanelContainerView(MultiPanelContainerView multiPanelContainerView)
        {
            MultiPanelContainerView = multiPanelContainerView;
        }
        public void InitHeader(PanelContainerHeaderViewModel headerViewModel)
        {
            HeaderViewModel = headerViewModel;
        }
        /// <summary>
        /// No duplicate check is made, and nothing is shown. The view's LayoutRoot must have this
        /// view model as its DataContext, or FindPanelView cannot find the view by label.
        /// </summary>
        public void AddPanel(UserControl panelView, PanelViewModel panelViewModel)
        {
            PanelViewItems.Add(panelView);
            PanelViewModelItems.Add(panelViewModel);
        }
        public void RemovePanel(string panelLabel)
        {
            // Expects the label to exist. The view model is hidden and released for both modes
            // before both list entries are dropped.
            UserControl panelView = FindPanelView(panelLabel);
            PanelViewModel panelViewModel = FindPanelViewModel(panelLabel);

            panelViewModel.Hide();
            panelViewModel.Release(MultiPanelContainerView, UiElementInitializeMode.Minimized);
            panelViewModel.Release(MultiPanelContainerView, UiElementInitializeMode.Maximized);

            PanelViewItems.Remove(panelView);
            PanelViewModelItems.Remove(panelViewModel);
        }
        public bool IsPanelExisting(string panelLabel)
        {
            bool isExisting = false;

            foreach (PanelViewModel panelViewModel in PanelViewModelItems)
            {
                if (panelViewModel.Label == panelLabel)
                {
                    isExisting = true;
                    break;
                }
            }

            return isExisting;
        }
        public List<string> GetPanelLabels(List<string> panelFilterList)
        {
            List<string> panelLabels = new List<string>();

            foreach (PanelViewModel panelViewModel in PanelViewModelItems)
            {
                // Keeps insertion order; a null filter returns every label. Example: with panels
                // A, B, C and filter [B], the result is [A, C].
                if (panelFilterList == null || !panelFilterList.Contains(panelViewModel.Label))
                {
                    panelLabels.Add(panelViewModel.Label);
                }
            }

            return panelLabels;
        }

        private void UpdateHeader(PanelViewModel panelViewModel)
        {
            if (panelViewModel != null)
            {
                HeaderViewModel.UpdateLabel(panelViewModel.Label, panelViewModel.Prefix);
            }
        }

        public void UpdateHeaderLabel(string label)
        {
            HeaderViewModel?.UpdateLabel(label);
        }
        public void UpdateHeaderLabel(string label, string prefix)
        {
            HeaderViewModel?.UpdateLabel(label, prefix);
        }

        /// <summary>
        /// Shows the selected panel.
        /// </summary>
        /// <returns>Returns true if the panel is visible afterwards, otherwise returns false</returns>
        public bool Show(UiElementInitializeMode initializeMode)
        {
            // Returns true when nothing is selected or the selected panel is already visible;
            // otherwise it returns the result of the panel's own Show.
            bool isVisible = true;

            if (SelectedViewModel != null)
            {
                if (initializeMode == UiElementInitializeMode.Minimized)
                {
                    HeaderViewModel.Minimize(SelectedViewModel);
                    // The argument's static type is PanelViewModel, so this resolves to the
                    // private overload and only switches the selected panel's mode, without
                    // dispatcher marshalling or DoMinimizePanel. The same applies to the
                    // MaximizePanel call below.
                    MinimizePanel(SelectedViewModel);
                }
                else
                {
                    HeaderViewModel.Maximize(SelectedViewModel);
                    MaximizePanel(SelectedViewModel);
                }

                UpdateHeader(SelectedViewModel);

                if (!SelectedViewModel.IsVisible)
                {
                    isVisible = SelectedViewModel.Show();
                }
            }

            return isVisible;
        }

        protected virtual void ShowPanelView(UserControl panelView, TransitionType transitionType)
        {
            // The transition control is looked up by name on each call. If either the view or the
            // control is missing, no page is shown.
            TransitionCtrl pageTransitionControl = GetPageTransitionControl();
            if (panelView != null && pageTransitionControl != null)
            {
                pageTransitionControl.TransitionType = transitionType;
                pageTransitionControl.ShowPage(panelView);
                panelView.Focus();
            }
        }
        protected virtual void ShowPanelViewModel(PanelViewModel panelViewModel)
        {
            if (MultiPanelContainerViewModel != null && panelViewModel != null) 
            {
                // With the container visible, the other panels are hidden first, and the selection
                // changes only if the panel's Show succeeds. With the container hidden, the panel
                // is recorded as selected without being shown, and Show later shows it when the
                // container is displayed.
                if (MultiPanelContainerViewModel.IsVisible)
                {
                    HideSiblingPanelViewModels(panelViewModel);

                    if (panelViewModel.Show())
                    {
                        SetPanelContainerScrollBarVisibility(panelViewModel);
                        SelectedViewModel = panelViewModel;
                        MultiPanelContainerViewModel.PanelContentViewModel = panelViewModel;
                    }
                }
                else
                {
                    SetPanelContainerScrollBarVisibility(panelViewModel);
                    SelectedViewModel = panelViewModel;
                    MultiPanelContainerViewModel.PanelContentViewModel = panelViewModel;
                }
            }
        }
        public bool Hide()
        {
            // Always reports success and does nothing.
            return true;
        }

        protected void HideSiblingPanelViewModels(PanelViewModel panelViewModel)
        {
            foreach (PanelViewModel viewModel in PanelViewModelItems)
            {
                if (!viewModel.Equals(panelViewModel))
                {
                    if (viewModel.IsVisible)
                    {
                        viewModel.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Order matters. The container flags are set and the container is maximized before every
        /// panel is switched and the header refreshed. Only then is the panel last chosen in
        /// maximized mode re-activated. Scrolling stays off while maximized. If that label is unset
        /// or unknown, DoActivatePanel finds no panel and the selection stays as it is.
        /// </summary>
        public void DoMaximizePanel()
        {
            if (MultiPanelContainerViewModel != null)
            {
                MultiPanelContainerViewModel.IsViewMaximized = true;
                MultiPanelContainerViewModel.IsScrollBarEnabled = false;
                MultiPanelContainerViewModel.Maximize(SelectedViewModel);

                MaximizeAllPanels();

                UpdateHeader(SelectedViewModel);
                DoActivatePanel(MaximizedSelection);
            }
        }
        private void MaximizeAllPanels()
        {
            foreach (PanelViewModel panelViewModel in PanelViewModelItems)
            {
                MaximizePanel(panelViewModel);
            }
        }
        private void MaximizePanel(PanelViewModel panelViewModel)
        {
            if (panelViewModel != null)
            {
                panelViewModel.Maximize(MultiPanelContainerView);
            }
        }

        /// <summary>
        /// Mirrors DoMaximizePanel. The scroll bar visibility is recomputed from the selected panel
        /// instead of being turned off, and the panel last chosen in minimized mode is restored.
        /// </summary>
        public void DoMinimizePanel()
        {
            if (MultiPanelContainerViewModel != null)
            {
                MultiPanelContainerViewModel.IsViewMaximized = false;
                MultiPanelContainerViewModel.Minimize(SelectedViewModel);
                SetPanelContainerScrollBarVisibility(SelectedViewModel);

                MinimizeAllPanels();

                UpdateHeader(SelectedViewModel);
                DoActivatePanel(MinimizedSelection);
            }
        }
        private void MinimizeAllPanels()
        {
            foreach (PanelViewModel panelViewModel in PanelViewModelItems)
            {
                MinimizePanel(panelViewModel);
            }
        }
        private void MinimizePanel(PanelViewModel panelViewModel)
        {
            if (panelViewModel != null)
            {
                panelViewModel.Minimize(MultiPanelContainerView);
            }
        }

        private void DoSlideToPanel(bool reverse)
        {
            // reverse selects the previous panel with SlideToLeft; otherwise the next panel with
            // SlideToRight is used. If no visible panel is found, nothing happens.
            PanelViewModel viewModel = reverse ? FindPreviousPanelViewModel() : FindNextPanelViewModel();
            TransitionType transition = reverse ? TransitionType.SlideToLeft : TransitionType.SlideToRight;

            if (viewModel != null)
            {
                DoNavigateToPanel(viewModel.Label, transition);
            }
        }
        private bool DoNavigateToPanel(string panelLabel)
        {
            return DoNavigateToPanel(panelLabel, TransitionType.None);
        }
        private bool DoNavigateToPanel(string panelLabel, TransitionType transitionType)
        {
            bool ret = false;

            // Choosing the already selected panel returns true without re-activating it. For a new
            // panel, the per-mode selections are recorded only if activation succeeds.
            if (IsPanelSelectionChanged(panelLabel))
            {
                if (DoActivatePanel(panelLabel, transitionType))
                {
                    UpdateMinimizedMaximizedSelection(panelLabel);
                    ret = true;
                }

            }
            else
            {
                ret = true;
            }

            return ret;
        }
        private void DoActivatePanel(string panelLabel)
        {
            DoActivatePanel(panelLabel, TransitionType.None);
        }
        private bool DoActivatePanel(string panelLabel, TransitionType transitionType)
        {
            bool ret = false;

            PanelViewModel panelViewModel = FindPanelViewModel(panelLabel);
            UserControl panelView = FindPanelView(panelLabel);

            // Both the view model and its view must be found. The header label and the container's
            // selection are updated first, then the view model is shown, and then the view is
            // paged in.
            if ((panelViewModel != null) && (panelView != null))
            {
                UpdateHeaderLabel(panelLabel);
                UpdatePanelSelection(panelLabel);

                ShowPanelViewModel(panelViewModel);
                ShowPanelView(panelView, transitionType);

                ret = true;
            }

            return ret;
        }

        private bool IsPanelSelectionChanged(string panelLabel)
        {
            bool ret = true;

            // With no selection yet, every label counts as a change.
            if ((SelectedViewModel != null) && (SelectedViewModel.Label == panelLabel))
            {
                ret = false;
            }

            return ret;
        }
        private void UpdatePanelSelection(string label)
        {
            MultiPanelContainerViewModel?.UpdatePanelSelection(label);
        }

        private void UpdateMinimizedMaximizedSelection(string label)
        {
            PanelViewModel panelViewModel = FindPanelViewModel(label);
            if (panelViewModel != null)
            {
                // A panel visible in both modes updates both remembered selections.
                if (panelViewModel.IsVisibleMinimized)
                {
                    MinimizedSelection = label;
                }

                if (panelViewModel.IsVisibleMaximized)
                {
                    MaximizedSelection = label;
                }
            }
        }
        private void SetPanelContainerScrollBarVisibility(UiElementViewModel panelViewModel)
        {
            MultiPanelContainerViewModel?.SetPanelContainerScrollBarVisibility(panelViewModel);
        }

        private TransitionCtrl GetPageTransitionControl()
        {
            TransitionCtrl pageTransitionControl = null;
            if (MultiPanelContainerView != null)
            {
                pageTransitionControl = MultiPanelContainerView.FindName(MultiPanelManager.PanelContentName) as TransitionCtrl;
            }

            return pageTransitionControl;
        }

        private UserControl FindPanelView(string panelLabel)
        {
            UserControl panelView = null;

            // Views whose LayoutRoot is missing or lacks a PanelViewModel DataContext are skipped,
            // and the first view whose model has the label is returned.
            foreach (UserControl userControl in PanelViewItems)
            {
                PanelViewModel panelViewModel = FindPanelViewModel(userControl);
                if (panelViewModel != null)
                {
                    if (panelViewModel.Label == panelLabel)
                    {
                        panelView = userControl;
                        break;
                    }
                }
            }

            return panelView;
        }
        public PanelViewModel FindPanelViewModel(string panelLabel)
        {
            PanelViewModel panelViewModel = null;

            // Returns the first model with the label, or null if there is none.
            foreach (PanelViewModel listItem in PanelViewModelItems)
            {
                if (listItem.Label == panelLabel)
                {
                    panelViewModel = listItem;
                    break;
                }
            }

            return panelViewModel;
        }

        private PanelViewModel FindPanelViewModel(UserControl panelView)
        {
            PanelViewModel panelViewModel = null;

            FrameworkElement layoutRoot = panelView?.FindName(LayoutRootName) as FrameworkElement;
            if (layoutRoot != null)
            {
                PanelViewModel viewModel = layoutRoot.DataContext as PanelViewModel;
                if (viewModel != null)
                {
                    panelViewModel = viewModel;
                }
            }

            return panelViewModel;
        }

        private PanelViewModel FindPreviousPanelViewModel()
        {
            // Searches a reversed copy, so the shared forward search walks backward while the
            // stored order stays unchanged.
            List<PanelViewModel> panelViewModels = new List<PanelViewModel>(PanelViewModelItems);
            panelViewModels.Reverse();
            return FindNextPanelViewModel(panelViewModels);
        }
        private PanelViewModel FindNextPanelViewModel()
        {
            List<PanelViewModel> panelViewModels = new List<PanelViewModel>(PanelViewModelItems);
            return FindNextPanelViewModel(panelViewModels);
        }

        /// <summary>
        /// Only panels visible in minimized mode are candidates. It returns the first candidate
        /// after the selected panel, or wraps to the first candidate in the list. Example: with A,
        /// B, C all visible and C selected, nothing follows C, so the result is A. With B selected,
        /// the result is C. If the selected panel is the only candidate, it is returned itself, and
        /// DoNavigateToPanel then sees no change. With nothing selected, the first candidate is
        /// returned.
        /// </summary>
        private PanelViewModel FindNextPanelViewModel(List<PanelViewModel> panelViewModels)
        {
            PanelViewModel nextPanelViewModel = null;
            PanelViewModel firstVisiblePanelViewModel = null;
            bool selectedItemFound = false;

            if (panelViewModels != null)
            {
                foreach (PanelViewModel viewModel in panelViewModels)
                {
                    if ((viewModel != null) && (viewModel.IsVisibleMinimized))
                    {
                        if (selectedItemFound)
                        {
                            nextPanelViewModel = viewModel;
                            break;
                        }
                        else
                        {
                            if (firstVisiblePanelViewModel == null)
                            {
                                firstVisiblePanelViewModel = viewModel;
                            }
                        }
                    }

                    // The selected flag is set only after the visibility check, so the selected
                    // panel itself can become firstVisiblePanelViewModel but never the next panel.
                    if (Equals(viewModel, SelectedViewModel)) 
                    {
                        selectedItemFound = true;
                    }
                }

                if (nextPanelViewModel == null)
                {
                    nextPanelViewModel = firstVisiblePanelViewModel;
                }

            }

            return nextPanelViewModel;
        }
        #endregion
    }
}
