/*
 * Shows one parameter panel for each saved parameter filter of a controller or an axis, plus a
 * final panel, named with the localized all-parameters label, that uses the proxy's own filter. A
 * minimized Initialize pushes the user-level filter to the proxy and builds the panels if the
 * panel manager already has a dispatcher; otherwise it flags the work, and InitView performs it
 * once the view arrives. Panel creation and selection are always marshalled onto that dispatcher,
 * and only the panel matching the selected filter is initialized up front. Routed filter events
 * from the panels, handled only while maximized, add and remove panels to match the proxy's filter
 * list. Axis filter-change events, subscribed between Show and Hide, re-apply the user-level
 * filter and release the panels.
 */
namespace CommonNetLib.DashboardFramework.PanelContainers.ParameterPanelContainer
{
     using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
     using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
     using CommonNetLib.DashboardFramework.Controls.ParameterFilter;
     using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header;
     using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer;
     using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header;
     using CommonNetLib.DashboardFramework.Panels.BaseClasses;
     using CommonNetLib.DashboardFramework.Panels.ParameterPanel;
     using CommonNetLib.ManagedProxy.Axis;
     using CommonNetLib.ManagedProxy.Controller;
     using CommonNetLib.ManagedProxy.UserLevelManager.Definitions;
     using CommonNetLib.ManagedProxy.UserLevelManager.Events;
     using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
     using CommonNetLib.Themes;
     using System.Collections.Generic;
     using System.Collections.ObjectModel;
     using System.Linq;
     using System.Windows;
     using System.Windows.Controls;

     public class ParameterPanelContainerViewModel : MultiPanelContainerViewModel
     {
          /// <summary>
          /// Controller variant: DtmAxis stays null, so every branch that tests DtmController first
          /// takes the controller path.
          /// </summary>
          public ParameterPanelContainerViewModel(int functionId, ManagedProxy.Controller.ControllerProxy controllerProxy) : base("ParameterPanelContainerViewModel")
          {
               this.FunctionId = functionId;
               this.DtmController = controllerProxy;
          }

          /// <summary>
          /// Axis variant: DtmController stays null, so the axis branches are used, and Show
          /// subscribes to the axis ParameterFilterChanged event.
          /// </summary>
          public ParameterPanelContainerViewModel(int functionId, ManagedProxy.Axis.AxisProxy axisProxy) : base("ParameterPanelContainerViewModel")
          {
               this.FunctionId = functionId;
               this.DtmAxis = axisProxy;
          }

          #region Properties
          /// <summary>
          /// Guards the panel creation that waits for the view: the startup thread initializes the
          /// container, the UI thread hands it the view.
          /// </summary>
          private readonly object _panelCreationLock = new object();
          /// <summary>
          /// Set when a minimized Initialize ran before any dispatcher existed; InitView reads and
          /// clears it under the same lock, so only one of the two threads acts on a given pending
          /// request.
          /// </summary>
          private bool _isPanelCreationPending;

          /// <summary>
          /// Passed to CreateParameterFilter and compared with the FunctionId of incoming axis
          /// filter-change events.
          /// </summary>
          private int FunctionId { get; }
          private ManagedProxy.Controller.ControllerProxy DtmController { get; }
          private ManagedProxy.Axis.AxisProxy DtmAxis { get; }

          /// <summary>
          /// Each label is null when its key is missing from the resources.
          /// </summary>
          public string LabelParameters
          {
               get
               {
                    return ResourceDictionary.Contains(ResourceKeys.LabelParametersKey) ? (string)ResourceDictionary[ResourceKeys.LabelParametersKey] : null;
               }
          }

          public string LabelActiveFilter
          {
               get
               {
                    return ResourceDictionary.Contains(ResourceKeys.LabelActiveFilterKey) ? (string)ResourceDictionary[ResourceKeys.LabelActiveFilterKey] : null;
               }
          }

          /// <summary>
          /// Besides being a caption, this value is the name of the all-parameters panel and the
          /// fallback selection, so several comparisons below depend on it.
          /// </summary>
          public string LabelAllParameters
          {
               get
               {
                    return ResourceDictionary.Contains(ResourceKeys.LabelAllParametersKey) ? (string)ResourceDictionary[ResourceKeys.LabelAllParametersKey] : null;
               }
          }
          #endregion

