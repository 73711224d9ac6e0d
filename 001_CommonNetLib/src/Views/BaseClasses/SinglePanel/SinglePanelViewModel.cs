/*
 * Hosts a single-panel tool view. It holds a dashboard container tree, reads the header, content
 * and SinglePanelContainerViewModel out of it through null-checked lookup properties, and forwards
 * the assigned panel content into that container. Initialize and LoadParameterDictionary both run
 * InitGenericDashboard. That method sets up the controller/axis header and, only the first time
 * after construction or Release, creates a SinglePanelStartupThread, initializes the container in
 * minimized mode and runs the thread. Show and Hide also reach child elements initialized in both
 * modes. Release clears the thread before hiding the view and its header.
 */
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.PanelContainers.SinglePanelContainer;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.Views.BaseClasses.SinglePanel.Startup;
using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.BaseClasses.SinglePanel
{
    public class SinglePanelViewModel : ToolViewModel
    {
        /// <summary>
        /// Held here as well as in the container, but it is forwarded only at the moment of
        /// assignment.
        /// </summary>
        private PanelViewModel _panelContentViewModel;
        private SingleDashboardContainerViewModel _dashboardContainerViewModel;
        private SinglePanelStartupThread _startupThread;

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
        /// The value is forwarded before the change notification, so listeners see the container
        /// already updated. If no SinglePanelContainerViewModel exists at that moment, the value
        /// stays only here; setting DashboardContainerViewModel later does not forward it.
        /// </summary>
        public PanelViewModel PanelContentViewModel
        {
            get { return _panelContentViewModel; }
            set
            {
                _panelContentViewModel = value;
                OnPanelContentViewModelChange();
                OnPropertyChanged("PanelContentViewModel");
            }
        }

        private ControllerAxisDashboardHeaderViewModel DashboardHeaderViewModel
        {
            get
            {
                ControllerAxisDashboardHeaderViewModel headerViewModel = null;
                if (DashboardContainerViewModel != null)
                {
                    GenericDashboardViewModel genericDashboardViewModel =
                        DashboardContainerViewModel.GenericDashboardViewModel;
                    if (genericDashboardViewModel != null)
                    {
                        if (genericDashboardViewModel.HeaderViewModel is ControllerAxisDashboardHeaderViewModel)
                        {
                            headerViewModel = genericDashboardViewModel.HeaderViewModel as ControllerAxisDashboardHeaderViewModel;
                        }
                    }
                }
                return headerViewModel;
            }
        }

        private GenericDashboardViewModel GenericDashboardViewModel
        {
            get
            {
                GenericDashboardViewModel genericDashboardViewModel = null;

                if (DashboardContainerViewModel != null)
                {
                    GenericDashboardViewModel vm = DashboardContainerViewModel.GenericDashboardViewModel;
                    if (vm != null)
                    {
                        genericDashboardViewModel = vm;
                    }
                }

                return genericDashboardViewModel;
            }
        }

        private DashboardContentViewModel DashboardContentViewModel
        {
            get
            {
                DashboardContentViewModel dashboardContentViewModel = null;
                if (GenericDashboardViewModel != null)
                {
                    DashboardContentViewModel vm = GenericDashboardViewModel.ContentViewModel;
                    if (vm != null)
                    {
                        dashboardContentViewModel = vm;
                    }
                }

                return dashboardContentViewModel;
            }
        }

        /// <summary>
        /// Null when there is no content view model or when its panel container is not a
        /// SinglePanelContainerViewModel.
        /// </summary>
        private SinglePanelContainerViewModel SinglePanelContainerViewModel
        {
            get
            {
                SinglePanelContainerViewModel singlePanelContainerViewModel = null;

                if (DashboardContentViewModel != null)
                {
                    SinglePanelContainerViewModel vm =
                        DashboardContentViewModel.PanelContainerViewModel as SinglePanelContainerViewModel;
                    if (vm != null)
                    {
                        singlePanelContainerViewModel = vm;
                    }
                }

                return singlePanelContainerViewModel;
            }
        }

        /// <summary>
        /// A null panel content is passed through as well, which clears the container's content.
        /// </summary>
        private void OnPanelContentViewModelChange()
        {
            if (SinglePanelContainerViewModel != null)
            {
                SinglePanelContainerViewModel.PanelContentViewModel =
                    _panelContentViewModel;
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
        /// initialization succeeds, whether or not the dashboard setup did anything.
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

        /// <summary>
        /// Passes Controller, Axis and TerminologyMode to the header. Without a
        /// ControllerAxisDashboardHeaderViewModel header it returns false, which stops the rest of
        /// the dashboard setup.
        /// </summary>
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
        /// Returns false once a thread exists, so the second InitGenericDashboard call skips
        /// container initialization. A thread whose Init failed stays stored until Release.
        /// Dispatcher.CurrentDispatcher returns, or creates, the calling thread's dispatcher.
        /// </summary>
        private bool InitializeStartupThread()
        {
            bool result = false;
            if (_startupThread == null)
            {
                _startupThread = new SinglePanelStartupThread(System.Windows.Threading.Dispatcher.CurrentDispatcher, this);
                if (_startupThread.Init())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The container is initialized only after the thread was created and initialized, and the
        /// thread runs only when both succeeded.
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
        /// Releasing and clearing the thread first lets a later InitGenericDashboard create a new
        /// one.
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
        /// Shows only hidden children and stops at the first failing Show, returning false and
        /// leaving later children hidden. Children are still shown when base.Show failed.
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
        /// Returns a new list of direct children initialized in both Minimized and Maximized mode.
        /// The list is empty when ChildElements is null.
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
        /// Does nothing when the container or its generic dashboard is absent.
        /// </summary>
        protected void InitHeaderVisibility(bool visible)
        {
            if(DashboardContainerViewModel != null && DashboardContainerViewModel.GenericDashboardViewModel != null)
                DashboardContainerViewModel.GenericDashboardViewModel.IsHeaderVisible = visible;
        }

        /// <summary>
        /// Run precedes Resume; both are skipped when no thread exists.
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
    }
}
