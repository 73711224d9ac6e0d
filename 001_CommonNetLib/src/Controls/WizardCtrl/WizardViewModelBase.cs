/*
 * Drives a multi-step wizard: it keeps an ordered list of page view models, each with one level of
 * sub-pages, and moves an active page through them in response to Back, Next, Finish and tree
 * selection. Every position lookup walks the same flattened order, a page followed by its own
 * sub-pages, so an index from one helper can be passed to another. Navigation goes through the
 * ActivePage setter. For a page that may be shown, the setter creates a view and plays it on the
 * transition control found by InitPageTransition; otherwise it redirects to a neighbouring index.
 * It also exposes bindable labels, button enable and visibility flags, axis status values fed by
 * status events, and events that report button clicks and parent view size changes to the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonNetLib.Common;
using CommonNetLib.Controls.Transition;
using CommonNetLib.Controls.WizardCtrl.Page;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

// ReSharper disable once CheckNamespace
namespace CommonNetLib.Controls.WizardCtrl {
    public partial class WizardViewModelBase : UiElementViewModel {
        public WizardViewModelBase()
            : base("WizardViewModelBase") {
            // Loads the localized button captions into the backing fields directly, so no change
            // notifications are raised during construction.
            InitResources();
            // The wizard starts out visible, so the body of Show only runs once IsVisible has
            // become false.
            IsVisible = true;
        }

        #region Fields

        #region ICommands

        /// <summary>
        /// Commands are created lazily by their properties and cached here, so bindings always
        /// receive the same instance.
        /// </summary>
        private ICommand _backCommand;
        private ICommand _nextCommand;
        private ICommand _finishCommand;
        private ICommand _cancelCommand;
        private ICommand _custom1Command;
        private ICommand _custom2Command;

        private ICommand _toggleTreeVisibility;

        #endregion

        #region PageStatus

        private TransitionCtrl _pageTransition;

        /// <summary>
        /// Top-level pages in display order; sub-pages live in each page's SubPages and are reached
        /// only through these entries.
        /// </summary>
        private readonly List<WizardPageViewModel> _pages = new List<WizardPageViewModel>();
        /// <summary>
        /// Backing field for ActivePage; internal code reads it directly because the public getter
        /// selects page 0 whenever it is null.
        /// </summary>
        private WizardPageViewModel _activePage;

        #endregion

        #region Text

        private string _labelBack;
        private string _labelNext;
        private string _labelFinish;
        private string _labelHelp;
        private string _headerLabel;
        private string _headerDescription;
        private string _pageTreeLabel;

        private ImageSource _headerImage;
        private string _labelHeader;
        private string _labelCancel;

        #endregion

        // TransitionEffect
        private TransitionType _navigateLeftTransition;
        private TransitionType _navigateRightTransition;
        private bool _isVisibleCustom1;
        private bool _isVisibleCustom2;
        private bool _isEnabledCustom1;
        private bool _isEnabledCustom2;
        private string _labelCustom1;
        private string _labelCustom2;
        /// <summary>
        /// Button flags default to enabled and visible; UpdateButtonStates later rewrites only the
        /// Back and Next enable flags.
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

        // IsVisibility
        private bool _isParentMinimized = true;
        /// <summary>
        /// Toggled by the ToggleTreeVisibility command.
        /// </summary>
        private bool _isVisibleTree = true;

        private bool _isWizardHeaderVisible = true;
        private bool _isVisibleAxisStatusHeader;
        private Cia402Status _cia402Status;
        private CommunicationStatus _communicationStatus;

        /// <summary>
        /// Direction hint for the ActivePage setter's redirect, set by ShowPage(int, bool) only for
        /// the length of one call and then cleared.
        /// </summary>
        private bool _move;
        private string _axisLabel;

        #endregion

        #region EventHandlers

        public event EventHandler WizardBack;
        public event EventHandler WizardNext;
        public event EventHandler WizardFinished;
        public event EventHandler WizardCanceled;
        public event EventHandler Custom1Clicked;
        public event EventHandler Custom2Clicked;
        public event EventHandler MaximizeParentView;
        public event EventHandler MinimizeParentView;

        /// <summary>
        /// The delegate is copied to a local so a handler removed between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void DoMaximizeParentView() {
            var h = MaximizeParentView;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void DoMinimizeParentView() {
            var h = MinimizeParentView;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        #endregion

        #region Status Event Handler

        /// <summary>
        /// Status handlers copy the event's value into a bound property, which raises the change
        /// notification for the view.
        /// </summary>
        public void OnAxisLabelChanged(object sender, LabelChangedEventArgs e) {
            AxisLabel = e.Label;
        }

        public void OnCia402StateChanged(object sender, Cia402StatusChangedEventArgs e) {
            Cia402Status = e.NewStatus;
        }

        public void OnCommunicationStatusChanged(object sender, CommunicationStatusChangedEventArgs e) {
            CommunicationStatus = e.NewStatus;
        }

        #endregion

        private void OnToggleTreeVisibility() {
            IsVisibleTree = !IsVisibleTree;
        }

        #region Functional Properties

        /// <summary>
        /// Read by GetTransitionType when moving to a lower index; unlike most properties here, it
        /// raises no change notification.
        /// </summary>
        public TransitionType NavigateLeftTransition {
            get { return _navigateLeftTransition; }
            set { _navigateLeftTransition = value; }
        }

        /// <summary>
        /// Used when moving to a higher index in the flattened page order.
        /// </summary>
        public TransitionType NavigateRightTransition {
            get { return _navigateRightTransition; }
            set { _navigateRightTransition = value; }
        }

        #endregion

        #region Mandatory Properties

        public string HeaderLabel {
            get { return _headerLabel; }

            set {
                _headerLabel = value;
                // Setting the header also rebuilds the tree caption; for example, "Setup" becomes
                // "Setup" followed by a space and the localized steps label.
                PageTreeLabel = _headerLabel;
                OnPropertyChanged("HeaderLabel");
            }
        }

        public string HeaderDescription {
            get { return _headerDescription; }

            set {
                _headerDescription = value;
                OnPropertyChanged("HeaderDescription");
            }
        }

        public string PageTreeLabel {
            get { return _pageTreeLabel; }

            set {
                // The steps label is appended on every set, so assigning a value that already ends
                // with it appends it a second time.
                _pageTreeLabel = value + " " + (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSteps];
                OnPropertyChanged("PageTreeLabel");
            }
        }

        #endregion

        #region Optional Access Properties

        public int PagesCount {
            // Counts each top-level page plus its direct sub-pages; pages with 0, 2 and 1
            // sub-pages give 1+0 + 1+2 + 1+1 = 6. It reads _pages rather than Pages, so it never
            // triggers GetPages.
            get { return _pages.Sum(page => 1 + page.SubPages.Count); }
        }

        public string AxisLabel {
            get { return _axisLabel; }
            set {
                _axisLabel = value;
                OnPropertyChanged("AxisLabel");
            }
        }

        #endregion

        #region Public Properties

        public IEnumerable<WizardPageViewModel> Pages {
            get {
                // Pages are built lazily through GetPages only while the list is still empty; once
                // AddPage or GetPages has filled it, the list is returned as is.
                if(PagesCount == 0) {
                    GetPages();
                }

                return _pages;
            }
        }

        public WizardPageViewModel ActivePage {
            get {
                // Reading the property with no active page selects flattened index 0. If there are
                // no pages, ShowPage returns early and the getter returns null.
                if(_activePage == null) {
                    ShowPage(0, true);
                }

                return _activePage;
            }
            set {
                if(_activePage == value)
                    return;

                // Only pages that are both selectable and shown in the tree become active; any
                // other target makes the setter pick a neighbouring index.
                if(value.IsSelectable && value.IsDisplayTreeNameVisible) {
                    // The new view is built and animated before _activePage changes, because
                    // GetTransitionType compares the target with the page that is still active.
                    ShowPage(value, GetTransitionType(value));

                    if(_activePage != null) {
                        if(IsVisible)
                            _activePage.Hide();

                        _activePage.IsActivePage = false;
                    }

                    _activePage = value;
                    _activePage.IsActivePage = true;

                    if(IsVisible)
                        _activePage.Show();

                    // Expands the owning top-level page so that a selected sub-page is visible in
                    // the tree.
                    if(_activePage.Parent is WizardPageViewModel) {
                        (_activePage.Parent as WizardPageViewModel).IsExpanded = true;
                    }

                    UpdateButtonStates();
                } else {
                    // get the index of last active page
                    var activePageIndex = -1;
                    
                    if(_activePage != null) {
                        // When _activePage is null, or either page is not found, the index stays
                        // -1.
                        activePageIndex = GetPageIndex(_activePage);
                    }

                    // get the index of the new active page
                    var newIndex = GetPageIndex(value);

                    // checks if the index for the next page should be incremented or decremented
                    if(activePageIndex < newIndex) {
                        // Moving forward past a blocked page: with page 2 active and page 4
                        // blocked, the redirect goes to page 5.
                        newIndex += 1;
                    } else {
                        // Moving backward with _move set steps down, for example from a blocked
                        // page 1 to page 0. Without _move, or at index 0, it steps up to the next
                        // index instead.
                        newIndex += (newIndex > 0 && _move) ? -1 : 1;
                    }

                    // This re-enters the setter through ShowPage, so runs of blocked pages are
                    // skipped one step per call. The redirect stops when the index leaves the
                    // range checked by ShowPage.
                    ShowPage(newIndex, true);
                }
            }
        }

        public bool IsEnabledBack {
            get { return _isEnabledBack; }
            set {
                _isEnabledBack = value;
                OnPropertyChanged("IsEnabledBack");
            }
        }

        public bool IsVisibleBack {
            get { return _isVisibleBack; }
            set {
                _isVisibleBack = value;
                OnPropertyChanged("IsVisibleBack");
            }
        }

        public bool IsEnabledNext {
            get { return _isEnabledNext; }
            set {
                _isEnabledNext = value;
                OnPropertyChanged("IsEnabledNext");
            }
        }

        public bool IsVisibleNext {
            get { return _isVisibleNext; }
            set {
                _isVisibleNext = value;
                OnPropertyChanged("IsVisibleNext");
            }
        }

        public bool IsWizardHeaderVisible {
            get { return _isWizardHeaderVisible; }
            set {
                _isWizardHeaderVisible = value;
                OnPropertyChanged("IsWizardHeaderVisible");
            }
        }

        public bool IsVisibleAxisStatusHeader {
            get { return _isVisibleAxisStatusHeader; }
            set {
                _isVisibleAxisStatusHeader = value;
                OnPropertyChanged("IsVisibleAxisStatusHeader");
            }
        }

        public bool IsEnabledCancel {
            get { return _isEnabledCancel; }
            set {
                _isEnabledCancel = value;
                OnPropertyChanged("IsEnabledCancel");
            }
        }

        public bool IsVisibleCancel {
            get { return _isVisibleCancel; }
            set {
                _isVisibleCancel = value;
                OnPropertyChanged("IsVisibleCancel");
            }
        }

        public bool IsEnabledCustom1 {
            get { return _isEnabledCustom1; }
            set {
                _isEnabledCustom1 = value;
                OnPropertyChanged("IsEnabledCustom1");
            }
        }

        public bool IsEnabledCustom2 {
            get { return _isEnabledCustom2; }
            set {
                _isEnabledCustom2 = value;
                OnPropertyChanged("IsEnabledCustom2");
            }
        }

        public bool IsVisibleCustom1 {
            get { return _isVisibleCustom1; }
            set {
                _isVisibleCustom1 = value;
                OnPropertyChanged("IsVisibleCustom1");
            }
        }

        public bool IsVisibleCustom2 {
            get { return _isVisibleCustom2; }
            set {
                _isVisibleCustom2 = value;
                OnPropertyChanged("IsVisibleCustom2");
            }
        }

        public string LabelBack {
            get { return _labelBack; }
            set {
                _labelBack = value;
                OnPropertyChanged("LabelBack");
            }
        }

        public string LabelCancel {
            get { return _labelCancel; }
            set {
                _labelCancel = value;
                OnPropertyChanged("LabelCancel");
            }
        }

        public bool IsEnabledFinish {
            get { return _isEnabledFinish; }
            set {
                _isEnabledFinish = value;
                OnPropertyChanged("IsEnabledFinish");
            }
        }

        public bool IsVisibleFinish {
            get { return _isVisibleFinish; }
            set {
                _isVisibleFinish = value;
                OnPropertyChanged("IsVisibleFinish");
            }
        }

        public string LabelNext {
            get { return _labelNext; }
            set {
                _labelNext = value;
                OnPropertyChanged("LabelNext");
            }
        }

        public string LabelFinish {
            get { return _labelFinish; }
            set {
                _labelFinish = value;
                OnPropertyChanged("LabelFinish");
            }
        }

        public bool IsEnabledHelp {
            get { return _isEnabledHelp; }
            set {
                _isEnabledHelp = value;
                OnPropertyChanged("IsEnabledHelp");
            }
        }

        public bool IsVisibleHelp {
            get { return _isVisibleHelp; }
            set {
                _isVisibleHelp = value;
                OnPropertyChanged("IsVisibleHelp");
            }
        }

        public string LabelHelp {
            get { return _labelHelp; }
            set {
                _labelHelp = value;
                OnPropertyChanged("LabelHelp");
            }
        }

        public string LabelHeader {
            get { return _labelHeader; }
            set {
                _labelHeader = value;
                OnPropertyChanged("LabelHeader");
            }
        }

        public string LabelCustom1 {
            get { return _labelCustom1; }
            set {
                _labelCustom1 = value;
                OnPropertyChanged("LabelCustom1");
            }
        }

        public string LabelCustom2 {
            get { return _labelCustom2; }
            set {
                _labelCustom2 = value;
                OnPropertyChanged("LabelCustom2");
            }
        }

        public ImageSource HeaderImage {
            get { return _headerImage; }
            set {
                _headerImage = value;
                OnPropertyChanged("HeaderImage");
            }
        }

        public ICommand BackCommand {
            // CanExecute always returns true; enabling and hiding buttons is driven by the
            // IsEnabled and IsVisible properties instead.
            get { return _backCommand ?? (_backCommand = new DelegateCommand(OnBack, () => true)); }
        }

        public ICommand NextCommand {
            get { return _nextCommand ?? (_nextCommand = new DelegateCommand(OnNext, () => true)); }
        }

        public ICommand FinishCommand {
            get { return _finishCommand ?? (_finishCommand = new DelegateCommand(OnWizardFinished, () => true)); }
        }

        public ICommand CancelCommand {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnWizardCanceled, () => true)); }
        }

        public ICommand Custom1Command {
            get { return _custom1Command ?? (_custom1Command = new DelegateCommand(OnCustom1Clicked, () => true)); }
        }

        public ICommand Custom2Command {
            get { return _custom2Command ?? (_custom2Command = new DelegateCommand(OnCustom2Clicked, () => true)); }
        }

        public ICommand ToggleTreeVisibility {
            get { return _toggleTreeVisibility ?? (_toggleTreeVisibility = new DelegateCommand(OnToggleTreeVisibility, () => true)); }
        }

        public bool IsParentMinimized {
            get { return _isParentMinimized; }
            // Plain flag with no change notification; Show and Hide read it to decide whether to
            // raise the parent maximize or minimize events.
            set { _isParentMinimized = value; }
        }

        public bool IsVisibleTree {
            get { return _isVisibleTree; }

            set {
                _isVisibleTree = value;
                OnPropertyChanged("IsVisibleTree");
            }
        }

        public Cia402Status Cia402Status {
            get { return _cia402Status; }

            set {
                _cia402Status = value;
                OnPropertyChanged("Cia402Status");
            }
        }

        public CommunicationStatus CommunicationStatus {
            get { return _communicationStatus; }

            set {
                _communicationStatus = value;
                OnPropertyChanged("CommunicationStatus");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns to the first flattened page before raising WizardFinished, so the wizard is
        /// already reset when handlers run.
        /// </summary>
        protected virtual void OnWizardFinished() {
            // reset pageview to first page
            ShowPage(0, true);

            var h = WizardFinished;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void OnWizardCanceled() {
            var h = WizardCanceled;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void OnCustom1Clicked() {
            var h = Custom1Clicked;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void OnCustom2Clicked() {
            var h = Custom2Clicked;
            if(h != null)
                h(this, EventArgs.Empty);
        }

        /// <summary>
        /// WizardBack is raised before navigation, so handlers still see the page being left as the
        /// active page.
        /// </summary>
        public void OnBack() {
            var h = WizardBack;
            if(h != null)
                h(this, EventArgs.Empty);
            ShowPreviousPage();
        }

        /// <summary>
        /// WizardNext is raised before navigation, so handlers still see the page being left as the
        /// active page.
        /// </summary>
        public void OnNext() {
            var h = WizardNext;
            if(h != null)
                h(this, EventArgs.Empty);
            ShowNextPage();
        }

        #endregion

        #region ArgumentsLoadAndInstancesSave

        /// <summary>
        /// Stops at the first page or sub-page that fails, and returns that failure. A base failure
        /// is still reported even when all pages succeed.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode) {
            // Base initialization always runs first, and its result is kept separately so that
            // page success cannot hide a base failure.
            var baseSuccessful = base.Initialize(source, mode);
            var successful = baseSuccessful;
            // Initializing pages
            foreach(var page in Pages) {
                successful = page.Initialize(source, mode);
                if(!successful)
                    break;
                foreach(var subpage in page.SubPages) {
                    successful = subpage.Initialize(source, mode);
                    if(!successful)
                        break;
                }

                if(!successful) {
                    break;
                }
            }

            return baseSuccessful && successful;
        }

        /// <summary>
        /// Runs the reverse of Initialize: pages and sub-pages first, then the base, which is
        /// released only if every page released successfully.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode) {
            //// Releasing pages
            var success = true;
            // The first failing page or sub-page stops the loop, so later pages are not released
            // and the failure is returned.
            foreach(var page in Pages) {
                success = page.Release(source, mode);
                if (!success) {
                    break;
                }
                foreach(var subpage in page.SubPages) {
                    success = subpage.Release(source, mode);
                    if(!success) {
                        break;
                    }
                }

                if (!success) {
                    break;
                }
            }

            if (success) {
                success = base.Release(source, mode);
            }

            return success;
        }

        #endregion

        #region ShowHideHandling

        public override bool Show() {
            // Does nothing if the wizard is already visible. The ActivePage getter used here may
            // select page 0 as a side effect.
            if(IsVisible == false) {
                if(ActivePage != null) {
                    ActivePage.Show();
                    // base.Show is skipped when there is no page to show, although the parent may
                    // still be maximized below. The method always returns true.
                    base.Show();
                }
                
                if(IsParentMinimized) {
                    DoMaximizeParentView();
                }
            }
            return true;
        }

        public override bool Hide() {
            // The active page is hidden first, and the base is hidden last, after the parent has
            // been told to minimize.
            if(IsVisible) {
                if(_activePage != null) {
                    _activePage.Hide();
                }

                if(IsParentMinimized) {
                    DoMinimizeParentView();
                }

                base.Hide();
            }
            return true;
        }

        #endregion

        #region Internal Methods

        private void InitResources() {
            _labelBack = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelBackKey];
            _labelCancel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCancelKey];
            _labelNext = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNextKey];
            _labelFinish = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelFinishKey];
            _labelHelp = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelHelpKey];
        }

        /// <summary>
        /// Looks up the element named "PageTransition" in the given root. Until a match is found,
        /// ShowView displays nothing, although active page changes still take effect.
        /// </summary>
        public void InitPageTransition(FrameworkElement rootElement) {
            if(rootElement != null) {
                var pageTransition = rootElement.FindName("PageTransition") as TransitionCtrl;
                if(pageTransition != null) {
                    _pageTransition = pageTransition;
                }
            }
        }

        /// <summary>
        /// After this, the next read of ActivePage selects page 0 again; the page being cleared is
        /// hidden only while the wizard is visible.
        /// </summary>
        public void ResetActivePage() {
            if(_activePage != null) {
                if(IsVisible)
                    _activePage.Hide();
                _activePage.IsActivePage = false;
                _activePage = null;
            }
        }

        /// <summary>
        /// Walks the flattened order, top-level page then its sub-pages, counting positions. It
        /// returns null for an index past the end or a negative index, which ShowNextPage and
        /// ShowPreviousPage use to stop scanning.
        /// </summary>
        private WizardPageViewModel GetPage(int index) {
            WizardPageViewModel result = null;
            var j = 0;
            foreach(var page in Pages) {
                if(j == index) {
                    result = page;
                    break;
                }

                j++;

                foreach(var subPage in page.SubPages) {
                    if(j == index) {
                        result = subPage;
                        break;
                    }
                    j++;
                }

                if(result != null)
                    break;
            }

            return result;
        }


        /// <summary>
        /// Same walk as GetPage, but it matches on GetHashCode, so the first page in flattened
        /// order with an equal hash code wins. It returns -1 for null or for a page that is not
        /// found.
        /// </summary>
        private int GetPageIndex(WizardPageViewModel wizardPage) {
            var result = -1;
            var j = 0;
            if(wizardPage != null) {
                foreach(var page in Pages) {
                    if(page.GetHashCode() == wizardPage.GetHashCode()) {
                        result = j;
                        break;
                    }

                    j++;

                    foreach(var subPage in page.SubPages) {
                        if(subPage.GetHashCode() == wizardPage.GetHashCode()) {
                            result = j;
                            break;
                        }
                        j++;
                    }

                    if(result != -1)
                        break;
                }
            }

            return result;
        }


        /// <summary>
        /// Returns the flattened index of the first selectable page or sub-page, or -1 when none is
        /// selectable; IsFirstPage compares against it.
        /// </summary>
        private int GetFirstSelectablePageIndex() {
            int result = -1;
            var j = 0;
            foreach(var page in Pages) {
                if(page.IsSelectable) {
                    result = j;
                    break;
                }

                j++;

                foreach(var subPage in page.SubPages) {
                    if(subPage.IsSelectable) {
                        result = j;
                        break;
                    }
                    j++;
                }

                if(result != -1)
                    break;
            }

            return result;
        }

        private void ShowPage(int index, bool move) {
            // Out-of-range indexes are ignored, which ends the redirect chain in the ActivePage
            // setter and makes Next at the end or Back at the start do nothing.
            if(PagesCount <= index || 0 > index)
                return;

            // The flag must be set before assigning ActivePage, because the setter reads it when
            // it redirects away from a blocked page.
            _move = move;

            var pageViewModel = GetPage(index);

            // reset active page
            ActivePage = pageViewModel;
            // Reads the active page after the set; if the setter redirected and every later
            // index was out of range, this still reads the previously active page, if any.
            if(_activePage != null)
                _activePage.IsSelected = true;

            // Cleared so that a later direct assignment to ActivePage, for example from the tree,
            // redirects forward by default.
            _move = false;
        }

        public void ShowActivePage() {
            if(_activePage != null) {
                // Rebuilds the current page's view. The transition type is None here because the
                // target index equals the current index.
                ShowPage(_activePage, GetTransitionType(_activePage));
            }
        }

        private void ShowNextPage() {
            if(PagesCount <= 0) {
                return;
            }

            // With no active page, Next starts at flattened index 0.
            var index = 0;

            if(_activePage != null) {
                index = GetPageIndex(_activePage);
                if(index != -1) {
                    var page = GetPage(++index);
                    // Skips pages hidden from the tree. Running past the end leaves an index that
                    // ShowPage rejects, so the wizard stays on the current page.
                    while(page != null && page.IsDisplayTreeNameVisible == false) {
                        page = GetPage(++index);
                    }
                }
            }

            // If the active page was not found, index stays -1 and ShowPage ignores it.
            ShowPage(index, true);
        }

        private void ShowPreviousPage() {
            if(PagesCount <= 0) {
                return;
            }

            // With no active page, Back starts at the last flattened index.
            var index = PagesCount - 1;

            if(_activePage != null) {
                index = GetPageIndex(_activePage);
                if(index != -1) {
                    var page = GetPage(--index);
                    // Skips pages hidden from the tree. Running below 0 makes GetPage return null,
                    // and ShowPage then ignores the negative index.
                    while(page != null && page.IsDisplayTreeNameVisible == false) {
                        page = GetPage(--index);
                    }
                }
            }

            ShowPage(index, true);
        }

        private void ShowPage(WizardPageViewModel viewModel, TransitionType transitionType) {
            if(viewModel != null) {
                var viewType = GetViewType(viewModel.GetType());
                if(viewType != null) {
                    // A new view instance is created on every navigation through the parameterless
                    // constructor of the type returned by GetViewType; a type that is not a
                    // UserControl is silently skipped.
                    var userControl = Activator.CreateInstance(viewType) as UserControl;
                    if(userControl != null) {
                        userControl.DataContext = viewModel;
                        ShowView(userControl, transitionType);
                    }
                }
            }
        }

        private bool ShowView(UserControl view, TransitionType transitionType) {
            var result = false;
            if(_pageTransition != null && view != null) {
                // The first page shown, when nothing is active yet, appears without animation.
                _pageTransition.TransitionType = _activePage == null? TransitionType.None : transitionType;
                _pageTransition.ShowPage(view);
                result = true;
            }
            return result;
        }

        private bool IsFirstPage() {
            // The first page is the first selectable one, not index 0, so Back is disabled there
            // even when unselectable pages come before it.
            return GetPageIndex(_activePage) == GetFirstSelectablePageIndex();
        }

        private bool IsLastPage() {
            // The last page is the final flattened index, counting sub-pages; if that page is
            // hidden from the tree, Next stays enabled on the last visible page but does nothing.
            return GetPageIndex(_activePage) == (PagesCount - 1);
        }

        private void UpdateButtonStates() {
            IsEnabledBack = IsFirstPage() == false;
            IsEnabledNext = IsLastPage() == false;
        }

        private TransitionType GetTransitionType(WizardPageViewModel viewModel) {
            var result = TransitionType.None;

            // Equal indexes, a missing target or no active page all give TransitionType.None.
            if(_activePage == null || viewModel == null) {
                result = TransitionType.None;
            } else {
                var currentPageNumber = GetPageIndex(_activePage);
                var targetPageNumber = GetPageIndex(viewModel);

                if(targetPageNumber > currentPageNumber) {
                    result = _navigateRightTransition;
                } else if(targetPageNumber < currentPageNumber) {
                    result = _navigateLeftTransition;
                }
            }
            return result;
        }

        public void AddPage(WizardPageViewModel pageViewModel) {
            // Pages are appended in display order; adding one before Pages is first read prevents
            // GetPages from being called.
            _pages.Add(pageViewModel);
        }

        #endregion
    }
}