          #region Initialize, Show/Hide
          public override bool Initialize(object source, UiElementInitializeMode mode)
          {
               // Panels are built only on the minimized initialization; initializing maximized
               // reuses panels that already exist. The panels are created on the view's
               // dispatcher, so before the view arrives they are left to InitView.
               if (mode == UiElementInitializeMode.Minimized)
               {
                    // Runs on every minimized initialization, even when panel creation is
                    // deferred, so the proxy already holds the user-level filter when InitView
                    // later builds the panels.
                    InitCurrentUserLevelFilter();

                    bool createPanels;
                    // Reading the dispatcher and setting the flag in one locked step keeps
                    // InitView from slipping between them: either this call sees the dispatcher
                    // and builds the panels, or it marks them pending for InitView.
                    lock (_panelCreationLock)
                    {
                         createPanels = this.PanelManager.Dispatcher != null;
                         _isPanelCreationPending = !createPanels;
                    }

                    if (createPanels)
                    {
                         // Called outside the lock because creation can block on Dispatcher.Invoke
                         // to the UI thread; holding the lock there could deadlock with InitView
                         // waiting on it from that thread.
                         CreateParameterPanelsBasedOnFilters();
                    }
               }

               // The base initialization runs only after the panels above have been added.
               return base.Initialize(source, mode);
          }

          /// <summary>
          /// Creates the panels that the minimized initialization left while the view was missing.
          /// </summary>
          public override void InitView(MultiPanelContainerView view)
          {
               // The pending check comes after base.InitView, so a dispatcher made available by
               // the view is seen by the check below.
               base.InitView(view);

               bool createPanels;
               lock (_panelCreationLock)
               {
                    // Without a dispatcher the flag stays set, so a later InitView can still
                    // create the panels.
                    createPanels = _isPanelCreationPending && this.PanelManager.Dispatcher != null;
                    if (createPanels)
                    {
                         _isPanelCreationPending = false;
                    }
               }

               if (createPanels)
               {
                    CreateParameterPanelsBasedOnFilters();
               }
          }

          public override bool Show()
          {
               // Removing before adding leaves a single handler even when Show is called
               // repeatedly. Only axis containers listen to this event.
               if (this.DtmAxis != null)
               {
                    this.DtmAxis.ParameterFilterChanged -= OnParameterFilterChanged;
                    this.DtmAxis.ParameterFilterChanged += OnParameterFilterChanged;
               }

               return base.Show();
          }

          public override bool Hide()
          {
               if (this.DtmAxis != null)
               {
                    // After Hide, filter changes on the axis no longer re-apply the user-level
                    // filter or release panels.
                    this.DtmAxis.ParameterFilterChanged -= OnParameterFilterChanged;
               }

               return base.Hide();
          }

          private void OnParameterFilterChanged(object sender, ParameterFilterChangedEventArgs e)
          {
               // Only changes for this function id and the axis dashboard parameter panel data are
               // handled; any other event is ignored.
               if (e.FunctionId == this.FunctionId && e.FunctionData == UserLevelManagerDefinitions.FunctionDataAxisDashboardParameterPanel)
               {
                    InitCurrentUserLevelFilter();
                    ReinitializeParameterPanels();
               }
          }
          #endregion Initialize, Show/Hide

          #region Manage Routed Events
          /// <summary>
          /// Overload for the routed events that each panel raises; it is attached in
          /// CreatePanelViewModel. A sender of another type arrives as null.
          /// </summary>
          private void OnParameterFilterChanged(object sender, ParameterFilterEventArgs e)
          {
               if (e != null)
               {
                    UpdateParameterFilters(sender as ParameterPanelViewModel, e.Name, e.Status);
               }
          }
          #endregion Manage Routed Events

          #region Header
          protected override PanelContainerHeaderViewModel CreatePanelContainerHeaderViewModel()
          {
               // The combo starts with only the all-parameters label.
               return new PanelContainerComboHeaderViewModel(this, this.PanelManager)
               {
                    Label = this.LabelParameters,
                    ComboLabel = this.LabelActiveFilter,
                    ComboItems = new ObservableCollection<string> { this.LabelAllParameters }
               };
          }
          #endregion Header

