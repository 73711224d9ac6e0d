/*
 * Header view model for a panel container. It exposes navigate, minimize and maximize commands and
 * flags for the view to bind to, and forwards these actions to a dashboard panel manager. The
 * commands are built lazily on first read and can always execute. Minimize and maximize first ask
 * this element and then its parent, and only then notify the manager; the command paths also
 * report the new selection state. Each call into the manager is skipped when no manager was given.
 */
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header
{
    public class PanelContainerHeaderViewModel : UiElementViewModel
    {
        #region Fields

        private bool _navigationLeft;
        private bool _navigationRight;
        private bool _isMinimizeAllowed;
        private bool _isMaximizeAllowed;
        private ICommand _navigateLeftCommand;
        private ICommand _navigateRightCommand;
        private ICommand _minimizeCommand;
        private ICommand _maximizeCommand;

        #endregion
        #region Constructor

        /// <summary>
        /// The container and manager are stored as given; the manager may be null, and every action
        /// below then leaves it out.
        /// </summary>
        public PanelContainerHeaderViewModel(string uniqueId, PanelContainerViewModel panelContainerViewModel, IDashboardPanelManager panelManager)
            : base(uniqueId)
        {
            PanelContainerViewModel = panelContainerViewModel;
            DashboardPanelManager = panelManager;
        }

        #endregion
        #region Properties
        protected PanelContainerViewModel PanelContainerViewModel { get; }

        protected IDashboardPanelManager DashboardPanelManager { get; }

        /// <summary>
        /// Created on first access and cached; the always-true predicate means the command itself
        /// never disables its control.
        /// </summary>
        public ICommand NavigateLeftCommand => _navigateLeftCommand ?? (_navigateLeftCommand = new DelegateCommand(OnNavigateLeft, () => true));

        public ICommand NavigateRightCommand => _navigateRightCommand ?? (_navigateRightCommand = new DelegateCommand(OnNavigateRight, () => true));

        public ICommand MinimizeCommand => _minimizeCommand ?? (_minimizeCommand = new DelegateCommand(OnMinimizePanel, () => true));

        public ICommand MaximizeCommand => _maximizeCommand ?? (_maximizeCommand = new DelegateCommand(OnMaximizePanel, () => true));

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change; the other
        /// three flags work the same way.
        /// </summary>
        public bool NavigationLeft
        {
            get { return _navigationLeft; }
            set
            {
                _navigationLeft = value;
                OnPropertyChanged("NavigationLeft");
            }
        }

        public bool NavigationRight
        {
            get { return _navigationRight; }
            set
            {
                _navigationRight = value;
                OnPropertyChanged("NavigationRight");
            }
        }

        public bool IsMinimizeAllowed
        {
            get { return _isMinimizeAllowed; }
            set
            {
                _isMinimizeAllowed = value;
                OnPropertyChanged("IsMinimizeAllowed");
            }
        }

        public bool IsMaximizeAllowed
        {
            get { return _isMaximizeAllowed; }
            set { 
                _isMaximizeAllowed = value;
                OnPropertyChanged("IsMaximizeAllowed");
            } 
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Ignores the caller's removeDuplicatedClass argument and always passes true to the base
        /// implementation.
        /// </summary>
        public override void InitParent(UiElementViewModel parent, bool removeDuplicatedClass = false)
        {
            base.InitParent(parent, true);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Passes this header, not the container, to the manager, which decides what left means.
        /// </summary>
        public void OnNavigateLeft()
        {
            if (DashboardPanelManager != null)
            {
                DashboardPanelManager.NavigateLeft(this);
            }
        }

        public void OnNavigateRight()
        {
            if (DashboardPanelManager != null)
            {
                DashboardPanelManager.NavigateRight(this);
            }
        }

        #endregion

        #region Minimize / Maximize

        /// <summary>
        /// The manager hears of the new selection only when Minimize reports success; false is
        /// passed here and true on the maximize path.
        /// </summary>
        private void OnMinimizePanel()
        {
            if (Minimize() && DashboardPanelManager != null)
            {
                DashboardPanelManager.UpdateSelectedPanel(this, false);
            }
        }

        private void OnMaximizePanel()
        {
            if (Maximize() && DashboardPanelManager != null)
            {
                DashboardPanelManager.UpdateSelectedPanel(this, true);
            }
        }

        /// <summary>
        /// The element's own Maximize(this) result is kept only when there is no parent. With a
        /// parent, the parent's answer replaces it whatever the first result was. Only a true
        /// answer from the parent reaches the manager.
        /// </summary>
        public bool Maximize()
        {
            bool maximized = Maximize(this);
            if (Parent != null)
            {
                maximized = Parent.Maximize(this);
                if (maximized && DashboardPanelManager != null)
                {
                    DashboardPanelManager.MaximizePanel(this);
                }
            }
            return maximized;
        }

        /// <summary>
        /// Unlike Maximize, the parent is asked only when the element's own Minimize(this)
        /// succeeded. A false from either step returns false and leaves the manager untouched.
        /// </summary>
        public bool Minimize()
        {
            bool minimized = Minimize(this);
            if (minimized && Parent != null)
            {
                minimized = Parent.Minimize(this);
                if (minimized && DashboardPanelManager != null)
                {
                    DashboardPanelManager.MinimizePanel(this);
                }
            }
            return minimized;
        }

        #endregion

        /// <summary>
        /// Passes the current Prefix back into the two-argument overload, so a subclass overriding
        /// that overload sees every label change.
        /// </summary>
        public virtual void UpdateLabel(string label)
        {
            UpdateLabel(label, Prefix);
        }

        public virtual void UpdateLabel(string label, string prefix)
        {
            Prefix = prefix;
            Label = label;
        }

    }
}
