/*
 * Panel that shows the parameters of one controller or one axis, as a list view model when
 * minimized and as a tree view model when maximized. Initialize creates and loads the content for
 * the given mode. Show applies the device filter chosen by Label, starts updates on the current
 * content and publishes it through ParameterContentViewModel, which the panel template selector
 * renders. Hide, OnMaximized and OnMinimized stop updates on content that is hidden or inactive,
 * and Release closes and drops the content for one mode.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using CommonNetLib.DashboardFramework.Controls.ParameterFilter;
    using CommonNetLib.DashboardFramework.Panels.BaseClasses;
    using CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Controller;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.MvvmFramework.ViewModels;
    using CommonNetLib.Themes;

    public class ParameterPanelViewModel : PanelViewModel
    {
        /// <summary>
        /// Created lazily by InitializeTreeView and set back to null by Release in maximized mode.
        /// </summary>
        private ParameterTreeViewModel _parameterTreeGridViewModel;

        /// <summary>
        /// Created lazily by InitializeListView and set back to null by Release in minimized mode.
        /// </summary>
        private ParameterListViewModel _parameterListViewModel;

        private ViewModelBase _parameterContentViewModel;

        /// <summary>
        /// Uses initialize mode None for the visibility setup.
        /// </summary>
        public ParameterPanelViewModel(ControllerProxy controllerProxy, ParameterFilterProxy parameterFilterProxy, string label)
            : this(controllerProxy, parameterFilterProxy, label, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.None)
        {
        }

        public ParameterPanelViewModel(AxisProxy axisProxy, ParameterFilterProxy parameterFilterProxy, string label)
            : this(axisProxy, parameterFilterProxy, label, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.None)
        {
        }

        /// <summary>
        /// The resource dictionary must be created before Prefix is set, because LabelParameters
        /// reads from it.
        /// </summary>
        public ParameterPanelViewModel(ControllerProxy controllerProxy, ParameterFilterProxy parameterFilterProxy, string label, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode initializeMode)
            : base(null, "ParameterPanel", 0)
        {
            this.ResourceDictionary = this.CreateResourceDictionary();

            // Only DtmController is set here, so the controller branches are taken throughout.
            this.DtmController = controllerProxy;
            this.ParameterFilterProxy = parameterFilterProxy;

            // Prefix is null when the resource key is missing.
            this.Prefix = this.LabelParameters;
            this.Label = label;

            this.SetAfterInitVisibility(initializeMode, true);
            this.SetHelpId(32, 1, 0, 0);

            return;
        }

        public ParameterPanelViewModel(AxisProxy axisProxy, ParameterFilterProxy parameterFilterProxy, string label, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode initializeMode)
            : base(null, "ParameterPanel", 0)
        {
            this.ResourceDictionary = this.CreateResourceDictionary();
            // Only DtmAxis is set here, so the axis branches are taken throughout.
            this.DtmAxis = axisProxy;
            this.ParameterFilterProxy = parameterFilterProxy;

            this.Prefix = this.LabelParameters;
            this.Label = label;

            this.SetAfterInitVisibility(initializeMode, true);
            this.SetHelpId(32, 1, 0, 0);

            return;
        }

        public event EventHandler<ParameterFilterEventArgs> ParameterFilterChanged;

        /// <summary>
        /// Null when the key is missing. SetParameterFilter compares Label against this value, so a
        /// null Label would then select the default filter.
        /// </summary>
        public string LabelAllParameters
        {
            get
            {
                string labelAllParameters = null;

                if (this.ResourceDictionary.Contains(ResourceKeys.LabelAllParametersKey))
                {
                    labelAllParameters = (string)this.ResourceDictionary[ResourceKeys.LabelAllParametersKey];
                }

                return labelAllParameters;
            }
        }

        public string LabelParameters
        {
            get
            {
                if (this.ResourceDictionary.Contains(ResourceKeys.LabelParametersKey))
                {
                    return (string)this.ResourceDictionary[ResourceKeys.LabelParametersKey];
                }

                return null;
            }
        }

        public ControllerProxy DtmController { get; set; }

        public AxisProxy DtmAxis { get; set; }

        /// <summary>
        /// Get-only and set only in the constructors, so every content view model of this panel
        /// shares one filter.
        /// </summary>
        private ParameterFilterProxy ParameterFilterProxy { get; }

        private ResourceDictionary ResourceDictionary { get; }

        public ViewModelBase ParameterContentViewModel
        {
            get
            {
                return this._parameterContentViewModel;
            }

            set
            {
                this._parameterContentViewModel = value;
                this.OnPropertyChanged(nameof(this.ParameterContentViewModel));

                return;
            }
        }

        private ResourceDictionary CreateResourceDictionary()
        {
            // Builds a pack URI from the running assembly's name; for an assembly named MyLib this
            // gives "/MyLib;component/Themes/Generic.xaml".
            Uri uriSource = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);
            return new ResourceDictionary() { Source = uriSource };
        }

        /// <summary>
        /// Content is created only when the mode matches the panel's visibility for that mode;
        /// base.Initialize runs in every case.
        /// </summary>
        public override bool Initialize(object source, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            if (mode == CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Minimized && this.IsVisibleMinimized)
            {
                this.LoggingOpeningView("ParameterPanel-Initialize Minimized Before");

                this.InitializeListView();

                this.LoggingOpeningView("ParameterPanel-Initialize Minimized End");
            }
            else if (mode == CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Maximized && this.IsVisibleMaximized)
            {
                this.LoggingOpeningView("ParameterPanel-Initialize Maximized Before");

                this.InitializeTreeView();

                this.LoggingOpeningView($"ParameterPanel-Initialize Maximized End: Count = {this.GetNbOfParameterViewModels()}");
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Closes only the content that matches the mode. ParameterContentViewModel is cleared
        /// anyway, even when content for the other mode still exists.
        /// </summary>
        public override bool Release(object source, CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            this.LoggingOpeningView("ParameterPanel-Close Before");

            if (mode == CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Maximized && this._parameterTreeGridViewModel != null)
            {
                this._parameterTreeGridViewModel.Close();

                this._parameterTreeGridViewModel = null;
            }

            if (mode == CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Minimized && this._parameterListViewModel != null)
            {
                this._parameterListViewModel.Close();

                this._parameterListViewModel = null;
            }

            this.ParameterContentViewModel = null;

            this.LoggingOpeningView("ParameterPanel-Close End");

            return base.Release(source, mode);
        }

        /// <summary>
        /// Does nothing while a list already exists, and the controller takes precedence over the
        /// axis. LoadCompleted is subscribed before Load because Load raises it synchronously.
        /// </summary>
        private void InitializeListView()
        {
            if (this._parameterListViewModel == null)
            {
                if (this.DtmController != null)
                {
                    this._parameterListViewModel = new ParameterListViewModel(this.DtmController, this.ParameterFilterProxy);
                }
                else if (this.DtmAxis != null)
                {
                    this._parameterListViewModel = new ParameterListViewModel(this.DtmAxis, this.ParameterFilterProxy);
                }

                if (this._parameterListViewModel != null)
                {
                    this._parameterListViewModel.LoadCompleted += this.OnListLoadCompleted;

                    this._parameterListViewModel.Load();
                }
            }
        }

        /// <summary>
        /// Does nothing while a tree already exists. Both handlers are subscribed before Load, and
        /// filter changes from the tree are forwarded through this panel's own event.
        /// </summary>
        private void InitializeTreeView()
        {
            if (this._parameterTreeGridViewModel == null)
            {
                if (this.DtmController != null)
                {
                    this._parameterTreeGridViewModel = new ParameterTreeViewModel(this.DtmController, this.ParameterFilterProxy);

                    this._parameterTreeGridViewModel.LoadCompleted += this.OnTreeLoadCompleted;
                    this._parameterTreeGridViewModel.ParameterFilterChanged += this.OnParameterFilterChanged;

                    this._parameterTreeGridViewModel.Load();
                }
                else
                {
                    if (this.DtmAxis != null)
                    {
                        this._parameterTreeGridViewModel = new ParameterTreeViewModel(this.DtmAxis, this.ParameterFilterProxy);

                        this._parameterTreeGridViewModel.LoadCompleted += this.OnTreeLoadCompleted;
                        this._parameterTreeGridViewModel.ParameterFilterChanged += this.OnParameterFilterChanged;

                        this._parameterTreeGridViewModel.Load();
                    }
                }
            }
        }

        /// <summary>
        /// The filter is applied before the view starts updating. Only the filter result is
        /// returned; the results of ShowView and base.Show are ignored.
        /// </summary>
        public override bool Show()
        {
            this.LoggingOpeningView("ParameterPanel-Show Before");

            bool result = this.SetParameterFilter();

            this.ShowView();

            this.LoggingOpeningView("ParameterPanel-Show End");

            base.Show();
            return result;
        }

        /// <summary>
        /// Stops updates only on the content that matches the current IsMaximized state and is
        /// currently published.
        /// </summary>
        public override bool Hide()
        {
            this.LoggingOpeningView("ParameterPanel-Hide Before");

            if (this.IsMaximized)
            {
                ParameterTreeViewModel parameterTreeViewModel = this.ParameterContentViewModel as ParameterTreeViewModel;

                if (parameterTreeViewModel != null)
                {
                    parameterTreeViewModel.HideView();
                }
            }
            else
            {
                ParameterListViewModel parameterListViewModel = this.ParameterContentViewModel as ParameterListViewModel;

                if (parameterListViewModel != null)
                {
                    parameterListViewModel.HideView();
                }
            }

            this.LoggingOpeningView("ParameterPanel-Hide End");

            return base.Hide();
        }

        /// <summary>
        /// The content property is assigned even when that content is null, which clears what the
        /// panel displays.
        /// </summary>
        private void ShowView()
        {
            if (this.IsMaximized)
            {
                if (this._parameterTreeGridViewModel != null)
                {
                    this._parameterTreeGridViewModel.ShowView();
                }

                this.ParameterContentViewModel = this._parameterTreeGridViewModel;
            }
            else
            {
                if (this._parameterListViewModel != null)
                {
                    this._parameterListViewModel.ShowView();
                }

                this.ParameterContentViewModel = this._parameterListViewModel;
            }

            return;
        }

        /// <summary>
        /// Uses ordinal string equality and returns false when the panel has no filter.
        /// </summary>
        public bool IsEqual(string filterName)
        {
            bool result = false;

            if (this.ParameterFilterProxy != null)
            {
                if (this.ParameterFilterProxy.Name == filterName)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Stops the list's updates when the panel maximizes; the tree is not started here.
        /// </summary>
        protected override void OnMaximized()
        {
            base.OnMaximized();

            if (this._parameterListViewModel != null)
            {
                this._parameterListViewModel.HideView();
            }

            return;
        }

        /// <summary>
        /// Stops the tree's updates when the panel minimizes; the list is not started here.
        /// </summary>
        protected override void OnMinimized()
        {
            base.OnMinimized();

            if (this._parameterTreeGridViewModel != null)
            {
                this._parameterTreeGridViewModel.HideView();
            }

            return;
        }

        /// <summary>
        /// The content is swapped before the base class handles the maximize.
        /// </summary>
        public override bool Maximize(FrameworkElement source)
        {
            this.Maximize();

            return base.Maximize(source);
        }

        public override bool Maximize(CommonNetLib.DashboardFramework.BaseClasses.UiElement.UiElementViewModel source)
        {
            this.Maximize();

            return base.Maximize(source);
        }

        public override bool Minimize(FrameworkElement source)
        {
            this.Minimize();

            return base.Minimize(source);
        }

        public override bool Minimize(CommonNetLib.DashboardFramework.BaseClasses.UiElement.UiElementViewModel source)
        {
            this.Minimize();

            return base.Minimize(source);
        }

        /// <summary>
        /// Only swaps the published content while the panel is visible; it does not call ShowView,
        /// so no updates are started here.
        /// </summary>
        private void Maximize()
        {
            if (this.IsVisible)
            {
                this.ParameterContentViewModel = this._parameterTreeGridViewModel;
            }

            return;
        }

        /// <summary>
        /// Only swaps the published content while the panel is visible; it does not call ShowView,
        /// so no updates are started here.
        /// </summary>
        private void Minimize()
        {
            if (this.IsVisible)
            {
                this.ParameterContentViewModel = this._parameterListViewModel;
            }

            return;
        }

        private void OnListLoadCompleted(object sender, EventArgs eventArgs)
        {
            this.LoggingOpeningView("ParameterPanel-ListLoaded");

            return;
        }

        private void OnTreeLoadCompleted(object sender, EventArgs eventArgs)
        {
            this.LoggingOpeningView("ParameterPanel-TreeLoaded");

            return;
        }

        /// <summary>
        /// Re-raises the tree's filter change with this panel as the sender.
        /// </summary>
        protected virtual void OnParameterFilterChanged(object sender, ParameterFilterEventArgs eventArgs)
        {
            var handler = this.ParameterFilterChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }

            return;
        }

        /// <summary>
        /// A Label equal to the all-parameters label selects the default filter, and any other
        /// Label selects the filter of that name. When both proxies are set, the axis result
        /// overwrites the controller result.
        /// </summary>
        private bool SetParameterFilter()
        {
            bool flag = false;

            if (this.DtmController != null)
            {
                flag = this.Label == this.LabelAllParameters ? this.DtmController.SetDefaultParameterFilter() : this.DtmController.SetSelectedParameterFilter(this.Label);
            }

            if (this.DtmAxis != null)
            {
                flag = this.Label == this.LabelAllParameters ? this.DtmAxis.SetDefaultParameterFilter() : this.DtmAxis.SetSelectedParameterFilter(this.Label);
            }

            return flag;
        }

        /// <summary>
        /// The axis takes precedence; for example, AxisId 2 gives "Axis 2". The result is empty
        /// when neither proxy is set.
        /// </summary>
        protected override string GetSourceItemId()
        {
            string deviceId = string.Empty;

            if (this.DtmAxis != null)
            {
                deviceId = $"Axis {this.DtmAxis.AxisId}";
            }
            else if (this.DtmController != null)
            {
                deviceId = "Controller";
            }

            return deviceId;
        }

        /// <summary>
        /// Counts only the tree's view models, and returns 0 while no tree exists.
        /// </summary>
        private int GetNbOfParameterViewModels()
        {
            int nb = 0;
            if (this._parameterTreeGridViewModel != null)
            {
                nb = this._parameterTreeGridViewModel.GetNbOfParameterViewModels();
            }

            return nb;
        }
    }
}
