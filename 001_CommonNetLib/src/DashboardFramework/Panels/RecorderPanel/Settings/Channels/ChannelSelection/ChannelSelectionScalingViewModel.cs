using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.SpinCtrl;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using ValueFormat = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.ValueFormat;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection
{
public class ChannelSelectionScalingViewModel : ViewModelBase
{
#region Variables

/// <summary>
/// ParameterEditViewModel for scale parameter.
/// </summary>
private ParameterEditViewModel _scaleParameterViewModel;

/// <summary>
/// ParameterEditViewModel for offset parameter.
/// </summary>
private ParameterEditViewModel _offsetParameterViewModel;

/// <summary>
/// ParameterEditViewModel for minimum parameter.
/// </summary>
private ParameterEditViewModel _minParameterViewModel;

/// <summary>
/// ParameterEditViewModel for maximum parameter.
/// </summary>
private ParameterEditViewModel _maxParameterViewModel;

/// <summary>
/// Command executed when the autoscale checkbox is checked.
/// </summary>
private ICommand _autoscaleCheckedCommand;

/// <summary>
/// DecimalParameterModel for the GainParameterEdit.
/// </summary>
private DecimalParameterModel _scaleParameterModel = new DecimalParameterModel();

/// <summary>
/// DecimalParameterModel for the OffsetParameterEdit.
/// </summary>
private DecimalParameterModel _offsetParameterModel = new DecimalParameterModel();

/// <summary>
/// DecimalParameterModel for the MinParameterEdit.
/// </summary>
private DecimalParameterModel _minParameterModel = new DecimalParameterModel();

/// <summary>
/// DecimalParameterModel for the MaxParameterEdit.
/// </summary>
private DecimalParameterModel _maxParameterModel = new DecimalParameterModel();

/// <summary>
/// Label of the selected channel.
/// </summary>
private string _selectedChannelLabel;

/// <summary>
/// Flag if scaling of channel should be automatically calculated by minumum and maximum channel value.
/// </summary>
private Boolean _isAutoscaleChecked;

#endregion

#region Properties

/// <summary>
/// Gets or sets the SelectedChannelIndex.
/// </summary>
public UInt32 SelectedChannelIndex
{
get { return VariableViewModel.SelectedChannelIndex; }
set { VariableViewModel.SelectedChannelIndex = value; }
}

/// <summary>
/// Gets the ScaleParameterlModel.
/// </summary>
private DecimalParameterModel ScaleParameterModel
{
get { return _scaleParameterModel ?? (_scaleParameterModel = new DecimalParameterModel()); }
}

/// <summary>
/// Gets the OffsetParameterModel.
/// </summary>
private DecimalParameterModel OffsetParameterModel
{
get { return _offsetParameterModel ?? (_offsetParameterModel = new DecimalParameterModel()); }
}

/// <summary>
/// Gets the MinParameterModel.
/// </summary>
private DecimalParameterModel MinParameterModel
{
get { return _minParameterModel ?? (_minParameterModel = new DecimalParameterModel()); }
}

/// <summary>
/// Gets the MaxParameterModel.
/// </summary>
private DecimalParameterModel MaxParameterModel
{
get { return _maxParameterModel ?? (_maxParameterModel = new DecimalParameterModel()); }
}

/// <summary>
/// Gets or sets RecorderPanelViewModel.
/// </summary>
public RecorderPanelViewModel RecorderPanelViewModel { get; set; }

/// <summary>
/// Gets or sets the VariableViewModel.
/// </summary>
public ChannelSelectionVariableViewModel VariableViewModel { get; set; }

/// <summary>
/// Gets the ParameterEditViewModel for scale parameter.
/// </summary>
public ParameterEditViewModel ScaleParameterViewModel
{
get { return _scaleParameterViewModel ?? (_scaleParameterViewModel = new ParameterEditViewModel {DecimalPlaces = 0, SpinnerMode = SpinMode.DiscreteValues}); }
}

/// <summary>
/// Gets the ParameterEditViewModel for offset parameter.
/// </summary>
public ParameterEditViewModel OffsetParameterViewModel
{
get { return _offsetParameterViewModel ?? (_offsetParameterViewModel = new ParameterEditViewModel {DecimalPlaces = 0}); }
}

/// <summary>
/// Gets ParameterEditViewModel for minimum parameter.
/// </summary>
public ParameterEditViewModel MinParameterViewModel
{
get { return _minParameterViewModel ?? (_minParameterViewModel = new ParameterEditViewModel {DecimalPlaces = 0}); }
}

/// <summary>
/// Gets ParameterEditViewModel for maximum parameter.
/// </summary>
public ParameterEditViewModel MaxParameterViewModel
{
get { return _maxParameterViewModel ?? (_maxParameterViewModel = new ParameterEditViewModel {DecimalPlaces = 0}); }
}

/// <summary>
/// Ges the AutoscaleCheckedCommand.
/// </summary>
public ICommand AutoscaleCheckedCommand
{
get { return _autoscaleCheckedCommand ?? (_autoscaleCheckedCommand = new DelegateCommand<RoutedEventArgs>(OnAutoscaleCheckedCommand, e => true)); }
}

/// <summary>
/// Gets or sets the label of the selected channel.
/// </summary>
public String SelectedChannelLabel
{
get
{
if (string.IsNullOrEmpty(_selectedChannelLabel))
{
// An empty or null label is replaced by the none label. This makes the comparisons with LabelNone
// treat an empty label as no selection.
_selectedChannelLabel = LabelNone;
}

return _selectedChannelLabel;
}
set
{
_selectedChannelLabel = value;
OnPropertyChanged("SelectedChannelLabel");
}
}

/// <summary>
/// Gets the none label string.
/// </summary>
public String LabelNone
{
get
{
// Returns null when the resource key is missing. In that case SelectedChannelLabel can stay null
// and compare equal to LabelNone.
return CommonNetLib.Common.ResourceDictionaries.ResourceDictionary.Contains(CommonNetLib.Themes.ResourceKeys.LabelNoneKey) ? (String) CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[CommonNetLib.Themes.ResourceKeys.LabelNoneKey] : null;
}
}

/// <summary>
/// Gets or sets the IsAutoscaleChecked.
/// </summary>
public Boolean IsAutoscaleChecked
{
get { return _isAutoscaleChecked; }
set
{
_isAutoscaleChecked = value;
OnPropertyChanged("IsAutoscaleChecked");
}
}

/// <summary>
/// Gets or sets the InternalUpdate.
/// </summary>
public Boolean InternalUpdate { get; set; }

#endregion

#region Construction

/// <summary>
/// Constructor.
/// </summary>
public ChannelSelectionScalingViewModel()
{
// The gain field cannot go below 0.
this.ScaleParameterModel.SetMinValue(0L);
this.ScaleParameterViewModel.InitModel(this.ScaleParameterModel);
this.OffsetParameterViewModel.InitModel(this.OffsetParameterModel);
this.MinParameterViewModel.InitModel(this.MinParameterModel);
this.MaxParameterViewModel.InitModel(this.MaxParameterModel);

// All fields start read-only with their spinners hidden. This matches IsAutoscaleChecked starting
// as true.
this.ScaleParameterViewModel.IsReadOnly = true;
this.ScaleParameterViewModel.IsSpinnerVisible = false;
this.OffsetParameterViewModel.IsReadOnly = true;
this.OffsetParameterViewModel.IsSpinnerVisible = false;
this.MinParameterViewModel.IsReadOnly = true;
this.MinParameterViewModel.IsSpinnerVisible = false;
this.MaxParameterViewModel.IsReadOnly = true;
this.MaxParameterViewModel.IsSpinnerVisible = false;

// The handlers are attached before InitModelData. Any Changed events raised during initialization
// reach them while InternalUpdate is false.
this.ScaleParameterModel.Changed += OnScaleParameterChanged;
this.OffsetParameterModel.Changed += OnOffsetParameterChanged;
this.MinParameterModel.Changed += OnMinParameterChanged;
this.MaxParameterModel.Changed += OnMaxParameterChanged;

this.ScaleParameterViewModel.InitModelData();
this.OffsetParameterViewModel.InitModelData();
this.MinParameterViewModel.InitModelData();
this.MaxParameterViewModel.InitModelData();

this.IsAutoscaleChecked = true;
}

#endregion

#region Methods

#region Public Methods

/// <summary>
/// Updates the channel at the given channel index.
/// </summary>
/// <param name="channelIndex"> Channel index. </param>
public void UpdateChannel(UInt32 channelIndex)
{
// The scale and offset are updated before the autoscale flag and the min and max values.
// Subscribing to the series comes last.
this.UpdateChannelScaleParameter(channelIndex);
this.UpdateChannelOffsetParameter(channelIndex);
this.UpdateChannelAutoscale(channelIndex);
this.UpdateChannelMinMaxScaling(channelIndex);
this.TrackScalingOffsetScaleChanges(channelIndex);
}

/// <summary>
/// Updates the autoscale flag for the given channel index.
/// </summary>
/// <param name="channelIndex"> Channel index. </param>
public void UpdateChannelAutoscale(UInt32 channelIndex)
{
// Defaults to autoscaled when there is no panel or the curve state cannot be read.
this.IsAutoscaleChecked = this.IsChannelAutoscaled(channelIndex);
}

/// <summary>
/// Updates the gain/scale parameter for the given channel index.
/// </summary>
/// <param name="channelIndex"> Channel index. </param>
public void UpdateChannelScaleParameter(UInt32 channelIndex)
{
if (this.RecorderPanelViewModel != null)
{
var gain = 0.0;
string unit = string.Empty;
int decimalPlaces = 0;
// With no channel selected the gain stays 0, the unit stays empty and the decimal places stay 0,
// and the curve is not queried.
if (this.SelectedChannelLabel != this.LabelNone)
{
this.RecorderPanelViewModel.GetChannelScalingGain(channelIndex, out gain, out unit, out decimalPlaces);
}

// A NaN gain is shown as 0 so that the edit field never holds NaN.
if (Double.IsNaN(gain))
{
gain = 0.0;
}

// InternalUpdate stays set while the model value and its edit view are refreshed, so the Changed
// handlers return early and do not write the value back to the curve. Without this, every refresh
// would call SetSelectedCurveGain again and could loop.
this.InternalUpdate = true;
this.SetGainParameterModelValue(gain, decimalPlaces, unit);
this.ScaleParameterViewModel.InitModelData();
this.InternalUpdate = false;
}
}

/// <summary>
/// Updates the offset parameter for the given channel index.
/// </summary>
/// <param name="channelIndex"> Channel index. </param>
public void UpdateChannelOffsetParameter(UInt32 channelIndex)
{
if (this.RecorderPanelViewModel != null)
{
var offset = 0.0;
string unit = string.Empty;
int decimalPlaces = 0;
if (this.SelectedChannelLabel != this.LabelNone)
{
this.RecorderPanelViewModel.GetChannelScalingOffset(channelIndex, out offset, out unit, out decimalPlaces);
}

if (Double.IsNaN(offset))
{
offset = 0.0;
}

this.InternalUpdate = true;
this.SetOffsetParameterModelValue(offset, decimalPlaces, unit);
this.OffsetParameterViewModel.InitModelData();
this.InternalUpdate = false;
}
}

/// <summary>
/// Updates the curve minimum and maximum scaling.
/// </summary>
public Boolean UpdateChannelMinMaxScaling(UInt32 channelIndex)
{
Boolean minMaxParameterModelSetted = false;

if (this.SelectedChannelLabel != this.LabelNone
&& this.VariableViewModel.ChannelItems.Count > channelIndex)
{
var channelViewModel = this.VariableViewModel.ChannelItems[(int) channelIndex];

if (channelViewModel != null)
{
var variableViewModel = channelViewModel.GetSelectedVariable();
if (variableViewModel != null)
{
FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling = null;
if (this.SelectedChannelLabel != this.LabelNone)
{
fixDivAxisMinMaxScaling = this.RecorderPanelViewModel.GetYMinMaxScaling(channelIndex);
}

DataRecorderChannelVariableProxy variableProxy = variableViewModel.Variable;

if (fixDivAxisMinMaxScaling != null)
{
// If either axis limit is NaN, the limits come from the parameter entry of the variable instead of
// the axis. The return value is true only when that succeeds, or when both limits are present on
// the axis.
if ((Double.IsNaN(fixDivAxisMinMaxScaling.MinValue) || Double.IsNaN(fixDivAxisMinMaxScaling.MaxValue))
&& variableProxy != null)
{
minMaxParameterModelSetted = this.SetParameterMinMaxChannelValues(fixDivAxisMinMaxScaling, variableProxy);

}
else
{
this.SetMinMaxChannelValues(fixDivAxisMinMaxScaling);
minMaxParameterModelSetted = true;
}

}
else if (variableViewModel.Variable != null)
{
ParameterEntryProxy parameterProxy = variableViewModel.Variable.Parameter;
if (parameterProxy != null)
{
this.SetDefaultMinMaxChannelValues(parameterProxy.DefaultValueFormat);
}
else
{
this.SetDefaultMinMaxChannelValues(ValueFormat.Float);
}
}
}
}
}
else
{
// With no channel selected, or an index beyond the channel list, both fields are reset to 0 in
// Float format.
this.SetDefaultMinMaxChannelValues(ValueFormat.Float);
}

return minMaxParameterModelSetted;
}

/// <summary>
/// Tracking changes in the scaling offset and gain of the line serie corresponding to the
/// variable viewmodel at the channelIndex within its y axis.
/// </summary>
/// <param name="channelIndex"> Channel index of the mapped variable viewmodel. </param>
public void TrackScalingOffsetScaleChanges(UInt32 channelIndex)
{
// RecorderPanelViewModel must not be null here, since it is dereferenced without a check.
FixDivLineSeries lineSerie = this.RecorderPanelViewModel.GetLineSerie(channelIndex);
if (lineSerie != null)
{
// Each handler is removed before it is added again, so calling this repeatedly for the same series
// leaves exactly one subscription.
lineSerie.YAxisScalingOffsetChanged -= this.OnLineSerieOnYAxisScalingOffsetChanged;
lineSerie.YAxisScalingOffsetChanged += this.OnLineSerieOnYAxisScalingOffsetChanged;
lineSerie.YAxisScalingGainChanged -= this.OnLineSerieOnYAxisScalingGainChanged;
lineSerie.YAxisScalingGainChanged += this.OnLineSerieOnYAxisScalingGainChanged;
}
}

#endregion

#region Private Methods

/// <summary>
/// Sets the GainParameterModel value with the given gainValue.
/// </summary>
/// <param name="gainValue"> Gain value. </param>
private void SetGainParameterModelValue(Double gainValue, int decimalPlaces, String unit)
{
// Gains strictly between -1 and 1, other than zero, always get two decimal places whatever the
// channel reports, so a value like 0.25 is not rounded to 0 when the channel format has no
// decimals. Example: gain 0.256 with decimalPlaces 0 is shown as 0.26, while gain 2.7 with
// decimalPlaces 0 is shown as 3.
if (gainValue < 1 && gainValue > 0 || gainValue < 0 && gainValue > - 1)
{
this.ScaleParameterModel.DecimalPlaces = 2;
}
else
{
this.ScaleParameterModel.DecimalPlaces = (uint) decimalPlaces;
}

// AwayFromZero makes midpoints round outward, so 0.125 with two places becomes 0.13 and -2.5 with
// no places becomes -3, instead of rounding to the even digit.
gainValue = Math.Round(gainValue, (int) this.ScaleParameterModel.DecimalPlaces, MidpointRounding.AwayFromZero);

this.ScaleParameterModel.SetValue(gainValue);
this.ScaleParameterModel.Unit = unit;
}

/// <summary>
/// Sets the OffsetParameterModel value with the given offsetValue.
/// </summary>
/// <param name="offsetValue"> Offset value. </param>
/// <param name="decimalPlaces"> Decimal places. </param>
/// <param name="unit"> Unit. </param>
private void SetOffsetParameterModelValue(Double offsetValue, int decimalPlaces, String unit)
{
// Same rule as for the gain: offsets strictly between -1 and 1, other than zero, are shown with
// two decimal places, and all others use the decimal places of the channel.
if (offsetValue < 1 && offsetValue > 0 || offsetValue < 0 && offsetValue > - 1)
{
this.OffsetParameterModel.DecimalPlaces = 2;
}
else
{
this.OffsetParameterModel.DecimalPlaces = (uint) decimalPlaces;
}

offsetValue = Math.Round(offsetValue, (int) this.OffsetParameterModel.DecimalPlaces, MidpointRounding.AwayFromZero);

this.OffsetParameterModel.SetValue(offsetValue);
this.OffsetParameterModel.Unit = unit;
}

/// <summary>
/// Sets the channel minumum and maximum parameters.
/// </summary>
/// <param name="fixDivAxisMinMaxScaling"> Minimum and maximum values. </param>
private void SetMinMaxChannelValues(FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling)
{
// If the limits are NaN, SetDefaultMinMaxChannelValues clears InternalUpdate itself. The branch
// below therefore needs its own reset of the flag.
this.InternalUpdate = true;

if (fixDivAxisMinMaxScaling != null)
{
//Check for valid minimum and maximum values.
if (!Double.IsNaN(fixDivAxisMinMaxScaling.MinValue) && !Double.IsNaN(fixDivAxisMinMaxScaling.MaxValue))
{
this.MinParameterModel.DecimalPlaces = (uint) fixDivAxisMinMaxScaling.DecimalPlaces;
this.MinParameterModel.Unit = fixDivAxisMinMaxScaling.Unit;
this.MinParameterModel.DefaultValueFormat = this.ConvertToValueFormat(fixDivAxisMinMaxScaling);
// Here InitModelData runs before SetValue, while the overload below calls it after SetValue. Keep
// that in mind when reordering.
this.MinParameterViewModel.InitModelData();
this.MinParameterModel.SetValue(fixDivAxisMinMaxScaling.MinValue);

this.MaxParameterModel.DecimalPlaces = (uint) fixDivAxisMinMaxScaling.DecimalPlaces;
this.MaxParameterModel.Unit = fixDivAxisMinMaxScaling.Unit;
this.MaxParameterModel.DefaultValueFormat = this.ConvertToValueFormat(fixDivAxisMinMaxScaling);
this.MaxParameterViewModel.InitModelData();
this.MaxParameterModel.SetValue(fixDivAxisMinMaxScaling.MaxValue);

this.InternalUpdate = false;
}
else
{
//Convert.
ValueFormat valueFormat = this.Convert(fixDivAxisMinMaxScaling.Style);
this.SetDefaultMinMaxChannelValues(valueFormat);
}
}
}

/// <summary>
/// Sets the channel minumum and maximum parameters.
/// </summary>
/// <param name="fixDivAxisMinMaxScaling"> Minimum and maximum values. </param>
/// <param name="minValue"> Minimum value. </param>
/// <param name="maxValue"> Maximum value. </param>
/// <param name="unit"> Unit. </param>
/// <param name="decimalPlaces"> Decimal places. </param>
/// <param name="valueFormat"> Value format. </param>
private void SetMinMaxChannelValues(FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling, Double minValue,
Double maxValue, String unit, UInt32 decimalPlaces, ValueFormat valueFormat)
{
if (!Double.IsNaN(minValue) && !Double.IsNaN(maxValue))
{
this.InternalUpdate = true;

this.MinParameterModel.DecimalPlaces = decimalPlaces;
this.MinParameterModel.Unit = unit;
this.MinParameterModel.DefaultValueFormat = valueFormat;
this.MinParameterModel.SetValue(minValue);
this.MinParameterViewModel.InitModelData();

this.MaxParameterModel.DecimalPlaces = decimalPlaces;
this.MaxParameterModel.Unit = unit;
this.MaxParameterModel.DefaultValueFormat = valueFormat;
this.MaxParameterModel.SetValue(maxValue);
this.MaxParameterViewModel.InitModelData();

this.InternalUpdate = false;

// The scaling object is updated to match: Hex gives HexNumber, any decimal places give Float, and
// none gives Integer.
fixDivAxisMinMaxScaling.DecimalPlaces = (int) decimalPlaces;
fixDivAxisMinMaxScaling.Unit = unit;
if (valueFormat == ValueFormat.Hex)
{
fixDivAxisMinMaxScaling.Style = NumberStyles.HexNumber;
}
else
{
fixDivAxisMinMaxScaling.Style = decimalPlaces > 0 ? NumberStyles.Float : NumberStyles.Integer;
}
}
else
{
this.SetDefaultMinMaxChannelValues(valueFormat);
}
}

/// <summary>
/// Sets the channel minumum and maximum parameters by the parameter entry settings.
/// </summary>
/// <param name="fixDivAxisMinMaxScaling"> FixDivAxisMinMaxScaling of an axis. </param>
/// <param name="channelVariableProxy"> Channel variable proxy. </param>
private Boolean SetParameterMinMaxChannelValues(FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling, DataRecorderChannelVariableProxy channelVariableProxy)
{
Boolean paramterSetSucceded = false;

if (channelVariableProxy != null)
{
ParameterEntryProxy parameterEntryProxy = channelVariableProxy.Parameter;
if (parameterEntryProxy != null)
{
Double activeScaling = 0.0, activeOffset = 0.0;
String activeUnit = String.Empty;

//Gets the active unit.
paramterSetSucceded = parameterEntryProxy.GetActiveUnit(ref activeScaling, ref activeOffset, ref activeUnit);

if (paramterSetSucceded)
{
UInt32 decimalOffset = parameterEntryProxy.DecimalPlaces;
ValueFormat valueFormat = parameterEntryProxy.DefaultValueFormat;
// Both limits are passed as 0.0, so the fields show 0 in the unit, decimal places and format of
// the parameter.
this.SetMinMaxChannelValues(fixDivAxisMinMaxScaling, 0.0, 0.0, activeUnit, decimalOffset, valueFormat);
}
}
}

return paramterSetSucceded;
}

/// <summary>
/// Sets the channel minumum and maximum to values depending the given value format.
/// </summary>
/// <param name="valueFormat"> Value format dependent of the variable. </param>
private void SetDefaultMinMaxChannelValues(ValueFormat valueFormat)
{
this.InternalUpdate = true;

this.MinParameterModel.Unit = string.Empty;
this.MinParameterModel.DefaultValueFormat = valueFormat;
this.MinParameterModel.SetValue(0L);
this.MinParameterViewModel.InitModelData();

this.MaxParameterModel.Unit = string.Empty;
this.MaxParameterModel.DefaultValueFormat = valueFormat;
this.MaxParameterModel.SetValue(0L);
this.MaxParameterViewModel.InitModelData();

this.InternalUpdate = false;
}

/// <summary>
/// Executed when the AutoscaleCheckedCommand is raised.
/// </summary>
/// <param name="e"> Event args. </param>
private void OnAutoscaleCheckedCommand(RoutedEventArgs e)
{
var checkBox = e.Source as System.Windows.Controls.CheckBox;

if (checkBox != null)
{
var isAutoValueChecked = checkBox.IsChecked;
if (isAutoValueChecked != null)
{
Boolean isAutoscaled = isAutoValueChecked.Value;
// The fields are unlocked only if the curve accepts the new autoscale state. When autoscaling is
// on, all four fields are read-only and have no spinner.
if (this.RecorderPanelViewModel.SetSelectedCurveAutoscale(this.VariableViewModel.SelectedChannelIndex, isAutoscaled))
{
this.ScaleParameterViewModel.IsReadOnly = isAutoscaled;
this.ScaleParameterViewModel.IsSpinnerVisible = !isAutoscaled;
this.OffsetParameterViewModel.IsReadOnly = isAutoscaled;
this.OffsetParameterViewModel.IsSpinnerVisible = !isAutoscaled;
this.MinParameterViewModel.IsReadOnly = isAutoscaled;
this.MinParameterViewModel.IsSpinnerVisible = !isAutoscaled;
this.MaxParameterViewModel.IsReadOnly = isAutoscaled;
this.MaxParameterViewModel.IsSpinnerVisible = !isAutoscaled;

// After the toggle, min and max are refreshed last, after the handlers have been hooked again,
// whereas UpdateChannel refreshes them before hooking.
this.UpdateChannelScaleParameter(this.VariableViewModel.SelectedChannelIndex);
this.UpdateChannelOffsetParameter(this.VariableViewModel.SelectedChannelIndex);
this.TrackScalingOffsetScaleChanges(this.VariableViewModel.SelectedChannelIndex);
this.UpdateChannelMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);
}
}
}
}

/// <summary>
/// Executed when the ScaleParameter has changed.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="arg"> Generic event args. </param>
private void OnScaleParameterChanged(Object sender, GenericEventArgs<IParameterModel> arg)
{
// Changes made in the UI are pushed to the selected curve. If the curve accepts the new gain, the
// field is read back so that it shows the stored and rounded value.
Double updatedGain = 0.0;
String unit = string.Empty;

//Ignore internal update.
if (this.InternalUpdate)
{
return;
}

if (arg.Parameter.GetValue(ref updatedGain, ref unit))
{
if (this.RecorderPanelViewModel.SetSelectedCurveGain(this.VariableViewModel.SelectedChannelIndex, updatedGain))
{
this.UpdateChannelScaleParameter(this.VariableViewModel.SelectedChannelIndex);
this.UpdateChannelMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);
}
}
}

