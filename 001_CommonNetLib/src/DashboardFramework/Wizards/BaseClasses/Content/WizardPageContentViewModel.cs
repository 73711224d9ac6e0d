/*
 * Tracks which wizard page is active by listening to a page events source. Assigning PageEvents
 * detaches the handler from the previous source, swaps the field and then attaches to the new
 * source, so only the current source drives ActivePage. Each PageActivated event with a non-null
 * argument and parameter replaces ActivePage, and that raises a change notification.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content
{
    public class WizardPageContentViewModel : WizardContentViewModel
    {
        private IWizardPageEvents _wizardPageEvents;
        public IWizardPageEvents PageEvents
        {
            private get
            {
                return _wizardPageEvents;
            }
            set
            {
                // remove event handler for old _wizardPageEvents
                UnregisterFromPageEvents();

                // The unregister call has to run before this line, because the helper reads
                // PageEvents, which points to the old source only until the field is replaced.
                // Assigning the same source twice detaches and then reattaches the handler, so it
                // does not end up subscribed twice.
                _wizardPageEvents = value;

                // add event handler for new _wizardPageEvents
                RegisterForPageEvents();
            }
        }

        private WizardPageViewModel _activePage;
        public WizardPageViewModel ActivePage
        {
            get
            {
                return _activePage;
            }
            private set
            {
                _activePage = value;
                OnPropertyChanged("ActivePage");
            }
        }

        private void OnPageActivated(object sender, GenericEventArgs<WizardPageViewModel> eventArgs)
        {
            // Events with a null parameter are ignored, so ActivePage keeps the last activated
            // page rather than being cleared.
            if (eventArgs != null && eventArgs.Parameter != null)
            {
                ActivePage = eventArgs.Parameter;
            }
        }

        private void RegisterForPageEvents()
        {
            if (PageEvents != null)
            {
                PageEvents.PageActivated += OnPageActivated;
            }
        }

        private void UnregisterFromPageEvents()
        {
            if (PageEvents != null)
            {
                PageEvents.PageActivated -= OnPageActivated;
            }
        }
    }
}
