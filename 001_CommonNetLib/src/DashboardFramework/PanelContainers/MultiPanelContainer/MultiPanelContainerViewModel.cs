/*
 * Hosts several panels in one container and routes panel additions, removals, navigation and
 * maximize/minimize requests to both a lazily created header view model and a lazily created panel
 * manager. The first read of HeaderViewModel builds the header, which in turn forces creation of
 * the panel manager, and hands the header to that manager. The view is attached through InitView,
 * and panels through AddPanel or RemovePanel. Whenever a non-header child raises Initialized, and
 * on every Maximize or Minimize call, the header's navigation arrows and its maximize/minimize
 * permissions are recomputed from the children's state.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.PanelManager;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer
{
    public class MultiPanelContainerViewModel : PanelContainerViewModel
    {
        #region fields
        private PanelContainerHeaderViewModel _headerViewModel;
        private MultiPanelManager _panelManager;
        private UiElementInitializeMode _initializeMode;
        private Boolean _isViewMaximized;
        #endregion

        #region constructors

        /// <summary>
        /// Loads the assembly's Generic.xaml theme, allows both modes, and starts minimized without
        /// blocking on panel initialization.
        /// </summary>
        public MultiPanelContainerViewModel(String uniqueId) : base(uniqueId)
        {
            ResourceDictionary = CreateResourceDictionary();
            DoWaitForInit = false;
            InitializeMode = UiElementInitializeMode.Minimized;
            IsMinimizeAllowed = true; IsMaximizeAllowed = true;
            SetAfterInitVisibility(UiElementInitializeMode.Minimized, true);
        }

        #endregion

        #region public properties

        public PanelContainerHeaderViewModel HeaderViewModel
        {
            get
            {
                // Creation runs on the first read. If the factory returns null, every later read
                // tries again, and InitHeader still receives the null.
                if (_headerViewModel == null)
                {
                    PanelContainerHeaderViewModel headerViewModel = CreatePanelContainerHeaderViewModel();
                    if (headerViewModel != null) { headerViewModel.InitParent(this, false); }
                    PanelManager.InitHeader(headerViewModel);
                    // Assigning through the setter rather than the field raises PropertyChanged
                    // for bindings.
                    HeaderViewModel = headerViewModel;
                }

                return _headerViewModel;
            }
            set
            {
                _headerViewModel = value;
                OnPropertyChanged("HeaderViewModel");               
            }
        }

        #endregion

        #region protected properties

        protected MultiPanelManager PanelManager
        {
            // Every null check on PanelManager in this class only matters if an override of
            // CreatePanelManager returns null.
            get { return _panelManager ?? (_panelManager = CreatePanelManager()); }
        }

        protected ResourceDictionary ResourceDictionary { get; private set; }

        protected Boolean DoWaitForInit { get; set; }

        #endregion

        #region public properties

        public UiElementInitializeMode InitializeMode 
        {
            // Filtered on each read, so changing IsMinimizeAllowed or IsMaximizeAllowed later
            // changes the reported mode without reassigning it.
            get { return EvaluateInitializeMode(_initializeMode); }
            set { _initializeMode = value; }
        }

        public Boolean IsMinimizeAllowed { get; set; }
        
        public Boolean IsMaximizeAllowed { get; set; }

        protected Boolean IsNavigationAllowed { get; set; }

        public Boolean IsViewMaximized
        {
            get { return _isViewMaximized; }
            // Calls the header's Maximize or Minimize on every assignment, even when the value is
            // unchanged, and creates the header if it does not exist yet.
            set
            {
                _isViewMaximized = value;
                if (_isViewMaximized)
                {
                    HeaderViewModel.Maximize(this);
                }
                else
                {
                    HeaderViewModel.Minimize(this);
                }
                OnPropertyChanged("IsViewMaximized");
            }
        }

        #endregion

        #region global methods

        public virtual void InitView(MultiPanelContainerView view)
        {
            if (PanelManager != null)
            {
                PanelManager.InitMultiPanelContainerView(view);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Falls back to the other mode when the requested one is forbidden. For example, stored
        /// Minimized with IsMinimizeAllowed false and IsMaximizeAllowed true gives Maximized. With
        /// both flags false, or for any mode other than Minimized or Maximized, the result is None.
        /// </summary>
        private UiElementInitializeMode EvaluateInitializeMode(UiElementInitializeMode uiElementInitializeMode)
        {
            UiElementInitializeMode mode = UiElementInitializeMode.None;
            switch (uiElementInitializeMode)
            { 
                case UiElementInitializeMode.Minimized:
                    if (IsMinimizeAllowed)
                    {
                        mode = uiElementInitializeMode;
                    }
                    else if (IsMaximizeAllowed)
                    {
                        mode = UiElementInitializeMode.Maximized;
                    }
                    break;
                case UiElementInitializeMode.Maximized:
                    if (IsMaximizeAllowed)
                    {
                        mode = uiElementInitializeMode;
                    }
                    else if (IsMinimizeAllowed)
                    {
                        mode = UiElementInitializeMode.Minimized;
                    }
                    break;
            }

            return mode;
        }

        private ResourceDictionary CreateResourceDictionary()
        {
            // Builds a pack-style URI of the form "/<assembly name>;component/Themes/Generic.xaml"
            // from the executing assembly's name.
            return new ResourceDictionary { Source = new Uri("/"+ Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        protected virtual PanelContainerHeaderViewModel CreatePanelContainerHeaderViewModel()
        {
            // Passing PanelManager here is what forces the manager to exist before the header.
            return new PanelContainerHeaderViewModel("Header", this, PanelManager);
        }

        protected virtual MultiPanelManager CreatePanelManager()
        {
            return new MultiPanelManager(this);
        }

        #endregion

        #region overridden methods

        public override Boolean Initialize(object source, UiElementInitializeMode mode)
        {
            return base.Initialize(source, mode);
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            return base.Release(source, mode);
        }

        public override Boolean Show()
        {
            return base.Show();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void UpdateHeaderLabel(String label, String prefix)
        {
            // Reading HeaderViewModel creates the header if needed, so this check only fails when
            // the header factory yields null.
            if (HeaderViewModel != null)
            {
                base.UpdateHeaderLabel(label, prefix);
                PanelManager.UpdateHeaderLabel(label, prefix);
            }
        }

        #endregion

        #region panel methods

        /// <summary>
        /// Sets the panel's visibility after initialization for the given mode. The panel is only
        /// waited on when waitForInit is true.
        /// </summary>
        protected void InitializePanelViewModel(PanelViewModel panelViewModel, UiElementInitializeMode initializeMode, Boolean waitForInit)
        {
            if (panelViewModel != null)
            {
                panelViewModel.SetAfterInitVisibility(initializeMode, true);
                if (waitForInit)
                {
                    WaitForPanelInitialization(panelViewModel, initializeMode);
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread, polling every 25 ms for at most 5000 ms, which is up to 200
        /// sleeps. On timeout it returns silently, and modes other than Maximized and Minimized
        /// return at once.
        /// </summary>
        protected void WaitForPanelInitialization(UiElementViewModel panelViewModel, UiElementInitializeMode initMode)
        {
            Int32 timeout = 5000;

            switch (initMode)
            {
                case UiElementInitializeMode.Maximized:
                    while (!panelViewModel.IsInitializedMaximized && timeout > 0)
                    {
                        System.Threading.Thread.Sleep(25);
                        timeout = timeout - 25;
                    }
                    break;
                case UiElementInitializeMode.Minimized:
                    while (!panelViewModel.IsInitializedMinimized && timeout > 0)
                    {
                        System.Threading.Thread.Sleep(25);
                        timeout = timeout - 25;
                    }
                    break;
            }
        }

        protected void AddPanel(UserControl panelView, PanelViewModel panelViewModel)
        {
            // Updates the header before the manager.
            AddPanelToHeader(panelViewModel);
            AddPanelToManager(panelView, panelViewModel);
        }

        private void AddPanelToHeader(PanelViewModel panelViewModel)
        {
            // Only a combo header shows panel entries. A null panel adds a null label.
            if (HeaderViewModel as PanelContainerComboHeaderViewModel != null)
            {
                (HeaderViewModel as PanelContainerComboHeaderViewModel).AddComboItem(panelViewModel?.Label);
            }
        }

        protected void AddPanelToManager(UserControl panelView, PanelViewModel panelViewModel)
        {
            if (PanelManager != null)
            {
                PanelManager.AddPanel(panelView, panelViewModel);
            }
        }

        protected void RemovePanel(String panelLabel)
        {
            // Removes the entry from the header before the manager.
            RemovePanelFromHeader(panelLabel);
            RemovePanelFromManager(panelLabel);
        }

        private void RemovePanelFromHeader(String panelLabel)
        {
            if (HeaderViewModel as PanelContainerComboHeaderViewModel != null)
            {
                (HeaderViewModel as PanelContainerComboHeaderViewModel).RemoveComboItem(panelLabel);
            }
        }

        protected void RemovePanelFromManager(String panelLabel)
        {
            if (PanelManager != null)
            {
                PanelManager.RemovePanel(panelLabel);
            }
        }

        #endregion

        #region child element methods

        public override bool AddChildElement(UiElementViewModel panel)
        {
            Boolean result;
            // The header itself is added without subscribing. Every other child gets
            // OnPanelInitialized, so its initialization refreshes the navigation and
            // maximize/minimize state.
            if (panel as PanelContainerHeaderViewModel != null)
            {
                result = base.AddChildElement(panel);                
            }
            else
            {
                panel.Initialized += OnPanelInitialized;
                result = base.AddChildElement(panel);
            }

            return result;
        }

        protected virtual void OnPanelInitialized(object sender, UiElementInitializeEventArgs e)
        {
            // IsMaximized comes from the base class, so the navigation arrows follow the
            // container's current state.
            UpdateNavigationState(IsMaximized);
            UpdateCurrentMinimizeAllowedState();
            UpdateCurrentMaximizeAllowedState();
        }

        /// <summary>
        /// Empty hook for derived containers.
        /// </summary>
        public virtual void UpdatePanelSelection(String label)
        {
        }

        #endregion

        #region scrollbar methods

        public void SetPanelContainerScrollBarVisibility(UiElementViewModel panelViewModelBase)
        {
            if (panelViewModelBase != null)
            {
                // The scrollbar is always disabled while the view is maximized. Otherwise it
                // follows the given panel's setting.
                IsScrollBarEnabled = !IsViewMaximized && panelViewModelBase.IsScrollBarEnabled;
            }
        }
        #endregion

        #region navigation methods

        public Boolean NavigateTo(String panelLabel)
        {
            Boolean result = false;

            if (PanelManager != null)
            {
                // Returns true whenever a manager exists, whether or not the label matches a
                // panel.
                PanelManager.NavigateTo(this, panelLabel);
                result = true;
            }

            return result;
        }

        protected void UpdateNavigationState(Boolean maximized)
        {
            // The arrows are only touched when the flag could be computed, which means a header
            // exists.
            if (UpdateNavigationAllowedFlag(maximized))
            {
                EnableNavigation(IsNavigationAllowed);
            }
        }


        protected virtual Boolean UpdateNavigationAllowedFlag(Boolean maximized)
        {
            Boolean result = false;

            if (HeaderViewModel != null)
            {
                result = true;

                // Navigation is allowed only when not maximized and there are more than two child
                // elements. With three children and no PanelContentViewModel it is allowed; with
                // two it is not. A NavigationLocked content view model overrides this.
                if (!maximized && ChildElements != null && ChildElements.Count > 2)
                {
                    if (PanelContentViewModel != null)
                    {
                        IsNavigationAllowed = !PanelContentViewModel.NavigationLocked;
                    }
                    else
                    {
                        IsNavigationAllowed = true;
                    }
                }
                else
                {
                    IsNavigationAllowed = false;
                }
            }

            return result;
        }

        public override void EnableNavigation(Boolean enable)
        {
            if (HeaderViewModel != null)
            {
                HeaderViewModel.NavigationLeft = enable;
                HeaderViewModel.NavigationRight = enable;
            }
        }

        public Boolean MaximizeMinimize(String panelLabel)
        {
            Boolean result = false;

            if (PanelManager != null)             
            {
                // Uses the evaluated InitializeMode, so a result of None also leads to
                // MaximizePanel.
                if (InitializeMode == UiElementInitializeMode.Minimized)
                {
                    PanelManager.MinimizePanel(this);
                }
                else
                {
                    PanelManager.MaximizePanel(this);
                }
                result = true;
            }

            return result;
        }
        
        public override Boolean Maximize(UiElementViewModel source)
        {
            // Navigation state is updated before the base call; maximizing always turns the arrows
            // off.
            UpdateNavigationState(true);
            return base.Maximize(source);
        }

        public override Boolean Minimize(UiElementViewModel source)
        {
            UpdateNavigationState(false);
            return base.Minimize(source);
        }
       

        #endregion

        #region maximize and minimize methods

        private void UpdateCurrentMaximizeAllowedState()
        {
            if (HeaderViewModel != null)
            {
                Boolean maximizeAllowed = IsMaximizeAllowed;
                foreach (var childElement in ChildElements)
                {
                    // One child that is not initialized for maximized mode disables maximizing.
                    // With no children, IsMaximizeAllowed is passed through unchanged.
                    if (!childElement.IsInitializedMaximized)
                    {
                        maximizeAllowed = false;
                        break;
                    }
                }

                HeaderViewModel.IsMaximizeAllowed = maximizeAllowed;
            }
        }

        private void UpdateCurrentMinimizeAllowedState()
        {
            if (HeaderViewModel != null)
            {
                // Unlike maximize, the child state is not checked here.
                HeaderViewModel.IsMinimizeAllowed = IsMinimizeAllowed;
            }
        }

        #endregion

        #region refresh methods

        protected void RefreshPanelViewModel(PanelViewModel panelViewModel)
        {
            if (panelViewModel != null)
            {
                // The after-init visibility is set before both releases. The method then waits up
                // to 5 seconds for maximized initialization before showing the panel again.
                panelViewModel.SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
                panelViewModel.Hide();
                panelViewModel.Release(this, UiElementInitializeMode.Maximized);                
                panelViewModel.Release(this, UiElementInitializeMode.Minimized);
                WaitForPanelInitialization(panelViewModel, UiElementInitializeMode.Maximized);
                panelViewModel.Show();
            }
        }

        #endregion

    }
}