/// <summary>
/// Executed when the OffsetParameter has changed.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="arg"> Generic event args. </param>
private void OnOffsetParameterChanged(Object sender, GenericEventArgs<IParameterModel> arg)
{
Double updatedOffset = 0.0;
String unit = string.Empty;

//Ignore internal update.
if (this.InternalUpdate)
{
return;
}

if (arg.Parameter.GetValue(ref updatedOffset, ref unit))
{
if (this.RecorderPanelViewModel.SetSelectedCurveOffset(this.VariableViewModel.SelectedChannelIndex, updatedOffset))
{
this.UpdateChannelOffsetParameter(this.VariableViewModel.SelectedChannelIndex);
this.UpdateChannelMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);
}
}
}

/// <summary>
/// Executed when the MinParameter has changed.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="e"> Generic event args. </param>
private void OnMinParameterChanged(Object sender, GenericEventArgs<IParameterModel> e)
{
Double minValue = 0.0;
String minUnit = string.Empty;

//Ignore internal update.
if (this.InternalUpdate)
{
return;
}

if (e.Parameter.GetValue(ref minValue, ref minUnit))
{
FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling = this.RecorderPanelViewModel.GetYAxisMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);

if (fixDivAxisMinMaxScaling != null)
{
// Only the edited limit is taken from the field. The other limit comes from the axis, or from its
// own field when the axis has NaN there.
Double maxValue = fixDivAxisMinMaxScaling.MaxValue;
if (Double.IsNaN(maxValue))
{
String maxUnit = string.Empty;
this.MaxParameterModel.GetValue(ref maxValue, ref maxUnit);
}

this.RecorderPanelViewModel.SetYAxisMinMaxScaling(this.VariableViewModel.SelectedChannelIndex, minValue, maxValue);
}
}
}

