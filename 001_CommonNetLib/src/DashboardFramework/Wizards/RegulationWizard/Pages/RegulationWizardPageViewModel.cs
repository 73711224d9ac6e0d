/*
 * Holds the state of one regulation wizard page: a description that raises change notification, a
 * dual-loop flag, and a parameter connection manager. InitConnectionManager gives the same manager
 * to the page and to its sub-pages that are also regulation pages, so they can all reach the
 * device parameters.
 */
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages
{
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
    using CommonNetLib.HelpFramework;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

    public class RegulationWizardPageViewModel : WizardPageViewModel
    {
        #region Fields

        private string _description;
        private ParameterViewConnectionManagerProxy _connectionManager;
        private bool _isDualLoopActive;

        #endregion Fields

        #region Properties

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                // Change notification is raised on every assignment, even when the value is
                // unchanged.
                OnPropertyChanged("Description"); 
            }
	    }

        public ParameterViewConnectionManagerProxy ConnectionManager
        {
            get
            {
                return _connectionManager;
            }
            // No change notification is raised, so bindings do not see a replaced manager.
            set
            {
                _connectionManager = value;
            }
        }

        public bool IsDualLoopActive
        {
            get
            {
                return _isDualLoopActive;
            }
            set
            {
                // Notification is raised only when the value actually changes.
                if(_isDualLoopActive != value)
                {
                    _isDualLoopActive = value; 
                    OnPropertyChanged("IsDualLoopActive");
                }
            }
        }

        protected HelpIdDefinitionsDevice HelpIdDefinitionsDevice
        {
            get 
            { 
                // Each read creates a new instance; nothing is cached.
                return new HelpIdDefinitionsDevice();
            }
        }

        #endregion Properties

        #region Public Methods

        public void InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
        {
            ConnectionManager = connectionManager;

            // The manager is passed down one level only: grandchildren get it only if a sub-page
            // passes it on itself.
            foreach (WizardPageViewModel subPageItem in SubPageItems)
            {
                var subPageItemProxy = subPageItem as RegulationWizardPageViewModel;
                // Sub-pages of other page types are skipped and keep whatever manager they had.
                if (subPageItemProxy != null)
                {
                    subPageItemProxy.ConnectionManager = connectionManager;
                }
            }
        }

        #endregion Public Methods
    }
}
