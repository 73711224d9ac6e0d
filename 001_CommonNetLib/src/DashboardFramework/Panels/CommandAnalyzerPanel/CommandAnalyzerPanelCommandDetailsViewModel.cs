/*
 * Holds the state behind the command analyzer's details area: whether the area is expanded, the
 * hex or decimal value format, and a lazily built DetailsViewModel that receives the selected
 * command. The format flows both ways. A change made here, or one reported by the inner details
 * view model, is raised as ValueFormatChanged, and the owning panel answers by pushing the stored
 * value back into this view model and the trace view model. Show subscribes to the manager's
 * trace-deleted event and Hide unsubscribes. Because Show adds the handler without removing one
 * first, Show and Hide need to be called in pairs.
 */
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using System;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel
{
    /// <summary>
    /// Represents the details component when a command is selected
    /// </summary>
    public class CommandAnalyzerPanelCommandDetailsViewModel : UiElementViewModel
    {
        /// <summary>
        /// Backing field that is assigned only in the ValueFormat setter, so every real change
        /// raises the change event.
        /// </summary>
        private ValueFormat _valueFormat;
        private CommandAnalyzerManagerProxy _commandAnalyzerManager;
        private DetailsViewModel _detailsViewModel;
        /// <summary>
        /// Starts true, so the details area is open until the view collapses it.
        /// </summary>
        private bool _isDetailsExpanded = true;

        public CommandAnalyzerPanelCommandDetailsViewModel(CommandAnalyzerManagerProxy commandAnalyzerManager, ValueFormat valueFormat) :
            base(nameof(CommandAnalyzerPanelCommandDetailsViewModel))
        {
            _commandAnalyzerManager = commandAnalyzerManager;

            // Goes through the setter, not the field. No handler is attached yet, so only the
            // property-changed notification can be observed, and only when the value differs from
            // the enum's default.
            ValueFormat = valueFormat;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 14);
        }

        #region Properties

        /// <summary>
        /// Shows wheter the details area is visible
        /// </summary>
        public bool IsDetailsExpanded
        {
            get => _isDetailsExpanded;
            set
            {
                _isDetailsExpanded = value;
                OnPropertyChanged(nameof(IsDetailsExpanded));
            }
        }

        /// <summary>
        /// Gets the details view model
        /// </summary>
        public DetailsViewModel DetailsViewModel
        {
            // Built on first read and cached, so the getter never returns null and later reads
            // return the same instance.
            get => _detailsViewModel ?? (_detailsViewModel = CreateDetailsViewModel());
        }

        /// <summary>
        /// True maps to Hex and false to Dec. The format changes only when it differs, so setting
        /// the flag to its current state raises nothing. Property-changed for this flag is raised
        /// only here, after the format change has already been announced.
        /// </summary>
        public bool IsHexFormatActive
        {
            get => ValueFormat == ValueFormat.Hex;
            set
            {
                if (value)
                {
                    if (ValueFormat != ValueFormat.Hex)
                    {
                        ValueFormat = ValueFormat.Hex;
                        OnPropertyChanged(nameof(IsHexFormatActive));
                    }
                }
                else
                {
                    if (ValueFormat != ValueFormat.Dec)
                    {
                        ValueFormat = ValueFormat.Dec;
                        OnPropertyChanged(nameof(IsHexFormatActive));
                    }
                }
            }
        }

        /// <summary>
        /// Value format of the command from the trace window in details
        /// </summary>
        public ValueFormat ValueFormat
        {
            get => _valueFormat;
            set
            {
                // Equal values are ignored, so when the panel pushes the same format back, the
                // event is not raised again. The change event is raised before the property
                // notification.
                if (ValueFormat != value)
                {
                    _valueFormat = value;
                    OnValueFormatChanged();

                    OnPropertyChanged(nameof(ValueFormat));
                }
            }
        }
        #endregion Properties


        #region Property Methods
        private DetailsViewModel CreateDetailsViewModel()
        {
            DetailsViewModel createdViewModel = new DetailsViewModel();
            createdViewModel.InitParent(this);
            // The format is copied before the handler is attached, so this initial copy cannot
            // call back into this view model.
            createdViewModel.ValueFormat = ValueFormat;
            createdViewModel.ValueFormatChanged += OnValueFormatChanged;
            return createdViewModel;
        }

        /// <summary>
        /// Adopts a format chosen inside the details view model. The explicit raise after the
        /// setter reports the format to the panel even when the setter found it unchanged.
        /// </summary>
        private void OnValueFormatChanged(object sender, GenericEventArgs<ValueFormat> args)
        {
            ValueFormat = args.Parameter;
            OnValueFormatChanged();
        }
        #endregion Property Methods

        #region Events

        /// <summary>
        /// Called when the value format of the command in the trace window changes
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public event EventHandler<GenericEventArgs<ValueFormat>> ValueFormatChanged;

        private void OnValueFormatChanged()
        {
            ValueFormatChanged?.Invoke(this, new GenericEventArgs<ValueFormat>(ValueFormat));
        }

        #endregion Events

        #region External Methods

        /// <inheritdoc />
        public override bool Show()
        {
            // Subscribes before the base class shows the area, and the handler stays attached
            // until Hide.
            RegisterEvents();
            return base.Show();
        }

        /// <inheritdoc />
        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        public void CommandSelectionChanged(CommandItemModel item)
        {
            // Reading DetailsViewModel creates it if needed, so the selection reaches the details
            // even before the view first reads the property.
            DetailsViewModel?.CommandSelectionChanged(item);
        }

        #endregion External Methods

        #region Internal Methods

        private void RegisterEvents()
        {
            if (_commandAnalyzerManager != null)
                _commandAnalyzerManager.CommandTraceItemsDeleted += OnCommandTraceItemsDeleted;
        }

        private void UnregisterEvents()
        {
            if (_commandAnalyzerManager != null)
                _commandAnalyzerManager.CommandTraceItemsDeleted -= OnCommandTraceItemsDeleted;
        }

        private void OnCommandTraceItemsDeleted(object sender, EventArgs e)
        {
            // Clears the details selection whenever the manager reports that trace items were
            // deleted.
            DetailsViewModel.ResetCommandSelection();
        }

        #endregion Internal Methods
    }
}