/// <summary>
/// Executed when the MaxParameter has changed.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="e"> Generic event args. </param>
private void OnMaxParameterChanged(Object sender, GenericEventArgs<IParameterModel> e)
{
Double maxValue = 0.0;
String maxUnit = string.Empty;

//Ignore internal update.
if (this.InternalUpdate)
{
return;
}

if (e.Parameter.GetValue(ref maxValue, ref maxUnit))
{
FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling = this.RecorderPanelViewModel.GetYAxisMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);

if (fixDivAxisMinMaxScaling != null)
{
// Mirror of the minimum handler: the stored maximum is combined with the current minimum taken
// from the axis or from its field.
Double minValue = fixDivAxisMinMaxScaling.MinValue;
if (Double.IsNaN(minValue))
{
String minUnit = string.Empty;
this.MinParameterModel.GetValue(ref minValue, ref minUnit);
}

this.RecorderPanelViewModel.SetYAxisMinMaxScaling(this.VariableViewModel.SelectedChannelIndex, minValue, maxValue);
}
}
}

/// <summary>
/// Tracking changes in the scaling offset of the line serie corresponding to the
/// variable viewmodel at the channelIndex within its y axis.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="e"> Generic event args of the offset and scaling with decimal places and unit. </param>
private void OnLineSerieOnYAxisScalingOffsetChanged(Object sender, GenericEventArgs<FixDivAxisGainOffsetScaling> e)
{
FixDivLineSeries lineSerie = sender as FixDivLineSeries;
Double offset = e.Parameter.Offset;

//Just update if it's from another class.
if (!Double.IsNaN(offset)
&& lineSerie != null && lineSerie.Title == this.SelectedChannelLabel)
{
// Set while the field is refreshed, so the refresh is not sent back to the curve as a user edit.
// The flag is cleared only on this path.
this.InternalUpdate = true;

this.SetOffsetParameterModelValue(offset, e.Parameter.DecimalPlaces, e.Parameter.Unit);
this.OffsetParameterViewModel.InitModelData();

//Update the channel minimum and maximum value.
this.UpdateChannelMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);
this.InternalUpdate = false;
}
}

