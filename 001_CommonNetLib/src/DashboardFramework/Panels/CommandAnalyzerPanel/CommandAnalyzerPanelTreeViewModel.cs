/*
 * Drives the analyzer's command tree. It loads the command group hierarchy from the command
 * analyzer manager, wraps it in one root CommandGroupViewModel, expands the root and selects the
 * first item. Invoking a command from the tree either runs it at once or, when it has input
 * parameters, first shows a parameter dialog; after confirmation the dialog's format is adopted
 * and reported through CommandValueFormatTreeChanged. The tree is enabled or disabled from the
 * axis communication status, read on initialize and show and updated on every
 * CommunicationStateChanged. Subscriptions are made in the constructor, renewed on each Show and
 * dropped on a maximized Release, and the tree is rebuilt whenever the manager raises
 * CommandTreeLoaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel
{
    /// <summary>
    /// Represents the viewmodel of the command analyzer tree area
    /// </summary>
    public class CommandAnalyzerPanelTreeViewModel : PanelViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly CommandAnalyzerManagerProxy _commandAnalyzerManager;

        /// <summary>
        /// Always replaced as a whole list rather than edited in place, so bindings see changes
        /// only through the TreeCommands setter.
        /// </summary>
        private List<CommandGroupViewModel> _commandGroups = new List<CommandGroupViewModel>();
        /// <summary>
        /// Resolved once at construction and used only to show the parameter dialog.
        /// </summary>
        private readonly IDialogService _dialogService = ServiceLocator.Resolve<IDialogService>();
        /// <summary>
        /// Starts false and is set from the communication status in UpdateControls.
        /// </summary>
        private bool _isTreeEnabled;
        private bool _isTreeVisible = true;
        private ValueFormat _valueFormat;

        public CommandAnalyzerPanelTreeViewModel(AxisProxy axisProxy,
                                                 CommandAnalyzerManagerProxy commandAnalyzerManager,
                                                 ValueFormat valueFormat) : base(null, nameof(CommandAnalyzerPanelTreeViewModel))
        {
            _axisProxy = axisProxy;
            _commandAnalyzerManager = commandAnalyzerManager;
            _valueFormat = valueFormat;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 14);

            // Subscribed at construction, so tree loads and status changes are handled even before
            // the first Show.
            RegisterEvents();
        }

        /// <summary>
        /// Represents the list of commands
        /// </summary>
        public List<CommandGroupViewModel> TreeCommands
        {
            get => _commandGroups;
            set
            {
                _commandGroups = value;
                OnPropertyChanged(nameof(TreeCommands));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree is visible
        /// </summary>
        public bool IsTreeVisible
        {
            get => _isTreeVisible;
            set
            {
                _isTreeVisible = value;
                OnPropertyChanged(nameof(IsTreeVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree is enabled
        /// </summary>
        public bool IsTreeEnabled
        {
            get => _isTreeEnabled;
            set
            {
                _isTreeEnabled = value;
                OnPropertyChanged(nameof(IsTreeEnabled));
            }
        }

        /// <summary>
        /// Gets the minimum width of the tree area
        /// </summary>
        public int MinWidth
        {
            // Computed on each read: 265 while the tree is visible, 0 when it is hidden.
            get => IsTreeVisible ? 265 : 0;
        }

        /// <summary>
        /// Sets the value format of the commands in the tree
        /// </summary>
        public ValueFormat ValueFormat
        {
            get => _valueFormat;
            set
            {
                // Only a real change is reported. No property-changed notification is raised here;
                // the panel listens to CommandValueFormatTreeChanged and stores the format.
                if (ValueFormat != value)
                {
                    _valueFormat = value;

                    OnCommandValueFormatChanged();
                }
            }
        }

        /// <summary>
        /// Gets or set the command to toggle the side bar visibility
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public ICommand ToggleSideBarVisibility => _toggleSideBarVisibility ??
                                                   (_toggleSideBarVisibility = new DelegateCommand(OnToggleSideBarVisibility, () => true));

        /// <summary>
        /// In maximized mode the controls are set up first, and base.Initialize runs only if that
        /// succeeded. With no axis proxy, InitControls returns false, so the base initialization is
        /// skipped and false is returned. Other modes go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = true;

            if (mode == UiElementInitializeMode.Maximized)
                result = InitControls();

            if (result)
                result = base.Initialize(source, mode);

            return result;
        }

        private void RegisterEvents()
        {
            if (_axisProxy != null)
                _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;

            if (_commandAnalyzerManager != null)
                _commandAnalyzerManager.CommandTreeLoaded += OnCommandTreeLoaded;
        }

        private void UnregisterEvents()
        {
            if (_axisProxy != null)
                _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;

            if (_commandAnalyzerManager != null)
                _commandAnalyzerManager.CommandTreeLoaded -= OnCommandTreeLoaded;
        }

        private void OnCommandTreeLoaded(object sender, CommandTreeLoadedEventArgs e)
        {
            UpdateTree(e.CommandGroup);
        }


        /// <inheritdoc /> 
        public override bool Show()
        {
            // Removing before adding keeps one handler per event however often Show runs, because
            // removing a handler that is not attached has no effect.
            UnregisterEvents();

            RegisterEvents();

            // Re-reads the current status so the enabled state matches it even if no status event
            // arrived since the last update.
            if (_axisProxy?.StatusManager != null)
                UpdateControls(_axisProxy.StatusManager.CommunicationStatus);

            UpdateTree();

            return base.Show();
        }

        private void UpdateTree()
        {
            if (_commandAnalyzerManager != null)
            {
                var commandGroup = new CommandGroupProxy();

                // The manager fills the group through the ref argument. The tree is rebuilt only
                // when the call reports success; otherwise the previous tree is kept.
                if (_commandAnalyzerManager.GetCommandTree(ref commandGroup))
                {
                    UpdateTree(commandGroup);
                }

                // Runs whether or not the load succeeded, so it selects the first item of whatever
                // tree is present. With an empty list nothing is selected.
                SelectFirstTreeItem();
            }
        }

        private void SelectFirstTreeItem()
        {
            if (TreeCommands != null && TreeCommands.Count > 0)
                TreeCommands[0].IsSelected = true;
        }

        private void UpdateTree(CommandGroupProxy commandGroupProxy)
        {
            // A null group leaves the current tree unchanged. Otherwise the list is replaced by a
            // single root item wrapping the whole group.
            if (commandGroupProxy != null)
            {
                TreeCommands = new List<CommandGroupViewModel>
                {
                    new CommandGroupViewModel(this, commandGroupProxy)
                };

                // Expands only the root. Level becomes 1 and 1 <= 1, so the root expands. Its
                // children are visited with level 1, which becomes 2 > 1, so they stay collapsed.
                // A limit of 2 would also open the first child level.
                ExpandTree(TreeCommands, 0, 1);
            }
        }

        private void ExpandTree(List<CommandGroupViewModel> treeCommands, int level, int limitLevel)
        {
            // The incoming level is the caller's depth; incrementing it first gives the depth of
            // the items in treeCommands.
            level++;

            foreach (var item in treeCommands)
                if (level <= limitLevel)
                {
                    item.IsExpanded = true;

                    var subGroup = item.CommandGroupElements;

                    if (subGroup != null)
                        ExpandTree(subGroup, level, limitLevel);
                }
        }

        private void OpenParameterDialog(AnalyzerCommandViewModel analyzerCommand)
        {
            // The dialog starts with the tree's current format and is given the axis proxy.
            var parameterViewModel = new CommandParametersViewModel(analyzerCommand, ValueFormat)
            {
                AxisProxy = _axisProxy
            };

            // Only a result equal to true counts as confirmation, so any other result skips both
            // the invocation and the format change.
            var dialogResult = _dialogService.ShowDialog(this, parameterViewModel);

            if (dialogResult == true)
            {
                // The command sent is the one built by the dialog view model. The dialog's format
                // is adopted after the run and raises CommandValueFormatTreeChanged if it differs.
                InvokeCommand(parameterViewModel.GetCommandViewModel());

                ValueFormat = parameterViewModel.ValueFormat;
            }

            // Released on both paths once the dialog has closed.
            parameterViewModel.Release();
        }

        private void InvokeCommand(AnalyzerCommandViewModel analyzerCommand)
        {
            // Does nothing when there is no manager.
            _commandAnalyzerManager?.InvokeCommand(analyzerCommand.Command);
        }

        private bool InitControls()
        {
            var result = false;

            // Without an axis proxy the controls are not updated, and the false result makes
            // Initialize fail.
            if (_axisProxy != null)
                result = UpdateControls(_axisProxy.CommunicationStatus);

            return result;
        }

        private bool UpdateControls(CommunicationStatus communicationStatus)
        {
            // Only Disconnected disables the tree; every other status enables it. The method
            // always returns true.
            switch (communicationStatus)
            {
                case CommunicationStatus.Disconnected:
                    IsTreeEnabled = false;
                    break;

                default:
                    IsTreeEnabled = true;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Called when the command value format changes
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public event EventHandler<GenericEventArgs<ValueFormat>> CommandValueFormatTreeChanged;

        private void OnCommandValueFormatChanged()
        {
            CommandValueFormatTreeChanged?.Invoke(this, new GenericEventArgs<ValueFormat>(ValueFormat));
        }

        /// <inheritdoc />
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Events are dropped only for a maximized release; other modes keep the subscriptions
            // made at construction or on Show.
            if (mode == UiElementInitializeMode.Maximized)
                UnregisterEvents();

            return base.Release(source, mode);
        }


        public void ExecuteInvokeCommand(AnalyzerCommandViewModel commandViewModel)
        {
            // Commands that take input parameters go through the dialog; commands with none are
            // sent to the manager at once.
            if (commandViewModel.InputParameters.Count > 0)
                OpenParameterDialog(commandViewModel);
            else
                InvokeCommand(commandViewModel);
        }

        #region ICommand Properties

        // ReSharper disable once InconsistentNaming
        private ICommand _toggleSideBarVisibility;

        #endregion ICommand Properties

        #region  ICommand Methods

        private void OnToggleSideBarVisibility()
        {
            // Flips visibility; MinWidth follows on its next read.
            IsTreeVisible = !IsTreeVisible;
        }


        #endregion ICommand Methods


        #region EventHandlers
        private void OnCommunicationStateChanged(object sender,
                                                 CommunicationStatusChangedEventArgs args)
        {
            // Re-evaluates the enabled state from the new status.
            UpdateControls(args.NewStatus);
        }

        #endregion EventHandlers
    }
}