          #region ParameterFilters
          /// <summary>
          /// Existence is decided by the panel name alone. The result is false when there is no
          /// PanelManager.
          /// </summary>
          private bool IsParameterFilterExisting(ParameterFilterProxy parameterFilter)
          {
               bool isPanelExisting = false;

               if (this.PanelManager != null)
               {
                    isPanelExisting = this.PanelManager.IsPanelExisting(parameterFilter.Name);
               }

               return isPanelExisting;
          }

          /// <summary>
          /// The all-parameters label is added to the known names so that its panel is never
          /// reported as unused. RemoveUnusedParameterFilters removes every label that
          /// PanelManager.GetPanelLabels returns.
          /// </summary>
          private List<string> GetUnusedParameterFilterLabels(List<ParameterFilterProxy> parameterFilterProxies)
          {
               List<string> unusedParameterFilterLabels = new List<string>();

               if (this.PanelManager != null)
               {
                    List<string> parameterFilterLabels = GetParameterFilterNames(parameterFilterProxies);

                    if (parameterFilterLabels != null)
                    {
                         parameterFilterLabels.Add(this.LabelAllParameters);
                         unusedParameterFilterLabels = this.PanelManager.GetPanelLabels(parameterFilterLabels);
                    }
               }

               return unusedParameterFilterLabels;
          }

          /// <summary>
          /// A null input gives an empty list, never null.
          /// </summary>
          private List<string> GetParameterFilterNames(List<ParameterFilterProxy> parameterFilterProxies)
          {
               List<string> parameterFilterNames = new List<string>();

               if (parameterFilterProxies != null)
               {
                    foreach (ParameterFilterProxy parameterFilterProxy in parameterFilterProxies)
                    {
                         parameterFilterNames.Add(parameterFilterProxy.Name);
                    }
               }

               return parameterFilterNames;
          }

          private void InitCurrentUserLevelFilter()
          {
               ParameterFilterProxy userLevelFilter;
               userLevelFilter = GetUserLevelFilter();

               if (userLevelFilter != null)
               {
                    SetUserLevelFilter(userLevelFilter);
               }
          }

          /// <summary>
          /// A filter with no parameter ids counts as absent, so SetUserLevelFilter is skipped and
          /// the proxy keeps whatever user-level filter it had.
          /// </summary>
          private ParameterFilterProxy GetUserLevelFilter()
          {
               ParameterFilterProxy userLevelFilter = null;
               ParameterFilterProxy filter = CreateUserLevelFilter();

               if (filter != null && filter.ParameterUniqueIds.Any())
               {
                    userLevelFilter = filter;
               }

               return userLevelFilter;
          }

          private void SetUserLevelFilter(ParameterFilterProxy userLevelFilter)
          {
               if (userLevelFilter != null)
               {
                    if (this.DtmController != null)
                    {
                         this.DtmController.SetUserLevelFilter(userLevelFilter);
                    }
                    else if (this.DtmAxis != null)
                    {
                         this.DtmAxis.SetUserLevelFilter(userLevelFilter);
                    }
               }
          }

          /// <summary>
          /// The function data differs by target: controller dashboard versus axis dashboard.
          /// </summary>
          private ParameterFilterProxy CreateUserLevelFilter()
          {
               ParameterFilterProxy parameterFilter = null;

               if (this.DtmController != null)
               {
                    parameterFilter = this.DtmController.CreateParameterFilter(this.FunctionId, UserLevelManagerDefinitions.FunctionDataControllerDashboardParameterPanel);
               }
               else if (this.DtmAxis != null)
               {
                    parameterFilter = this.DtmAxis.CreateParameterFilter(this.FunctionId, UserLevelManagerDefinitions.FunctionDataAxisDashboardParameterPanel);
               }

               return parameterFilter;
          }
          #endregion ParameterFilters

