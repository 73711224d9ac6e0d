/*
 * Builds a wizard view model around one shared WizardPageNavigator. The constructor creates the
 * navigator first and then a header, a navigation-tree side bar, page content and a button footer,
 * giving each section the navigator as its page-event and navigation source. Assigning PageData
 * pushes the data to the navigator, the tree and the footer, and then resets the navigator's
 * selection. Initialize in Minimized mode hands Axis, Controller and TerminologyMode to the header
 * and initializes the side bar and footer before the base class. Show and Hide are passed on to
 * child elements, and Finish or Cancel raise the matching status event.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Footer;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Header;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Navigation;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.Views.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses
{
    public class WizardViewModel : UiElementViewModel, IWizardControl, IWizardStatusEvents
    {
        /// <summary>
        /// Backing fields for the section properties below, whose setters raise property-change
        /// notification.
        /// </summary>
        private WizardFooterViewModel _footer;
        private WizardPageDataModel _pageData;
        private WizardSideBarViewModel _sideBar;
        private WizardContentViewModel _content;
        private WizardHeaderViewModel _header;

        #region Constructors
        public WizardViewModel() : base(@"WizardViewModel")
        {
            // The navigator has to exist before the sections are created, because each Create
            // method copies PageNavigator into the new section. If this call came later, every
            // section would receive null.
            CreatePageNavigator();

            CreateHeader();
            CreateSideBar();
            CreateContent();
            CreateFooter();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Read by InitializeHeader and GetControllerVersion, so it has to be set before Initialize
        /// is called for the header to receive it.
        /// </summary>
        public AxisProxy Axis { get; set; }

        /// <summary>
        /// Returns null when Axis has not been set.
        /// </summary>
        public IAxisInfo AxisInfo => Axis?.AxisInfo;

        public ControllerProxy Controller { get; set; }

        public TerminologyMode TerminologyMode { get; set; }

        /// <summary>
        /// Gets or sets PageData.
        /// </summary>
        public WizardPageDataModel PageData
        {
            get { return _pageData; }
            // Every assignment, including the same value or null, first distributes the data
            // through OnPageDataChanged and only then notifies bindings. That way the navigator
            // and sections already hold the new data when the view refreshes.
            set
            {
                _pageData = value;
                OnPageDataChanged();
                OnPropertyChanged("PageData");
            }
        }

        /// <summary>
        /// Gets or sets Header.
        /// </summary>
        public WizardHeaderViewModel Header
        {
            get { return _header; }
            set
            {
                _header = value;
                OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// Gets or sets SideBar.
        /// </summary>
        public WizardSideBarViewModel SideBar
        {
            get { return _sideBar; }
            set
            {
                _sideBar = value;
                OnPropertyChanged("SideBar");
            }
        }

        /// <summary>
        /// Gets or sets the wizard content.
        /// </summary>
        public WizardContentViewModel Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Gets or sets the wizard footer.
        /// </summary>
        public WizardFooterViewModel Footer
        {
            get { return _footer; }
            set
            {
                _footer = value;
                OnPropertyChanged("Footer");
            }
        }

        /// <summary>
        /// The single navigator shared by the side bar, content and footer. Replacing it after
        /// construction does not update the references those sections already hold.
        /// </summary>
        protected WizardPageNavigator PageNavigator { get; set; }
        #endregion
        #region Methods
        private void CreateHeader()
        {
            CreateControllerAxisHeaderViewModel();
        }

        private void CreateSideBar()
        {
            CreateNavigationTree();
        }

        private void CreateContent()
        {
            CreatePageContent();
        }

        private void CreateFooter()
        {
            CreateButtonFooter();
        }

        private void CreateControllerAxisHeaderViewModel()
        {
            var header = new WizardControllerAxisHeaderViewModel();
            header.InitParent(this);
            Header = header;
        }

        private WizardNavigationTreeViewModel CreateNavigationTreeViewModel()
        {
            // The same navigator object fills both roles, PageNavigation and PageEvents, so
            // navigating from the tree and reacting to page changes use one shared state.
            var navigation = new WizardNavigationTreeViewModel { PageNavigation = PageNavigator, PageEvents = PageNavigator };
            navigation.InitParent(this);
            return navigation;
        }

        private void CreateNavigationTree()
        {
            SideBar = CreateNavigationTreeViewModel();
        }

        private void CreatePageContent()
        {
            var content = new WizardPageContentViewModel { PageEvents = PageNavigator };
            content.InitParent(this);
            Content = content;
        }

        private void CreateButtonFooter()
        {
            // Besides the navigator, the footer receives this view model as its WizardControl,
            // which gives it access to Finish and Cancel.
            var footer = new WizardButtonFooterViewModel { PageEvents = PageNavigator, PageNavigation = PageNavigator, WizardControl = this };
            footer.InitParent(this);
            Footer = footer;
        }

        private void CreatePageNavigator()
        {
            PageNavigator = new WizardPageNavigator();
        }

        private void OnPageDataChanged()
        {
            // Sections only receive the data when they still have the concrete types created in
            // the constructor. A replacement of another type set through the SideBar or Footer
            // setter is skipped. SetDefaultSelection runs last so that the selection is made after
            // every receiver already holds the new data.
            if (PageNavigator != null)
            {
                PageNavigator.PageData = PageData;
                if (SideBar is WizardNavigationTreeViewModel) (SideBar as WizardNavigationTreeViewModel).PageData = PageData;
                if (Footer is WizardButtonFooterViewModel) (Footer as WizardButtonFooterViewModel).PageData = PageData;
                PageNavigator.SetDefaultSelection();
            }
        }

        /// <summary>
        /// Passes the group and sub-page indexes straight to the navigator, which interprets them
        /// and handles the range.
        /// </summary>
        public void ActivatePageGroup(int pageGroup, int subPage)
        {
            PageNavigator.ActivatePageGroup(pageGroup, subPage);
        }

        /// <summary>
        /// Sections are only set up in Minimized mode. In any other mode, only the base
        /// initialization runs.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitializeHeader(mode);
                InitializeSideBar(mode);
                InitializeFooter(mode);
            }

            return base.Initialize(source, mode);
        }

        private void InitializeFooter(UiElementInitializeMode mode)
        {
            if (Footer is WizardButtonFooterViewModel) (Footer as WizardButtonFooterViewModel).Initialize(this, mode);
        }

        private void InitializeSideBar(UiElementInitializeMode mode)
        {
            if (SideBar is WizardNavigationTreeViewModel) (SideBar as WizardNavigationTreeViewModel).Initialize(this, mode);
        }

        private void InitializeHeader(UiElementInitializeMode mode)
        {
            // Axis, Controller and TerminologyMode are copied into the header only at this point.
            // Changing them on the wizard later does not reach the header until Initialize runs
            // again.
            if (Header is WizardControllerAxisHeaderViewModel)
            {
                var header = Header as WizardControllerAxisHeaderViewModel;
                header.Axis = Axis;
                header.Controller = Controller;
                header.TerminologyMode = TerminologyMode;
                header.Initialize(this, mode);
            }
        }

        /// <summary>
        /// Shows this element first and then its children. The Equals check skips this instance if
        /// it appears among its own children, which would otherwise show it a second time. The
        /// result reflects only the base call.
        /// </summary>
        public override bool Show()
        {
            var isSuccess = base.Show();

            if (ChildElements != null)
            {
                foreach (var childElement in ChildElements)
                {
                    if (!childElement.Equals(this)) childElement.Show();
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Hides in the reverse order of Show: children first, then this element. The result is
        /// that of the base call.
        /// </summary>
        public override bool Hide()
        {
            if (ChildElements != null)
            {
                foreach (var childElement in ChildElements)
                {
                    if (!childElement.Equals(this)) childElement.Hide();
                }
            }

            return base.Hide();
        }

        /// <summary>
        /// Reads through Axis.Controller, not through the Controller property. It returns false
        /// with a null controllerVersion when Axis or its controller is missing or when GetVersion
        /// fails. The four counters start at 0 and are filled by the GetVersion call.
        /// </summary>
        protected bool GetControllerVersion(out ControllerVersion controllerVersion)
        {
            var isSuccess = false;
            var controller = Axis?.Controller;
            ushort hardwareVersion = 0;
            ushort softwareVersion = 0;
            ushort applicationNumber = 0;
            ushort applicationVersion = 0;
            controllerVersion = null;

            if (controller != null && controller.GetVersion(ref hardwareVersion, ref softwareVersion, ref applicationNumber, ref applicationVersion))
            {
                controllerVersion = new ControllerVersion
                {
                    HardwareVersion = hardwareVersion,
                    SoftwareVersion = softwareVersion,
                    ApplicationNumber = applicationNumber,
                    ApplicationVersion = applicationVersion
                };
                isSuccess = true;
            }

            return isSuccess;
        }
        #endregion
        #region IWizardStatusEvents
        /// <summary>
        /// The <see cref="EventHandler" /> event that is raised when the final WizardPage has been processed.
        /// </summary>
        public event EventHandler WizardFinished;

        protected virtual void OnWizardFinished()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null dereference.
            EventHandler WizardFinished = this.WizardFinished;
            if (WizardFinished != null)
            {
                WizardFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The <see cref="EventHandler" /> event that is raised when the wizard has been canceled.
        /// </summary>
        public event EventHandler WizardCanceled;

        protected virtual void OnWizardCanceled()
        {
            EventHandler WizardCanceled = this.WizardCanceled;
            if (WizardCanceled != null)
            {
                WizardCanceled(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IWizardControl
        /// <summary>
        /// Raises WizardFinished synchronously and returns true whether or not anyone is
        /// subscribed.
        /// </summary>
        public bool Finish()
        {
            OnWizardFinished();
            return true;
        }

        /// <summary>
        /// Raises WizardCanceled synchronously and always reports success.
        /// </summary>
        public bool Cancel()
        {
            OnWizardCanceled();
            return true;
        }

        #endregion
    }
}