/// <summary>
/// Tracking changes in the scaling gain of the line serie corresponding to the
/// variable viewmodel at the channelIndex within its y axis.
/// </summary>
/// <param name="sender"> Sender. </param>
/// <param name="e"> Generic event args of the fix div axis gain offset scaling. </param>
private void OnLineSerieOnYAxisScalingGainChanged(Object sender, GenericEventArgs<FixDivAxisGainOffsetScaling> e)
{
FixDivLineSeries lineSerie = sender as FixDivLineSeries;

if (lineSerie != null && lineSerie.Title == this.SelectedChannelLabel)
{
Double scale;
String unit;
// The gain is read again from the series rather than taken from the event arguments. A NaN gain is
// skipped.
lineSerie.GetYAxisScalingGain(out scale, out unit);

int decimalPlaces;
lineSerie.GetYAxisDecimalPlaces(out decimalPlaces);

//Non manual gain changes are ignored.
if (!Double.IsNaN(scale))
{
this.InternalUpdate = true;

this.SetGainParameterModelValue(scale, decimalPlaces, unit);
this.ScaleParameterViewModel.InitModelData();

//Update the channel minimum and maximum value.
this.UpdateChannelMinMaxScaling(this.VariableViewModel.SelectedChannelIndex);
this.InternalUpdate = false;
}
}
}

