/*
 * Wraps one command trace item as a tree-grid row. The columns marked with TreeGridDataColumn read
 * through to the trace item. The layer column maps the command's layer to a label from the given
 * resource dictionary. The two parameter columns join the visible parameters as name=value text in
 * the row's value format. SetValueFormat pushes a new format down the ChildCommandItems tree and
 * notifies the parameter columns so the grid redraws them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.Controls.TreeGridCtrl.Classes;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    /// <summary>
    /// One row of the command trace grid. The column names are the ones the trace view switches
    /// on and off; the layer is shown with the label the layer filter uses.
    /// </summary>
    public class CommandItemModel : TreeGridRowModel
    {
        private readonly ResourceDictionary _resourceDictionary;
        private readonly CommandTraceItemViewModel _commandTraceItem;
        private ValueFormat _valueFormat;

        public CommandItemModel(ResourceDictionary resourceDictionary, CommandTraceItemViewModel commandTraceItem, ValueFormat valueFormat)
        {
            _resourceDictionary = resourceDictionary;
            _commandTraceItem = commandTraceItem;
            _valueFormat = valueFormat;
            // The child list starts empty; children are added by whoever builds the tree, and
            // SetValueFormat walks them recursively.
            ChildCommandItems = new List<CommandItemModel>();
        }

        public List<CommandItemModel> ChildCommandItems { get; }

        public CommandTraceItemViewModel CommandTraceItem => _commandTraceItem;

        public ValueFormat ValueFormat => _valueFormat;

        [TreeGridDataColumn(DisplayName = "Index", Width = "SizeToCells")]
        public uint IndexValue => _commandTraceItem.Index;

        [TreeGridDataColumn(DisplayName = "Command", Width = "3*")]
        public string Name => _commandTraceItem.Command != null ? _commandTraceItem.Command.Name : string.Empty;

        [TreeGridDataColumn(DisplayName = "Abs. Time [ms]", Width = "SizeToCells")]
        public string AbsoluteTime => _commandTraceItem.AbsoluteTime;

        [TreeGridDataColumn(DisplayName = "Layer", Width = "SizeToCells")]
        public string Layer => _commandTraceItem.Command != null ? GetLayerLabel(_commandTraceItem.Command.Layer) : string.Empty;

        [TreeGridDataColumn(DisplayName = "Input Parameters", Width = "2*")]
        public string InputParameters => FormatParameters(AnalyzerParameterDirection.In);

        [TreeGridDataColumn(DisplayName = "Output Parameters", Width = "2*")]
        public string OutputParameters => FormatParameters(AnalyzerParameterDirection.Out);

        [TreeGridDataColumn(DisplayName = "Duration[ms]", Width = "SizeToCells")]
        public string Duration => _commandTraceItem.Duration;

        /// <summary>
        /// Visible parameters of the command with their values in the given direction.
        /// </summary>
        public List<AnalyzerParameterViewModel> GetParameters(AnalyzerParameterDirection direction)
        {
            var parameters = new List<AnalyzerParameterViewModel>();
            // Each call wraps the parameters in new view models, so setting a format on the
            // returned items leaves this row's own format unchanged.
            if (_commandTraceItem.Command != null)
            {
                foreach (var parameter in _commandTraceItem.Command.GetParameters(direction))
                {
                    // Hidden parameters are left out of both the grid text and the details pane.
                    if (parameter.IsVisible)
                    {
                        parameters.Add(new AnalyzerParameterViewModel(parameter) { ValueFormat = _valueFormat });
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Sets the format of this item and of its children.
        /// </summary>
        public void SetValueFormat(ValueFormat valueFormat)
        {
            _valueFormat = valueFormat;
            foreach (var child in ChildCommandItems)
            {
                // Children take the new format before this row raises its own notifications.
                child.SetValueFormat(valueFormat);
            }
            // Only the parameter columns depend on the format, so only they are announced again.
            OnPropertyChanged(nameof(InputParameters));
            OnPropertyChanged(nameof(OutputParameters));
        }

        private string FormatParameters(AnalyzerParameterDirection direction)
        {
            // For example, visible parameters A and B whose values render as 1 and 2 give "A=1,
            // B=2"; with no visible parameters the text is empty.
            return string.Join(", ", GetParameters(direction).Select(p => p.Name + "=" + p.ValueToString()));
        }

        private string GetLayerLabel(AnalyzerLayer layer)
        {
            // Any layer not listed here, including a no-layer value, falls back to the no-layer
            // label key.
            var key = layer == AnalyzerLayer.VirtualCommandSet ? ResourceKeys.LabelApplicationLayer
                : layer == AnalyzerLayer.DeviceCommandSet ? ResourceKeys.LabelDeviceLayer
                : layer == AnalyzerLayer.ProtocolStackLayer ? ResourceKeys.LabelProtocolLayer
                : layer == AnalyzerLayer.InterfaceLayer ? ResourceKeys.LabelInterfaceLayer
                : ResourceKeys.LabelNoLayer;
            // Without a dictionary or a matching key, the enum name of the layer is shown instead.
            return _resourceDictionary != null && _resourceDictionary.Contains(key) ? (string)_resourceDictionary[key] : layer.ToString();
        }
    }
}
