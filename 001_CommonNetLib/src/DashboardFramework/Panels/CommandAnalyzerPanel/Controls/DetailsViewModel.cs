/*
 * Supplies the details pane of the command analyzer: the selected command's name and its input and
 * output parameters as name/value pairs. CommandSelectionChanged stores the selected row and
 * raises change notifications. The parameter lists are rebuilt from that row on each read and
 * formatted with the current ValueFormat. The format follows the parent details section through
 * that section's ValueFormatChanged event. Any change made here is raised again on this model's
 * own ValueFormatChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls
{
    /// <summary>
    /// Details of the command selected in the trace: its name and its input and output parameters
    /// in the chosen value format.
    /// </summary>
    public class DetailsViewModel : UiElementViewModel
    {
        private CommandItemModel _selectedCommand;
        private ValueFormat _valueFormat;

        public DetailsViewModel()
            : base(nameof(DetailsViewModel))
        {
        }

        public event EventHandler<GenericEventArgs<ValueFormat>> ValueFormatChanged;

        /// <summary>
        /// The panel keeps the trace and the details in one format and sets it on the details
        /// section; the details follow the format of their section.
        /// </summary>
        public override void InitParent(UiElementViewModel parent, bool removeDuplicatedClass = false)
        {
            base.InitParent(parent, removeDuplicatedClass);
            if (parent is CommandAnalyzerPanelCommandDetailsViewModel section)
            {
                // The ValueFormat setter ignores a value equal to the current one, so a format
                // pushed from the section that matches the present format raises no notifications
                // and no event.
                section.ValueFormatChanged += (sender, args) => ValueFormat = args.Parameter;
            }
        }

        public ValueFormat ValueFormat
        {
            get => _valueFormat;
            set
            {
                // This equality guard means the property notifications and the event at the end
                // fire only on a real change.
                if (_valueFormat != value)
                {
                    _valueFormat = value;
                    OnPropertyChanged(nameof(ValueFormat));
                    OnPropertyChanged(nameof(IsHexFormatActive));
                    // InputParameters and OutputParameters are computed on each read, so
                    // announcing them makes the view re-read them in the new format.
                    UpdateParameters();
                    ValueFormatChanged?.Invoke(this, new GenericEventArgs<ValueFormat>(value));
                }
            }
        }

        public bool IsHexFormatActive
        {
            get => ValueFormat == ValueFormat.Hex;
            // Toggle binding: true selects Hex and false selects Dec, so any other format becomes
            // Dec once the toggle is cleared.
            set => ValueFormat = value ? ValueFormat.Hex : ValueFormat.Dec;
        }

        public string CommandName => _selectedCommand != null ? _selectedCommand.Name : string.Empty;

        /// <summary>Name and formatted value of each input parameter.</summary>
        public List<KeyValuePair<string, string>> InputParameters => GetParameters(AnalyzerParameterDirection.In);

        public List<KeyValuePair<string, string>> OutputParameters => GetParameters(AnalyzerParameterDirection.Out);

        public void CommandSelectionChanged(CommandItemModel item)
        {
            _selectedCommand = item;
            OnPropertyChanged(nameof(CommandName));
            UpdateParameters();
        }

        public void ResetCommandSelection()
        {
            CommandSelectionChanged(null);
        }

        private List<KeyValuePair<string, string>> GetParameters(AnalyzerParameterDirection direction)
        {
            // With no selection an empty list is used, so both parameter lists bind to an empty
            // list rather than null.
            var parameters = _selectedCommand != null ? _selectedCommand.GetParameters(direction) : new List<AnalyzerParameterViewModel>();
            return parameters.Select(p =>
            {
                // The row hands back new parameter view models set to the row's own format; this
                // overrides them with the pane's format, so the pane can show a different format
                // from the grid.
                p.ValueFormat = ValueFormat;
                return new KeyValuePair<string, string>(p.Name, p.ValueToString());
            }).ToList();
        }

        private void UpdateParameters()
        {
            OnPropertyChanged(nameof(InputParameters));
            OnPropertyChanged(nameof(OutputParameters));
        }
    }
}