/// <summary>
/// Indicates whether the selected channel label is the none label.
/// </summary>
/// <returns>True, no channel is selected.</returns>
public Boolean IsLabelNone()
{
return this.SelectedChannelLabel == this.LabelNone;
}

/// <summary>
/// Indicates whether the viewmodel has no selected channel.
/// </summary>
/// <returns>True, no channel is selected.</returns>
public Boolean IsSelectedChannelNone()
{
Boolean noneLabel = false;
if (this.SelectedChannelLabel != null)
{
if (this.SelectedChannelLabel.Equals(this.LabelNone))
{
noneLabel = true;
}
}
else
{
noneLabel = true;
}

return noneLabel;
}

/// <summary>
/// Checks if the given channel is autoscaled.
/// </summary>
/// <param name="channelIndex"> Channel index. </param>
/// <returns> True, the channel is autoscaled. </returns>
private Boolean IsChannelAutoscaled(UInt32 channelIndex)
{
var isAutoscaled = true;
if (this.RecorderPanelViewModel != null)
{
bool autoscale;

if (this.RecorderPanelViewModel.GetSelectedCurveAutoscale(channelIndex, out autoscale))
{
isAutoscaled = autoscale;
}
}

return isAutoscaled;
}

/// <summary>
/// Convert from FixDivAxisMinMaxScaling to ValueFormat.
/// </summary>
/// <param name="fixDivAxisMinMaxScaling">FixDivAxisMinMaxScaling object.</param>
/// <returns>ValueFormat enum.</returns>
private ValueFormat ConvertToValueFormat(FixDivAxisMinMaxScaling fixDivAxisMinMaxScaling)
{
var format = ValueFormat.Dec;

// Hex is checked first. Otherwise any decimal places give Float and none give Dec.
if (fixDivAxisMinMaxScaling.Style == NumberStyles.HexNumber)
{
format = ValueFormat.Hex;
}
else if (fixDivAxisMinMaxScaling.DecimalPlaces > 0)
{
format = ValueFormat.Float;
}

return format;
}

/// <summary>
/// Converts from NumberStyle to ValueFormat enums.
/// </summary>
/// <param name="style">NumberStyle value.</param>
/// <returns>ValueFormat value.</returns>
private ValueFormat Convert(NumberStyles style)
{
ValueFormat format;

if (style == NumberStyles.HexNumber)
{
format = ValueFormat.Hex;
}
else
{
// Every style except HexNumber maps to Dec. Float styles also become Dec here.
format = ValueFormat.Dec;
}

return format;
}

#endregion

#endregion
}
}
