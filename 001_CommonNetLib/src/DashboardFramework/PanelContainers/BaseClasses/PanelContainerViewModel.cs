/*
 * Base view model for a container that shows one panel at a time and remembers the order in which
 * panels were shown. Setting PanelContentViewModel to a different panel records it on a history
 * stack, hands its label and prefix to the header hook, and raises SelectedPanelChanged.
 * Subclasses supply header, navigation and configuration behaviour through the empty virtual
 * hooks. GetPreviousPanel walks the history back one step.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Events;

namespace CommonNetLib.DashboardFramework.PanelContainers.BaseClasses
{
    public class PanelContainerViewModel : UiElementViewModel
    {
        private PanelViewModel _panelContentViewModel;
        /// <summary>
        /// The top of this stack is the panel shown most recently.
        /// </summary>
        private Stack<UiElementViewModel> _panelViewModelHistory;

        public PanelContainerViewModel()
            : base("PanelContainerViewModel")
        {
        }

        public PanelContainerViewModel(string uniqueId)
            : base(uniqueId)
        {
        }

        public PanelViewModel PanelContentViewModel
        {
            get { return _panelContentViewModel; }
            // PropertyChanged is raised on every set, but history, header and event run only when
            // the reference differs from the current one.
            set
            {
                bool changed = false;
                if (value != _panelContentViewModel)
                {
                    changed = true;
                    _panelContentViewModel = value;
                }

                if (changed)
                {
                    PanelContentChanged();
                }
                
                OnPropertyChanged("PanelContentViewModel");
            }
        }

        public Stack<UiElementViewModel> CourseOfPanelSelection
        {
            // Created lazily; if the setter stores null, the next read starts a fresh empty stack.
            get { return _panelViewModelHistory ?? (_panelViewModelHistory = new Stack<UiElementViewModel>()); }
            set { _panelViewModelHistory = value; }
        }

        public event EventHandler<SelectedPanelChangedEventArgs> SelectedPanelChanged;

        protected virtual void OnRaiseSelectedPanelChanged(SelectedPanelChangedEventArgs e)
        {
            var handler = SelectedPanelChanged;
            if (handler != null) handler(this, e);
        }

        public virtual void EnableNavigation(bool enable)
        {
            
        }

        /// <summary>
        /// The default allows every change; an override vetoes one by setting changeAllowed to
        /// false.
        /// </summary>
        public virtual void PanelConfigurationChanging(PanelViewModel panelViewModel, string currentConfigurationId, out bool changeAllowed)
        {
            changeAllowed = true;
            
        }

        public virtual void PanelConfigurationChanged(PanelViewModel panelViewModel, string currentConfigurationId)
        {
        }

        protected virtual void UpdateHeaderLabel(string label, string prefix)
        {
        }

        /// <summary>
        /// History is updated before the event, so handlers already find the new panel on top of
        /// CourseOfPanelSelection.
        /// </summary>
        private void PanelContentChanged()
        {
            MakeHistory(_panelContentViewModel);
            UpdateHeaderLabel(_panelContentViewModel.Label, _panelContentViewModel.Prefix);
            OnRaiseSelectedPanelChanged(new SelectedPanelChangedEventArgs(_panelContentViewModel));
        }


        /// <summary>
        /// Pushes only when the stack is empty or its top differs, so the same panel is never
        /// stacked twice in a row. Going A, B, A still pushes A again, giving A, B, A.
        /// </summary>
        private void MakeHistory(UiElementViewModel panelViewModel)
        {
            if (CourseOfPanelSelection.Count > 0)
            {
                if (CourseOfPanelSelection.Peek() != panelViewModel)
                {
                    CourseOfPanelSelection.Push(panelViewModel);
                }
            }
            else
            {
                CourseOfPanelSelection.Push(panelViewModel);
            }
        }

        /// <summary>
        /// Keeps only the current top: a stack A, B, C with C on top becomes just C. An empty stack
        /// stays empty.
        /// </summary>
        public void ClearObsoleteHistoryItems()
        {
            if (CourseOfPanelSelection.Count > 0)
            {
                UiElementViewModel recentViewModel = CourseOfPanelSelection.Peek();
                CourseOfPanelSelection.Clear();
                if (recentViewModel != null)
                {
                    CourseOfPanelSelection.Push(recentViewModel);
                }
            }
        }

        /// <summary>
        /// Drops the current top and returns the new top without removing it. For A, B, C this
        /// gives B and leaves A, B, so selecting B next pushes nothing. With fewer than two entries
        /// it returns null and leaves the stack unchanged.
        /// </summary>
        protected UiElementViewModel GetPreviousPanel()
        {
            UiElementViewModel previousPanel = null;
            if (CourseOfPanelSelection.Count >= 2)
            {
                CourseOfPanelSelection.Pop();
                previousPanel = CourseOfPanelSelection.Peek();
            }
            return previousPanel;
        }

    }
}
