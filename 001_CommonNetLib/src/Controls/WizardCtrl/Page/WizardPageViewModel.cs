/*
 * Holds one node of a wizard's page tree: its labels, its validation-driven state, and the expand,
 * select and active flags that views bind to. Sub-pages are kept in a plain list filled through
 * AddPage. PageState is recomputed from the base IsValid on every read. After Initialize in
 * Minimized mode, the page also recomputes it whenever it raises an IsValid change on itself,
 * until Release removes that handler. Expanding a page opens its ancestors as well.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace CommonNetLib.Controls.WizardCtrl.Page
{
    public class WizardPageViewModel : UiElementViewModel
    {
        #region private required fields

        private List<WizardPageViewModel> _subPages = new List<WizardPageViewModel>();

        #endregion

        #region private fields

        /// <summary>
        /// The page whose name this instance shows. It is the instance itself for the public
        /// constructors and the wrapped page for the private one, so DisplayName and Init use that
        /// page's name.
        /// </summary>
        private readonly WizardPageViewModel _page;
        private readonly bool _isSelectable;
        private readonly Dispatcher _uiDispatcher;

        private string _name;
        private string _treeName;
        private bool _isActivePage = false;
        private bool _isExpanded = false;
        private bool _isSelected = false;
        private WizardPageState _pageState;
        private bool _isPageStateIconVisible = true;
        private bool _isDisplayTreeNameVisible;

        #endregion

        #region c'tors

        public WizardPageViewModel(string pageLabel, bool isSelectable = false) :
            base("WizardPageViewModel")
        {
            _page = this;
            _page._name = pageLabel;
            _page._treeName = string.Empty;
            _pageState = WizardPageState.Normal;
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            _isSelectable = isSelectable;
            _isDisplayTreeNameVisible = !string.IsNullOrEmpty(pageLabel);
            IsVisible = true;
        }

        /// <summary>
        /// _isSelectable is not set here, so pages built this way report IsSelectable as false.
        /// </summary>
        public WizardPageViewModel(string pageLabel, string treePageLabel) :
            base("WizardPageViewModel")
        {
            _page = this;
            _page._name = pageLabel;
            _page._treeName = treePageLabel;
            _isDisplayTreeNameVisible = !string.IsNullOrEmpty(treePageLabel);
            _pageState = WizardPageState.Normal;
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            IsVisible = true;
        }

        /// <summary>
        /// Wraps child in a new view model that takes its name from child, and passes this page to
        /// InitParent.
        /// </summary>
        private WizardPageViewModel CreateSubPage(WizardPageViewModel child)
        {
            var subPage = new WizardPageViewModel(child);
            subPage.InitParent(this, false);
            return subPage;
        }

        public WizardPageViewModel() :
            base("WizardPageViewModel")
        {
            _page = this;
            _isDisplayTreeNameVisible = true;
            _pageState = WizardPageState.Normal;
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            _isSelectable = true;
            IsVisible = true;
            // SubPages still returns the empty list from the field initializer here, so this
            // yields an empty list; children are added later with AddPage.
            _subPages = new List<WizardPageViewModel>(
                SubPages.Select(child => CreateSubPage(child)).ToList());
        }

        private WizardPageViewModel(WizardPageViewModel child)
            : base("WizardPageViewModel")
        {
            _page = child;
            _isDisplayTreeNameVisible = true;
            _pageState = WizardPageState.Normal;
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            IsVisible = true;
            _subPages = new List<WizardPageViewModel>(
                    SubPages.Select(subPage => CreateSubPage(subPage)).ToList());
        }

        #endregion

        #region public properties

        public Dispatcher UiDispatcher { get { return _uiDispatcher; } }
        public string DisplayName { get { return _page._name; } }
        /// <summary>
        /// Falls back to the display name when no tree label is set; for example, a page built with
        /// ("Step", "") shows "Step" in the tree.
        /// </summary>
        public string TreeDisplayName { get { return string.IsNullOrEmpty(_treeName) ? _page._name : _page._treeName; } }

        public WizardPageState PageState
        {
            get
            {
                // Each read recomputes the state from IsValid, so a value set from outside lasts
                // only until the next read, unless a derived class overrides UpdatePageState.
                UpdatePageState();
                return _pageState;
            }

            set
            {
                // Raising the event only on a real change stops a loop: the getter calls
                // UpdatePageState, which assigns through this setter, and an unconditional
                // notification would make bindings read the getter again.
                if (_pageState != value)
                {
                    _pageState = value;
                    OnPropertyChanged("PageState");
                }
            }
        }

        public bool IsPageStateIconVisible
        {
            get { return _isPageStateIconVisible; }
            set
            {
                _isPageStateIconVisible = value;
                OnPropertyChanged("IsPageStateIconVisible");
            }
        }

        public List<WizardPageViewModel> SubPages { get { return _subPages; } }
        public bool IsActivePage
        {
            get { return _isActivePage; }
            // Unlike IsExpanded and IsSelected, this raises PropertyChanged on every assignment,
            // even when the value is unchanged; IsPageStateIconVisible does the same.
            set
            {
                _isActivePage = value;
                OnPropertyChanged("IsActivePage");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expanding, even when the page is already expanded, sets IsExpanded on the
                // parent. The parent does the same, so this repeats upward until a parent is not a
                // WizardPageViewModel. Collapsing leaves the ancestors as they are.
                if (_isExpanded && Parent is WizardPageViewModel)
                {
                    (Parent as WizardPageViewModel).IsExpanded = true;
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsDisplayTreeNameVisible
        {
            get { return _isDisplayTreeNameVisible; }
            set
            {
                if (value != _isDisplayTreeNameVisible)
                {
                    _isDisplayTreeNameVisible = value;
                    OnPropertyChanged("IsDisplayTreeNameVisible");
                }
            }
        }

        public bool IsSelectable { get { return _isSelectable; } }

        public bool HasSubPages { get { return _subPages.Count > 0; } }

        #endregion

        #region event handlers

        /// <summary>
        /// Initialize hooks this to the page's own PropertyChanged, so an IsValid change recomputes
        /// PageState and notifies PageState if it differs.
        /// </summary>
        private void PagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValid")
                UpdatePageState();
        }

        #endregion

        #region public methods

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var bRes = base.Initialize(source, mode);

            // The handler is attached only in Minimized mode and only when base initialisation
            // succeeded; Release detaches it in Minimized mode.
            if (mode == UiElementInitializeMode.Minimized && bRes == true)
            {
                PropertyChanged += PagePropertyChanged;
            }

            return bRes;
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                PropertyChanged -= PagePropertyChanged;
            }

            return base.Release(source, mode);
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Writes the name on _page, which for a wrapper is the wrapped page; always returns true.
        /// </summary>
        protected bool Init(string name)
        {
            _page._name = name;
            return true;
        }

        protected virtual void UpdatePageState()
        {
            if (!IsValid)
            {
                PageState = WizardPageState.Error;
                return;
            }

            PageState = WizardPageState.Normal;
        }

        public void AddPage(WizardPageViewModel child)
        {
            if (_subPages == null)
            {
                _subPages = new List<WizardPageViewModel>();
            }
            _subPages.Add(child);

            // List<T> raises no change events of its own, so these notifications are what make
            // bound views reread SubPages and HasSubPages.
            OnPropertyChanged("SubPages");
            OnPropertyChanged("HasSubPages");
        }
        #endregion

    }

}
