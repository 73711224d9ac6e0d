/*
 * Hosts a multi-panel tool view. It holds a dashboard container tree, reads the header, content
 * and panel container out of it through null-safe lookup chains, and starts the dashboard with a
 * startup thread. Initialize and LoadParameterDictionary both run InitGenericDashboard. That
 * method sets up the controller/axis header and, only the first time after construction or
 * Release, creates the startup thread, initializes the container in minimized mode and runs the
 * thread. Show and Hide also act on child elements that are initialized in both modes. NavigateTo
 * and MaximizeMinimize pass panel labels on to the multi-panel container when one is present.
 */
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer;
using CommonNetLib.Views.BaseClasses.MultiPanel.Startup;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.BaseClasses.MultiPanel
{
    public class MultiPanelViewModel : ToolViewModel
    {
        /// <summary>
        /// The root of the dashboard tree. Every private lookup property starts here and yields
        /// null while this is null.
        /// </summary>
        private SingleDashboardContainerViewModel _dashboardContainerViewModel;
        /// <summary>
        /// Non-null from the first InitializeStartupThread call until Release. While it is set, a
        /// second dashboard initialization is blocked.
        /// </summary>
        private MultiPanelStartupThread _startupThread;

        public SingleDashboardContainerViewModel DashboardContainerViewModel
        {
            get { return _dashboardContainerViewModel; }
            set
            {
                _dashboardContainerViewModel = value;
                OnPropertyChanged("DashboardContainerViewModel");
            }
        }

        /// <summary>
        /// Null when there is no container or no generic dashboard, or when the header has another
        /// type. InitDashboardHeaderViewModel treats null as the signal to skip all dashboard
        /// setup.
        /// </summary>
        private ControllerAxisDashboardHeaderViewModel DashboardHeaderViewModel
        {
            get
            {
                ControllerAxisDashboardHeaderViewModel headerViewModel = null;

                if (DashboardContainerViewModel?.GenericDashboardViewModel?.HeaderViewModel is ControllerAxisDashboardHeaderViewModel)
                {
                    headerViewModel = DashboardContainerViewModel?.GenericDashboardViewModel?.HeaderViewModel as ControllerAxisDashboardHeaderViewModel;
                }

                return headerViewModel;
            }
        }

        private GenericDashboardViewModel GenericDashboardViewModel
        {
            get
            {
                GenericDashboardViewModel genericDashboardViewModel = null;

                GenericDashboardViewModel vm = DashboardContainerViewModel?.GenericDashboardViewModel;
                if (vm != null)
                {
                    genericDashboardViewModel = vm;
                }

                return genericDashboardViewModel;
            }
        }

        private DashboardContentViewModel DashboardContentViewModel
        {
            get
            {
                DashboardContentViewModel dashboardContentViewModel = null;

                DashboardContentViewModel vm = GenericDashboardViewModel?.ContentViewModel;
                if (vm != null)
                {
                    dashboardContentViewModel = vm;
                }

                return dashboardContentViewModel;
            }
        }

        /// <summary>
        /// The getter yields null when the content's panel container is not a
        /// MultiPanelContainerViewModel. The setter does nothing when there is no content view
        /// model, so an assignment made before the tree exists is lost.
        /// </summary>
        protected MultiPanelContainerViewModel MultiPanelContainerViewModel
        {
            get
            {
                MultiPanelContainerViewModel multiPanelContainerViewModel = null;

                if (DashboardContentViewModel?.PanelContainerViewModel is MultiPanelContainerViewModel)
                {
                    multiPanelContainerViewModel = DashboardContentViewModel?.PanelContainerViewModel as MultiPanelContainerViewModel;
                }

                return multiPanelContainerViewModel;
            }
            set
            {
                if (DashboardContentViewModel != null)
                {
                    DashboardContentViewModel.PanelContainerViewModel = value;
                }
            }
        }

        /// <summary>
        /// The dashboard is set up even when base loading fails, and the base result is returned
        /// unchanged.
        /// </summary>
        public override bool LoadParameterDictionary()
        {
            bool result = base.LoadParameterDictionary();
            InitGenericDashboard();
            return result;
        }

        /// <summary>
        /// Shows the view before setting up the dashboard. Returns true whenever base
        /// initialization succeeds, even if the dashboard setup did nothing.
        /// </summary>
        public override bool Initialize()
        {
            bool result = false;
            if (base.Initialize())
            {
                Show();

                InitGenericDashboard();

                result = true;
            }

            return result;
        }

        private bool InitDashboardHeaderViewModel()
        {
            bool result = false;
            if (DashboardHeaderViewModel != null)
            {
                DashboardHeaderViewModel.Init(Controller, Axis, TerminologyMode);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Without a ControllerAxisDashboardHeaderViewModel header, nothing else is set up: no
        /// startup thread is created and the container is not initialized.
        /// </summary>
        private void InitGenericDashboard()
        {
            if (InitDashboardHeaderViewModel())
                InitializeDashboard();
        }

        private bool InitializeDashboardContainerViewModel()
        {
            bool result = false;
            if (_dashboardContainerViewModel != null)
            {
                result = _dashboardContainerViewModel.Initialize(this, UiElementInitializeMode.Minimized);
            }

            return result;
        }

        /// <summary>
        /// Returns false when a thread already exists, so a second InitGenericDashboard call
        /// (Initialize after LoadParameterDictionary) skips container initialization. A thread
        /// whose Init fails stays stored, so later calls also return false until Release clears it.
        /// Dispatcher.CurrentDispatcher returns, or creates, the dispatcher of the calling thread,
        /// which ties the startup thread to whichever thread calls this.
        /// </summary>
        private bool InitializeStartupThread()
        {
            bool result = false;
            if (_startupThread == null)
            {
                _startupThread = new MultiPanelStartupThread(System.Windows.Threading.Dispatcher.CurrentDispatcher, this);
                if (_startupThread.Init())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits. The container is initialized only after the startup
        /// thread was created and initialized, and the thread runs only when both steps succeeded.
        /// </summary>
        private void InitializeDashboard()
        {
            if (InitializeStartupThread() &&
                InitializeDashboardContainerViewModel())
            {
                RunStartupThread();
            }
        }

        /// <summary>
        /// Does nothing when the container or its generic dashboard is absent.
        /// </summary>
        protected void InitHeaderVisibility(bool visible)
        {
            if (DashboardContainerViewModel != null && DashboardContainerViewModel.GenericDashboardViewModel != null)
                DashboardContainerViewModel.GenericDashboardViewModel.IsHeaderVisible = visible;
        }

        /// <summary>
        /// Keeps only direct children that are initialized in both Minimized and Maximized mode; a
        /// child ready in only one mode is left out of Show and Hide. Returns a new list, which is
        /// empty when ChildElements is null.
        /// </summary>
        private IEnumerable<UiElementViewModel> GetAllPanelInitializedUiElements()
        {
            List<UiElementViewModel> uiElements = new List<UiElementViewModel>();

            if (ChildElements != null)
            {
                foreach (UiElementViewModel element in ChildElements)
                {
                    if (element.IsInitialized(UiElementInitializeMode.Minimized) &&
                         element.IsInitialized(UiElementInitializeMode.Maximized))
                    {
                        uiElements.Add(element);
                    }
                }
            }

            return uiElements;
        }

        /// <summary>
        /// The startup thread is released and cleared first, so a later InitGenericDashboard can
        /// create a new one.
        /// </summary>
        public override bool Release()
        {
            ReleaseStartupThread();

            if (IsVisible)
                Hide();

            // The header that the dashboard container showed stops following the controller and
            // axis events.
            DashboardHeaderViewModel?.Hide();

            return base.Release();
        }

        /// <summary>
        /// Shows only hidden children and stops at the first child whose Show fails, returning
        /// false and leaving the rest hidden. Children are still shown when base.Show failed.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            foreach (UiElementViewModel psu in GetAllPanelInitializedUiElements())
            {
                if (psu.IsVisible == false &&
                    psu.Show() == false)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors Show: it hides visible children and stops at the first failure.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();

            foreach (UiElementViewModel psu in GetAllPanelInitializedUiElements())
            {
                if (psu.IsVisible && psu.Hide() == false)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Run is called before Resume; both are skipped when no thread exists.
        /// </summary>
        private void RunStartupThread()
        {
            if (_startupThread != null)
            {
                _startupThread.Run();
                _startupThread.Resume();
            }
        }

        private void ReleaseStartupThread()
        {
            if (_startupThread != null)
            {
                _startupThread.Release();
                _startupThread = null;
            }
        }

        /// <summary>
        /// Returns false when no multi-panel container is present; otherwise it returns the
        /// container's own result for the label.
        /// </summary>
        public bool NavigateTo(string panelLabel)
        {
            bool result = false;
            if (MultiPanelContainerViewModel != null)
                result = MultiPanelContainerViewModel.NavigateTo(panelLabel);

            return result;
        }

        public bool MaximizeMinimize(string panelLabel)
        {
            bool result = false;
            if (MultiPanelContainerViewModel != null)
                result = MultiPanelContainerViewModel.MaximizeMinimize(panelLabel);

            return result;
        }
    }
}
