/*
 * Keeps the side bar's active page and active page group in step with the wizard. Activation
 * events from the IWizardPageEvents object update ActivePageGroup and ActivePage. Every change of
 * ActivePage, whether it comes from those events or from a direct assignment, is forwarded to
 * PageNavigation through the class's own PropertyChanged handler. Without PageEvents no incoming
 * activations arrive, and without PageNavigation changes are not forwarded.
 */
using System.ComponentModel;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar
{
    public class WizardNavigationTreeViewModel : WizardSideBarViewModel
    {
        #region Private member variables.
        //------------------------------------------------------------------------------
        private IWizardPageEvents _wizardPageEvents;
        private WizardPageViewModel _activePage;
        private WizardPageGroupViewModel _activePageGroup;
        #endregion

        //------------------------------------------------------------------------------
        #region Public properties.
        //------------------------------------------------------------------------------
        /// <summary>
        /// Page navigation interface.
        /// </summary>
        public IWizardPageNavigation PageNavigation { get; set; }

        /// <summary>
        /// Page events interface.
        /// </summary>
        public IWizardPageEvents PageEvents
        {
            // This property can only be set. The handlers are detached from the previous events
            // object before they are attached to the new one, so replacing it never leaves two
            // sources feeding this model; assigning null just detaches.
            set
            {
                UnregisterFromPageEvents();
                _wizardPageEvents = value;
                RegisterForPageEvents();
            }
        }
        
        public WizardPageDataModel PageData { get; set; }

        public WizardPageGroupViewModel ActivePageGroup
        {
            get { return _activePageGroup; }
            private set
            {
                _activePageGroup = value;
                OnPropertyChanged(nameof(ActivePageGroup));
            }
        }

        public WizardPageViewModel ActivePage
        {
            get { return _activePage; }
            set
            {
                // Because of this equality check, assigning the current page raises nothing and
                // does not activate it again through PageNavigation.
                if (_activePage != value)
                {
                    _activePage = value;
                    OnPropertyChanged(nameof(ActivePage));
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Visibility of group items in tree. If false tree start with pages.
        /// </summary>
        public bool ArePageGroupsVisible { get; set; }
        //------------------------------------------------------------------------------
        #region Public methods and events.
        //------------------------------------------------------------------------------
        public WizardNavigationTreeViewModel()
        {
            // The model listens to its own notifications so that an ActivePage change reaches
            // PageNavigation no matter who set it.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPageGroupActivated(object sender, GenericEventArgs<WizardPageGroupViewModel> eventArgs)
        {
            // A null group is ignored, so the previous group stays active.
            if (eventArgs != null && eventArgs.Parameter != null)
            {
                ActivePageGroup = eventArgs.Parameter;
            }
        }

        private void OnPageActivated(object sender, GenericEventArgs<WizardPageViewModel> eventArgs)
        {
            // Unlike the group handler, this one accepts a null page: it clears ActivePage, and
            // the null is then passed on to PageNavigation.ActivatePage.
            if (eventArgs != null)
            {
                ActivePage = eventArgs.Parameter;
            }
        }
        
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Example: OnPageActivated sets page P, the setter raises ActivePage, and this handler
            // calls PageNavigation.ActivatePage(P); a later event that carries the same P changes
            // nothing.
            if (args.PropertyName == nameof(ActivePage) && PageNavigation != null)
            {
                PageNavigation.ActivatePage(ActivePage);
            }
        }
        
        /// <summary>
        /// Register in page navigation events.
        /// </summary>
        private void RegisterForPageEvents()
        {
            if (_wizardPageEvents != null)
            {
                _wizardPageEvents.PageGroupActivated += OnPageGroupActivated;
                _wizardPageEvents.PageActivated += OnPageActivated;
            }
        }

        /// <summary>
        /// Remove registration in page navigation events.
        /// </summary>
        private void UnregisterFromPageEvents()
        {
            if (_wizardPageEvents != null)
            {
                _wizardPageEvents.PageGroupActivated -= OnPageGroupActivated;
                _wizardPageEvents.PageActivated -= OnPageActivated;
            }
        }
        //------------------------------------------------------------------------------
        #endregion
    }
}
