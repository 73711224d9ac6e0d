/*
 * Builds the command analyzer panel from three child view models: tree, command trace and command
 * details. Each child is created lazily on first read, given this panel as parent and subscribed
 * to its format event. Two value formats are kept, both starting as Hex: one shared by the trace
 * and details areas, and one for the tree. Each is handed to a child when that child is built. A
 * format change from the trace or details area is stored and pushed to whichever of those two
 * children exist, while the tree's format is only stored. A command selected in the trace is
 * forwarded to the details area, and the Delete key is swallowed on preview.
 */
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel
{
    /// <summary>
    /// Represents the command analyzer dashboard panel view
    /// </summary>
    public sealed class CommandAnalyzerPanelViewModel : PanelViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly CommandAnalyzerManagerProxy _commandAnalyzerManager;
        private CommandAnalyzerPanelTreeViewModel _commandAnalyzerPanelTreeViewModel;
        private CommandAnalyzerPanelCommandTraceViewModel _commandAnalyzerPanelCommandTraceViewModel;
        private CommandAnalyzerPanelCommandDetailsViewModel _commandAnalyzerPanelCommandDetailsViewModel;
        private ICommand _previewKeyDownCommand;
        /// <summary>
        /// Shared by the trace and details areas and handed to each when it is created.
        /// </summary>
        private ValueFormat _valueFormatTrace = ValueFormat.Hex;
        /// <summary>
        /// Given to the tree view model when it is created and updated from that view model's
        /// format event.
        /// </summary>
        private ValueFormat _valueFormatTree = ValueFormat.Hex;

        public CommandAnalyzerPanelViewModel(AxisProxy axisProxy, CommandAnalyzerManagerProxy commandAnalyzerManager) :
            base(null, nameof(CommandAnalyzerPanelViewModel))
        {
            _axisProxy = axisProxy;
            _commandAnalyzerManager = commandAnalyzerManager;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 14);
        }

        /// <summary>
        /// Gets the view model of the command anayzer tree area
        /// </summary>
        public CommandAnalyzerPanelTreeViewModel TreeViewModel
        {
            // Created on first read and cached for later reads.
            get => _commandAnalyzerPanelTreeViewModel ?? (_commandAnalyzerPanelTreeViewModel = CreateCommandAnalyzerPanelTreeViewModel());
        }

        /// <summary>
        /// Gets the view model of the command anayzer trace area
        /// </summary>
        public CommandAnalyzerPanelCommandTraceViewModel CommandTraceViewModel
        {
            get
            {
                if (_commandAnalyzerPanelCommandTraceViewModel == null)
                {
                    _commandAnalyzerPanelCommandTraceViewModel = CreateCommandAnalyzerPanelCommandTraceViewModel();

                    // Wired only when the trace view model is first created, so the trace can
                    // report selections through CommandSelected.
                    _commandAnalyzerPanelCommandTraceViewModel.SelectCommandAction = CommandSelected;
                }

                return _commandAnalyzerPanelCommandTraceViewModel;
            }
        }

        /// <summary>
        /// Gets the view model of the command anayzer details area
        /// </summary>
        public CommandAnalyzerPanelCommandDetailsViewModel CommandDetailsViewModel
        {
            get => _commandAnalyzerPanelCommandDetailsViewModel ?? (_commandAnalyzerPanelCommandDetailsViewModel = CreateCommandAnalyzerPanelCommandDetailsViewModel());
        }

        /// <summary>
        /// Gets the command on a key press
        /// </summary>
        public ICommand PreviewKeyDownCommand
        {
            get => _previewKeyDownCommand ??
                   (_previewKeyDownCommand = new DelegateCommand<KeyEventArgs>(OnPreviewKeyDown,
                           e => true));
        }

        private void CommandSelected(CommandItemModel item)
        {
            // Uses the field instead of the property, so a selection made before the details area
            // exists is dropped rather than creating it.
            _commandAnalyzerPanelCommandDetailsViewModel?.CommandSelectionChanged(item);
        }

        private CommandAnalyzerPanelTreeViewModel CreateCommandAnalyzerPanelTreeViewModel()
        {
            var createViewModel = new CommandAnalyzerPanelTreeViewModel(_axisProxy, _commandAnalyzerManager, _valueFormatTree);
            // Subscribed before InitParent, so every format change raised from then on reaches
            // this panel.
            createViewModel.CommandValueFormatTreeChanged += OnValueFormatTreeChanged;
            createViewModel.InitParent(this);
            return createViewModel;
        }

        private CommandAnalyzerPanelCommandTraceViewModel CreateCommandAnalyzerPanelCommandTraceViewModel()
        {
            var createViewModel = new CommandAnalyzerPanelCommandTraceViewModel(_axisProxy, _commandAnalyzerManager, _valueFormatTrace);
            createViewModel.CommandValueFormatChanged += OnValueFormatChanged;
            createViewModel.InitParent(this);
            return createViewModel;
        }

        private CommandAnalyzerPanelCommandDetailsViewModel CreateCommandAnalyzerPanelCommandDetailsViewModel()
        {
            // Details is built with the trace format, so both areas start with the same format.
            var createViewModel = new CommandAnalyzerPanelCommandDetailsViewModel(_commandAnalyzerManager, _valueFormatTrace);
            // Trace and details report into the same handler, which keeps their formats in step.
            createViewModel.ValueFormatChanged += OnValueFormatChanged;
            createViewModel.InitParent(this);
            return createViewModel;
        }

        #region EventHandlers
        private void OnValueFormatChanged(object sender, GenericEventArgs<ValueFormat> e)
        {
            // Pushing the value back to the child that raised it does nothing for the details view
            // model, whose setter ignores an equal value.
            _valueFormatTrace = e.Parameter;

            // Either view model may not exist yet; one created later is built with the stored
            // format.
            if (_commandAnalyzerPanelCommandTraceViewModel != null)
                _commandAnalyzerPanelCommandTraceViewModel.ValueFormat = _valueFormatTrace;
            if (_commandAnalyzerPanelCommandDetailsViewModel != null)
                _commandAnalyzerPanelCommandDetailsViewModel.ValueFormat = _valueFormatTrace;
        }

        private void OnValueFormatTreeChanged(object sender, GenericEventArgs<ValueFormat> e)
        {
            // Only stored, because the tree view model already holds the new value when it raises
            // the event.
            _valueFormatTree = e.Parameter;
        }

        private void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key other than Delete passes through untouched.
            if (e.Key == Key.Delete)
                IgnoreDeleteKey(ref e);
        }

        private void IgnoreDeleteKey(ref KeyEventArgs e)
        {
            // Marking the preview event handled stops WPF from routing this Delete press any
            // further, so the focused control does not act on it.
            e.Handled = true;
        }
        #endregion EventHandlers
    }
}