          #region ParameterPanels
          /// <summary>
          /// If the proxy cannot return its filters, nothing is created, including the
          /// all-parameters panel. Empty filters are skipped. The selection is read once, and each
          /// panel compares its name against it.
          /// </summary>
          private void CreateParameterPanelsBasedOnFilters()
          {
               List<ParameterFilterProxy> parameterFilters;

               if (GetParameterFilters(out parameterFilters))
               {
                    string selectedFilterName = GetSelectedFilterName();

                    foreach (ParameterFilterProxy parameterFilterProxy in parameterFilters)
                    {
                         if (!parameterFilterProxy.IsEmpty)
                         {
                              CreateParameterPanelView(parameterFilterProxy, selectedFilterName);
                         }
                    }

                    // The "all parameters" panel is always added last, after the saved filters,
                    // using the own filter of the controller or axis the container was built for
                    // and the localized label as its name.
                    CreateParameterPanelView(this.DtmController != null ? this.DtmController.ParameterFilter : this.DtmAxis.ParameterFilter, this.LabelAllParameters, selectedFilterName);
                    // Looks up the selected panel by name and initializes it in the container's
                    // current mode. If no panel has that name, nothing happens; for example, the
                    // selection may name an empty filter that the loop skipped.
                    SelectParameterPanel(selectedFilterName);
               }
          }

          /// <summary>
          /// The overloads fill in defaults step by step: the container's InitializeMode and
          /// DoWaitForInit, then the filter's own name, then whether this panel is the selected
          /// one.
          /// </summary>
          private void CreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, string selectedFilterName)
          {
               CreateParameterPanelView(parameterFilterProxy, this.InitializeMode, this.DoWaitForInit, selectedFilterName);
          }

