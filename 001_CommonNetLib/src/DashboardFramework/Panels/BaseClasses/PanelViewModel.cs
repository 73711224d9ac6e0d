using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.BaseClasses
{
    /// <summary>
    /// ViewModel of PanelView.
    /// Consists out of the PanelView with attached ViewModel (in XMAL) and the methods of a DALTELIX panel.
    /// </summary>
    public class PanelViewModel : UiElementViewModel
    {
        #region Declarations

        private readonly IDashboardPanelManager _dashboardPanelManager;
        private ICommand _setPanel;

        #endregion

        #region Constructors

        public PanelViewModel(IDashboardPanelManager dashboardPanelManager, string uniqueId, int priority = 0)
            : base(uniqueId, priority)
        {
            _dashboardPanelManager = dashboardPanelManager;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool NavigationLocked { get; set; }

        /// <summary>
        /// Abstraction layer 'IDashboardPanelManager' to extend API to dynamic structures.
        /// </summary>
        public IDashboardPanelManager Manager
        {
            get { return _dashboardPanelManager; }
        }

        //Command that is executed when mouse takes oswer over panel.
        public ICommand SetPanel
        {
            get
            {
                // Always executable, so every click selects the panel.
                return _setPanel ?? (_setPanel = new DelegateCommand<MouseButtonEventArgs>(OnSetPanel, e => true));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets 'PanelViewModel' as the selected panel.
        /// </summary>
        /// <param name="e">Mouse button event arguments</param>
        public void OnSetPanel(MouseButtonEventArgs e)
        {
            if (_dashboardPanelManager != null)
            {
                // Selects the Parent element rather than this view model; nothing happens when no
                // manager was supplied.
                _dashboardPanelManager.UpdateSelectedPanel(Parent, true);
            }
        }

        #endregion
    }
}
