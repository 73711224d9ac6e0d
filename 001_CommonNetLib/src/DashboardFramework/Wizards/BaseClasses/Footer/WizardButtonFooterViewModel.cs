/*
 * Drives the Back, Next, Finish, Cancel and Help buttons of a wizard footer. Events from the
 * assigned PageEvents source update ActivePage and ActivePageGroup, and then the enabled state is
 * recomputed by asking PageNavigation whether the active page is the first or the last one. The
 * commands forward Back and Next to PageNavigation and forward Finish and Cancel to WizardControl.
 * Labels are read from the shared resource dictionary at construction, and every flag and label
 * raises a change notification when assigned. PageNavigation must be set before any page event
 * arrives, because the state checks call it without a null test.
 */
using System;
using System.Linq;
using System.Windows.Input;

using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Footer
{
    public class WizardButtonFooterViewModel : WizardFooterViewModel
    {
        #region Private Fields
        /// <summary>
        /// Backing field for PageEvents; it is only changed through that setter so that handlers
        /// always move from the old source to the new one.
        /// </summary>
        private IWizardPageEvents _wizardPageEvents;

        private string _labelBack;
        private string _labelNext;
        private string _labelFinish;
        private string _labelHelp;
        private string _labelCancel;

        /// <summary>
        /// Each command is created on first access and then cached, so bindings that read the
        /// property repeatedly get the same instance.
        /// </summary>
        private ICommand _backCommand;
        private ICommand _nextCommand;
        private ICommand _finishCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// Every button starts enabled and visible until events or callers change that.
        /// </summary>
        private bool _isEnabledBack = true;
        private bool _isVisibleBack = true;
        private bool _isEnabledNext = true;
        private bool _isVisibleNext = true;
        private bool _isEnabledCancel = true;
        private bool _isVisibleCancel = true;
        private bool _isEnabledFinish = true;
        private bool _isVisibleFinish = true;
        private bool _isEnabledHelp = true;
        private bool _isVisibleHelp = true;
        #endregion

        #region Properties

        /// <summary>
        /// Finish and Cancel are forwarded here; while it is null, both commands do nothing.
        /// </summary>
        public IWizardControl WizardControl { private get; set; }

        /// <summary>
        /// Answers the first and last page questions behind the enabled state and carries out Back
        /// and Next; the state checks dereference it unconditionally.
        /// </summary>
        public IWizardPageNavigation PageNavigation { private get; set; }

        public IWizardPageEvents PageEvents {
 	        private get
            {
                return _wizardPageEvents;
            }
 	        set
            {
                // Unregistering comes before the field assignment because the helper detaches from
                // whatever PageEvents returns, which is still the old source at this point.
                UnregisterFromPageEvents();
                _wizardPageEvents = value;
                RegisterForPageEvents();
            }
        }

        public WizardPageDataModel PageData { get; set; }

        /// <summary>
        /// Set only from the PageGroupActivated handler, and can become null if an event carries a
        /// null parameter.
        /// </summary>
        public WizardPageGroupViewModel ActivePageGroup { get; private set; }

        public WizardPageViewModel ActivePage { get; private set; }

        public bool ArePageGroupsVisible { get; set; }
        #endregion

        #region Commands

        public ICommand BackCommand { get {

            // The can-execute delegate always returns true, so the command never reports itself
            // unavailable; whether the button can be used is expressed through IsEnabledBack
            // instead.
            return _backCommand ?? (_backCommand = new DelegateCommand(OnBack, () => true));
        } }

        public ICommand NextCommand
        {
            get
            {

                return _nextCommand ?? (_nextCommand = new DelegateCommand(OnNext, () => true));
            }
        }

        public ICommand FinishCommand
        {
            get
            {

                return _finishCommand ?? (_finishCommand = new DelegateCommand(OnWizardFinished, () => true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {

                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnWizardCanceled, () => true));
            }
        }
        #endregion

        #region Button Properties

        /// <summary>
        /// The setter is private because Back and Next availability is derived from the page
        /// position and the navigation calls below, not set from outside.
        /// </summary>
        public bool IsEnabledBack
        {
            get
            {
                return _isEnabledBack;
            }
            private set
            {
                _isEnabledBack = value;
                OnPropertyChanged("IsEnabledBack");
            }
        }

        public bool IsEnabledNext
        {
            get
            {
                return _isEnabledNext;
            }
            private set
            {
                _isEnabledNext = value;
                OnPropertyChanged("IsEnabledNext");
            }
        }

        /// <summary>
        /// Unlike Back and Next, Cancel, Finish and Help can be switched by any caller as well as
        /// through the overrides below.
        /// </summary>
        public bool IsEnabledCancel
        {
            get
            {
                return _isEnabledCancel;
            }
            set
            {
                _isEnabledCancel = value;
                OnPropertyChanged("IsEnabledCancel");
            }
        }

        public bool IsEnabledFinish
        {
            get
            {
                return _isEnabledFinish;
            }
            set
            {
                _isEnabledFinish = value;
                OnPropertyChanged("IsEnabledFinish");
            }
        }

        public bool IsEnabledHelp
        {
            get
            {
                return _isEnabledHelp;
            }
            set
            {
                _isEnabledHelp = value;
                OnPropertyChanged("IsEnabledHelp");
            }
        }

        public bool IsVisibleHelp
        {
            get
            {
                return _isVisibleHelp;
            }
            set
            {
                _isVisibleHelp = value;
                OnPropertyChanged("IsVisibleHelp");
            }
        }

        

        

        public bool IsVisibleFinish
        {
            get
            {
                return _isVisibleFinish;
            }
            set
            {
                _isVisibleFinish = value;
                OnPropertyChanged("IsVisibleFinish");
            }
        }

        public bool IsVisibleCancel
        {
            get
            {
                return _isVisibleCancel;
            }
            set
            {
                _isVisibleCancel = value;
                OnPropertyChanged("IsVisibleCancel");
            }
        }

        public bool IsVisibleBack
        {
            get
            {
                return _isVisibleBack;
            }
            set
            {
                _isVisibleBack = value;
                OnPropertyChanged("IsVisibleBack");
            }
        }

        public bool IsVisibleNext
        {
            get
            {
                return _isVisibleNext;
            }
            set
            {
                _isVisibleNext = value;
                OnPropertyChanged("IsVisibleNext");
            }
        }

        #endregion

        #region Text Properties

        public string LabelBack
        {
            get
            {
                return _labelBack;
            }
            set
            {
                _labelBack = value;
                OnPropertyChanged("LabelBack");
            }
        }

        public string LabelCancel
        {
            get
            {
                return _labelCancel;
            }
            set
            {
                _labelCancel = value;
                OnPropertyChanged("LabelCancel");
            }
        }

        public string LabelNext
        {
            get
            {
                return _labelNext;
            }
            set
            {
                _labelNext = value;
                OnPropertyChanged("LabelNext");
            }
        }

        public string LabelFinish
        {
            get
            {
                return _labelFinish;
            }
            set
            {
                _labelFinish = value;
                OnPropertyChanged("LabelFinish");
            }
        }

        public string LabelHelp
        {
            get
            {
                return _labelHelp;
            }
            set
            {
                _labelHelp = value;
                OnPropertyChanged("LabelHelp");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only the label fields are filled here, without change notifications, since nothing can
        /// be listening yet while the constructor runs.
        /// </summary>
        public WizardButtonFooterViewModel()
        {
            InitResources();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// After the group is stored, the button state is re-checked against the page that is still
        /// held as ActivePage.
        /// </summary>
        private void OnPageGroupActivated(object sender, GenericEventArgs<WizardPageGroupViewModel> eventArgs)
        {
            if (eventArgs != null)
            {
                ActivePageGroup = eventArgs.Parameter;

                CheckNextBackButtonsState();
            }
        }

        /// <summary>
        /// A null parameter is stored as it arrives, and PageNavigation then has to answer the
        /// first and last questions for a null page.
        /// </summary>
        private void OnPageActivated(object sender, GenericEventArgs<WizardPageViewModel> eventArgs)
        {
            if (eventArgs != null)
            {
                ActivePage = eventArgs.Parameter;

                CheckNextBackButtonsState();
            }
        }

        /// <summary>
        /// The new count in the arguments is not read; the change only triggers a fresh check of
        /// Next, Back and Finish against the current active page.
        /// </summary>
        private void OnActivatablePageCountChanged(object sender, GenericEventArgs<int> args)
        {
            CheckNextBackButtonsState();
            CheckFinishButtonState();
        }
        #endregion

        #region Private Methods
        

        /// <summary>
        /// The cast to string throws if a resource entry holds another type; a null entry leaves
        /// the label null.
        /// </summary>
        private void InitResources()
        {
            _labelBack = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelBackKey];
            _labelCancel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCancelKey];
            _labelNext = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNextKey];
            _labelFinish = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelFinishKey];
            _labelHelp = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelHelpKey];
        }

        /// <summary>
        /// Attaches all three handlers together, and UnregisterFromPageEvents detaches the same
        /// three, so the pair stays symmetric when the source changes.
        /// </summary>
        private void RegisterForPageEvents()
        {
            if (PageEvents != null)
            {
                PageEvents.PageActivated += OnPageActivated;
                PageEvents.PageGroupActivated += OnPageGroupActivated;
                PageEvents.ActivatablePageCountChanged += OnActivatablePageCountChanged;
            }
        }

        private void UnregisterFromPageEvents()
        {
            if (PageEvents != null)
            {
                PageEvents.PageActivated -= OnPageActivated;
                PageEvents.PageGroupActivated -= OnPageGroupActivated;
                PageEvents.ActivatablePageCountChanged -= OnActivatablePageCountChanged;
            }
        }

        /// <summary>
        /// Next is disabled on the last page and Back on the first. Example: a single-page group
        /// where the page is both first and last disables both.
        /// </summary>
        private void CheckNextBackButtonsState()
        {
            if (PageNavigation.IsLastPage(ActivePage))
            {
                IsEnabledNext = false;
            }
            else if (!IsEnabledNext)
            {
                // The guard re-enables only when the flag is currently off, which avoids a
                // redundant change notification; the disabling branch above assigns without such a
                // guard.
                IsEnabledNext = true;
            }

            if (PageNavigation.IsFirstPage(ActivePage))
            {
                IsEnabledBack = false;
            }
            else
            {
                if (!IsEnabledBack)
                {
                    IsEnabledBack = true;
                }
            }


        }

        /// <summary>
        /// Traced case by case, Finish is disabled only when the active group holds more than one
        /// page item and the active page counts as both first and last. On a middle page,
        /// !IsLastPage already makes the result true.
        /// </summary>
        private void CheckFinishButtonState()
        {
            bool isFinishEnabled =
                PageNavigation.ActivePageGroup.PageItems.Count <= 1 ||
                (!PageNavigation.IsLastPage(ActivePage) ||
                 !PageNavigation.IsFirstPage(ActivePage));

            EnableFinishButton(isFinishEnabled);
        }

        #endregion

        /// <summary>
        /// Virtual so that derived footers can replace what Finish does; this default does nothing
        /// when WizardControl is unset.
        /// </summary>
        protected virtual void OnWizardFinished()
        {
            if (WizardControl != null)
            {
                WizardControl.Finish();
            }
        }

        protected virtual void OnWizardCanceled()
        {
            if (WizardControl != null)
            {
                WizardControl.Cancel();
            }
        }

        /// <summary>
        /// Public so that callers can trigger navigation directly as well as through BackCommand;
        /// it does nothing until PageNavigation is assigned.
        /// </summary>
        public void OnBack()
        {
            if (PageNavigation != null)
            {
                PageNavigation.ActivatePreviousPage();
            }
        }

        public void OnNext()
        {
            if (PageNavigation != null)
            {
                PageNavigation.ActivateNextPage();
            }
        }
        /// <summary>
        /// Routes the generic footer request to the bindable flag, which raises IsEnabledFinish.
        /// </summary>
        public override void EnableFinishButton(bool enable)
        {
            IsEnabledFinish = enable;
        }

        public override void EnableCancelButton(bool enable)
        {
            IsEnabledCancel = enable;
        }

        /// <summary>
        /// The page position overrides the requested value. Example: enable true on the first page
        /// of several gives Back false and Next true, while enable false on a middle page gives
        /// both false.
        /// </summary>
        public override void EnableNavigationButtons(bool enable)
        {
            if (PageNavigation.IsLastPage(ActivePage))
            {
                IsEnabledNext = false;
            }
            else
            {
                IsEnabledNext = enable;
            }

            if (PageNavigation.IsFirstPage(ActivePage))
            {
                IsEnabledBack = false;
            }
            else
            {
                IsEnabledBack = enable;
            }
        }
    }
}