          private void CreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, string filterName, string selectedFilterName)
          {
               CreateParameterPanelView(parameterFilterProxy, filterName, this.InitializeMode, this.DoWaitForInit, selectedFilterName);
          }

          /// <summary>
          /// A null filter is ignored without error; this includes a null ParameterFilter on the
          /// proxy for the all-parameters panel.
          /// </summary>
          private void CreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, UiElementInitializeMode initializeMode, bool waitForInit, string selectedFilterName)
          {
               if (parameterFilterProxy != null)
               {
                    string filterName = parameterFilterProxy.Name;
                    CreateParameterPanelView(parameterFilterProxy, filterName, initializeMode, waitForInit, selectedFilterName);
               }
          }

          private void CreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, string filterName, UiElementInitializeMode initializeMode, bool waitForInit, string selectedFilterName)
          {
               // Only the panel whose name equals the selection is initialized now. Example: with
               // selection "Motion" and filters "Motion" and "IO", only the Motion panel is
               // initialized and IO is added uninitialized.
               bool doInitializeFilter = filterName == selectedFilterName;
               CreateParameterPanelView(parameterFilterProxy, filterName, doInitializeFilter, initializeMode, waitForInit);
          }

          private void CreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, string filterName, bool doInitializeFilter, UiElementInitializeMode initializeMode, bool waitForInit)
          {
               // Without a dispatcher nothing is created and no error is raised, which is why
               // Initialize defers the work instead of calling this early.
               if (this.PanelManager?.Dispatcher != null)
               {
                    if (this.PanelManager.Dispatcher.CheckAccess())
                    {
                         DoCreateParameterPanelView(parameterFilterProxy, filterName, doInitializeFilter, initializeMode, waitForInit);
                    }
                    else
                    {
                         // Off the UI thread, the call re-enters this same overload synchronously
                         // on the dispatcher thread, where CheckAccess then passes. Invoke blocks
                         // until the panel has been added.
                         this.PanelManager.Dispatcher.Invoke(new System.Action<ParameterFilterProxy, string, bool, UiElementInitializeMode, bool>(CreateParameterPanelView), new object[] { parameterFilterProxy, filterName, doInitializeFilter, initializeMode, waitForInit });
                    }
               }
          }

          /// <summary>
          /// The view model is created and wired first, initialized only when selected, and then
          /// wrapped in a view and added. A null view leaves the view model unadded.
          /// </summary>
          public void DoCreateParameterPanelView(ParameterFilterProxy parameterFilterProxy, string filterName, bool doInitializeFilter, UiElementInitializeMode initializeMode, bool waitForInit)
          {
               PanelViewModel panelViewModel = CreatePanelViewModel(parameterFilterProxy, filterName);

               if (doInitializeFilter)
               {
                    InitializePanelViewModel(panelViewModel, initializeMode, waitForInit);
               }

               UserControl panelView = CreatePanelView(panelViewModel);

               if (panelView != null)
               {
                    AddPanel(panelView, panelViewModel);
               }
          }

          public PanelViewModel CreatePanelViewModel(ParameterFilterProxy parameterFilter, string filterName)
          {
               // IsVisibleMinimized is false only for the all-parameters panel, so a minimized
               // container shows just the saved-filter panels.
               ParameterPanelViewModel panelViewModel = new ParameterPanelViewModel(this.DtmAxis, parameterFilter, filterName) { IsVisibleMinimized = filterName != this.LabelAllParameters };
               panelViewModel.InitParent(this, false);
               // This subscription routes the panel's filter events into UpdateParameterFilters.
               panelViewModel.ParameterFilterChanged += OnParameterFilterChanged;
               return panelViewModel;
          }

          public UserControl CreatePanelView(PanelViewModel panelViewModel)
          {
               // The outer DataContext is the container, which supplies the labels; the LayoutRoot
               // binds to the panel's own view model.
               return new ParameterPanelView()
               {
                    DataContext = this,
                    LayoutRoot = { DataContext = panelViewModel }
               };
          }

          private ParameterPanelViewModel FindPanelViewModel(string filterName)
          {
               ParameterPanelViewModel parameterPanelViewModel = null;

               if (this.PanelManager != null)
               {
                    parameterPanelViewModel = this.PanelManager.FindPanelViewModel(filterName) as ParameterPanelViewModel;
               }

               return parameterPanelViewModel;
          }
          #endregion ParameterPanels

          #region UpdatePanel
          /// <summary>
          /// Acts only while maximized. It syncs the panel set with the proxy, refreshes the
          /// sending panel when its current filter was modified, and then navigates to the filter
          /// named in the event.
          /// </summary>
          private void UpdateParameterFilters(ParameterPanelViewModel panelViewModel, string selectedFilterName, ParameterFilterEventStatus eventStatus)
          {
               if (IsMaximized)
               {
                    UpdateParameterFilters();

                    if (eventStatus == ParameterFilterEventStatus.CurrentModified)
                    {
                         RefreshPanelViewModel(panelViewModel);
                    }

                    // Navigation follows the sync, so a panel for a newly saved filter already
                    // exists to navigate to.
                    NavigateTo(selectedFilterName);
               }
          }

          private void UpdateParameterFilters()
          {
               List<ParameterFilterProxy> parameterFilterProxies;

               if (GetParameterFilters(out parameterFilterProxies))
               {
                    // Adding comes before removing; both work from the same filter list fetched
                    // once.
                    AddNewParameterFilters(parameterFilterProxies);
                    RemoveUnusedParameterFilters(parameterFilterProxies);
               }
          }

          private void AddNewParameterFilters(List<ParameterFilterProxy> parameterFilterProxies)
          {
               foreach (ParameterFilterProxy parameterFilterProxy in parameterFilterProxies)
               {
                    if (!IsParameterFilterExisting(parameterFilterProxy))
                    {
                         // New panels are initialized at once in maximized mode and wait for
                         // initialization, since this path runs only while the container is
                         // maximized.
                         CreateParameterPanelView(parameterFilterProxy, parameterFilterProxy.Name, true, UiElementInitializeMode.Maximized, true);
                    }
               }
          }

          private void RemoveUnusedParameterFilters(List<ParameterFilterProxy> parameterFilterProxies)
          {
               List<string> unusedParameterFilterLabels = GetUnusedParameterFilterLabels(parameterFilterProxies);

               if (unusedParameterFilterLabels != null)
               {
                    foreach (string unusedParameterFilterLabel in unusedParameterFilterLabels)
                    {
                         RemovePanel(unusedParameterFilterLabel);
                    }
               }
          }
          #endregion UpdatePanel

          #region ComboBox
          /// <summary>
          /// The out list is preset to empty, so the result is false with an empty list when
          /// neither proxy is set. Otherwise the proxy call supplies both the list and the result.
          /// </summary>
          private bool GetParameterFilters(out List<ParameterFilterProxy> parameterFilters)
          {
               bool success = false;
               parameterFilters = new List<ParameterFilterProxy>();

               if (this.DtmController != null)
               {
                    success = this.DtmController.GetParameterFilters(out parameterFilters);
               }
               else if (this.DtmAxis != null)
               {
                    success = this.DtmAxis.GetParameterFilters(out parameterFilters);
               }

               return success;
          }

          /// <summary>
          /// Falls back to the first saved filter's name, whether or not that filter is empty. With
          /// no filters, or when fetching fails, the all-parameters label is used.
          /// </summary>
          private string GetFirstOrDefaultFilterName()
          {
               string defaultFilterName = this.LabelAllParameters;
               List<ParameterFilterProxy> parameterFilters;

               if (GetParameterFilters(out parameterFilters))
               {
                    if (parameterFilters.Count > 0)
                    {
                         defaultFilterName = parameterFilters[0].Name;
                    }
               }

               return defaultFilterName;
          }

          /// <summary>
          /// A selection in the header combo is stored on the proxy rather than switching panels
          /// here.
          /// </summary>
          public override void UpdatePanelSelection(string label)
          {
               SetSelectedFilterName(label);
          }

          /// <summary>
          /// The proxy's stored selection is used when the call succeeds with a non-empty name;
          /// otherwise GetFirstOrDefaultFilterName decides.
          /// </summary>
          private string GetSelectedFilterName()
          {
               string selectedFilterName = string.Empty;
               string filterName = string.Empty;

               if (this.DtmController != null)
               {
                    if (this.DtmController.GetSelectedParameterFilter(ref filterName))
                    {
                         selectedFilterName = filterName;
                    }
               }
               else if (this.DtmAxis != null)
               {
                    if (this.DtmAxis.GetSelectedParameterFilter(ref filterName))
                    {
                         selectedFilterName = filterName;
                    }
               }

               if (string.IsNullOrEmpty(selectedFilterName))
               {
                    selectedFilterName = GetFirstOrDefaultFilterName();
               }

               return selectedFilterName;
          }

          /// <summary>
          /// The name is stored even for the all-parameters label, and in that case the proxy's
          /// default filter is also reset.
          /// </summary>
          private void SetSelectedFilterName(string filterName)
          {
               if (this.DtmController != null)
               {
                    this.DtmController.SetSelectedParameterFilter(filterName);

                    if (filterName == this.LabelAllParameters)
                    {
                         this.DtmController.SetDefaultParameterFilter();
                    }
               }
               else if (this.DtmAxis != null)
               {
                    this.DtmAxis.SetSelectedParameterFilter(filterName);

                    if (filterName == this.LabelAllParameters)
                    {
                         this.DtmAxis.SetDefaultParameterFilter();
                    }
               }
          }

          /// <summary>
          /// Uses the same dispatcher marshalling as panel creation; without a dispatcher nothing
          /// is selected.
          /// </summary>
          private void SelectParameterPanel(string filterName)
          {
               if (this.PanelManager?.Dispatcher != null)
               {
                    if (this.PanelManager.Dispatcher.CheckAccess())
                    {
                         DoSelectParameterPanel(filterName);
                    }
                    else
                    {
                         this.PanelManager.Dispatcher.Invoke(new System.Action<string>(SelectParameterPanel), new object[] { filterName });
                    }
               }
          }

          private void DoSelectParameterPanel(string filterName)
          {
               ParameterPanelViewModel parameterPanelViewModel = FindPanelViewModel(filterName);

               if (parameterPanelViewModel != null)
               {
                    InitializePanelViewModel(parameterPanelViewModel, this.InitializeMode, this.DoWaitForInit);
               }
          }
          #endregion ComboBox

          #region ReInitialize
          /// <summary>
          /// Each visible parameter panel records its current mode so its visibility can be
          /// restored after the next initialization. The all-parameters panel counts only when
          /// maximized; for example, a visible but minimized all-parameters panel records nothing.
          /// </summary>
          private void ReinitializeParameterPanels()
          {
               foreach (UiElementViewModel uiElementViewModel in this.ChildElements)
               {
                    if (uiElementViewModel is ParameterPanelViewModel)
                    {
                         if (uiElementViewModel.IsVisible && ((uiElementViewModel.Label == this.LabelAllParameters && uiElementViewModel.IsMaximized) || uiElementViewModel.Label != this.LabelAllParameters))
                         {
                              uiElementViewModel.SetAfterInitVisibility(uiElementViewModel.IsMaximized ? UiElementInitializeMode.Maximized : UiElementInitializeMode.Minimized, true);
                         }

                         // Every parameter panel, visible or not, is released in both modes.
                         uiElementViewModel.Release(this, UiElementInitializeMode.Maximized);
                         uiElementViewModel.Release(this, UiElementInitializeMode.Minimized);
                    }
               }
          }
          #endregion ReInitialize
     }
}
