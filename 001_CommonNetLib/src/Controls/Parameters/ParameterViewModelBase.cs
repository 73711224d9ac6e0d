/*
 * Presents one parameter of an `IParameterModel` as a bindable view model for a text box, a combo
 * box or a data grid cell. The value is held in one of three forms, `long`, `double` or `string`,
 * and `Format` decides which form is loaded, read back, written and refreshed. `InitModel`
 * attaches the model and subscribes to its `Changed` and `RangeChanged` events. The `Init*Values`
 * methods load a range and then a value, and they zero the other two forms. `ReadModelData` and
 * `WriteModelData` move values between the view model and the model. In text mode, `StringValue`,
 * `StringValueRange`, `StringValueIndex`, the description, the list of invalid strings and
 * `IsValid` are kept consistent by the property setters, so the order in which they run matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.Controls.Parameters.Classes;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.Themes;
using Microsoft.Win32;

namespace CommonNetLib.Controls.Parameters
{
    /// <summary>
    /// Derived controls are expected to override `InitModelData` and `InitModelMetaData`, which
    /// return false here. Until then, `SetDefaultValue` reports failure, and a failed write in
    /// `WriteModelData` does not reload anything.
    /// </summary>
    public class ParameterViewModelBase : UiElementViewModel
    {
        private int _labelMinWidth;
        private string _labelTooltip;
        private bool _isReadOnly;
        private bool _showToolTipIfMinEqualsMax;
        private uint _decimalPlaces;
        private ICommand _editRequestCommand;
        private ReadOnlyMode _readOnlyMode;
        private ContainerMode _containerMode;
        private string _stringValueDescription;
        private long _intValue;
        private ObservableCollection<long> _intValueExtendedRange;
        private double _doubleValue;
        private double _roundingIncrement;
        /// <summary>
        /// Stays null until `InitModel` succeeds and again after `ReleaseModel`. Every method that
        /// uses the model checks for null first and then does nothing or returns false or -1.
        /// </summary>
        protected IParameterModel ParameterModel;
        /// <summary>
        /// Holds the string values that were marked invalid. Adding a value does not check for
        /// duplicates, and only `ResetInvalidStringValueRange` clears the list. Each item's
        /// `IsValid` flag in `StringValueRange` is derived from this list.
        /// </summary>
        private readonly List<string> _invalidStringValueRange = new List<string>();
        private DaltelixTextBox.EValidateMode _validateMode = DaltelixTextBox.EValidateMode.OnValueChangeOnly;
        private bool _showLabel = true;
        private bool _isWriteValueActive = true;
        private string _textAlignment = "Right";
        private string _unit = string.Empty;
        private DaltelixTextBox.EDataType _type = DaltelixTextBox.EDataType.DT_INT64;
        private DaltelixTextBox.EDataFormat _format = DaltelixTextBox.EDataFormat.DF_TEXT;
        private string _stringValue = string.Empty;
        /// <summary>
        /// A value of -1 means that `StringValue` matches no entry of `StringValueRange`.
        /// </summary>
        private int _stringValueIndex = -1;
        private ObservableCollection<ParameterStringValueItem> _stringValueRange = new ObservableCollection<ParameterStringValueItem>();
        /// <summary>
        /// These limits hold until `InitIntRange`, `InitDoubleRange` or the reset methods overwrite
        /// them. The reset methods set both limits to zero.
        /// </summary>
        private long _intValueMin = long.MinValue;
        private long _intValueMax = long.MaxValue;
        private double _doubleValueMin = float.MinValue;
        private double _doubleValueMax = float.MaxValue;
        private string _minMessage = string.Empty;
        private string _maxMessage = string.Empty;

        public ParameterViewModelBase() : base(nameof(ParameterViewModelBase))
        {
            // New instances start visible, whatever the base class sets by default.
            IsVisible = true;
        }

        /// <summary>
        /// Like `ReadOnlyMode`, `ContainerMode`, `LabelMinWidth` and `LabelTooltip`, this setter
        /// raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ShowToolTipIfMinEqualsMax
        {
            get => _showToolTipIfMinEqualsMax; 
            set
            {
                _showToolTipIfMinEqualsMax = value;
                OnPropertyChanged(nameof(ShowToolTipIfMinEqualsMax));
            }
        }

        public DaltelixTextBox.EValidateMode ValidateMode
        {
            get => _validateMode;
            set
            {
                if (value != _validateMode)
                {
                    _validateMode = value;
                    OnPropertyChanged(nameof(ValidateMode));
                }
            }
        }

        public ReadOnlyMode ReadOnlyMode
        {
            get => _readOnlyMode;
            set
            {
                _readOnlyMode = value;
                OnPropertyChanged(nameof(ReadOnlyMode));
            }
        }

        public ContainerMode ContainerMode
        {
            get => _containerMode;
            set
            {
                _containerMode = value;
                OnPropertyChanged(nameof(ContainerMode));
            }
        }

        public int LabelMinWidth
        {
            get => _labelMinWidth; 
            set
            {
                _labelMinWidth = value;
                OnPropertyChanged(nameof(LabelMinWidth));
            }
        }

        public string LabelTooltip
        {
            get => _labelTooltip; 
            set
            {
                _labelTooltip = value;
                OnPropertyChanged(nameof(LabelTooltip));
            }
        }

        /// <summary>
        /// Only the empty string hides the tooltip, so the initial null value of `LabelTooltip`
        /// counts as visible. Setting `LabelTooltip` raises no notification for this property.
        /// </summary>
        public bool IsLabelTooltipVisible => LabelTooltip != string.Empty;

        public bool ShowLabel
        {
            get => _showLabel; 
            set
            {
                if (value != _showLabel)
                {
                    _showLabel = value;
                    OnPropertyChanged(nameof(ShowLabel));
                }
            }
        }

        /// <summary>
        /// The `InitReadOnlyMode` hook runs before the notifications, so a derived class can react
        /// to the new state first. `IsWritable` is raised as well because it is computed as the
        /// inverse of this property.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly; 
            set
            {
                if (value != _isReadOnly)
                {
                    _isReadOnly = value;
                    InitReadOnlyMode();
                    OnPropertyChanged(nameof(IsReadOnly));
                    OnPropertyChanged(nameof(IsWritable));
                }
            }
        }

        public string TextAlignment
        {
            get => _textAlignment;
            set
            {
                if (value != _textAlignment)
                {
                    _textAlignment = value;
                    OnPropertyChanged(nameof(TextAlignment));
                }
            }
        }

        /// <summary>
        /// The setter acts only when the new value equals `IsReadOnly`, that is, only when it would
        /// actually flip the state. It routes through `IsReadOnly` so that the hook and both
        /// notifications still fire.
        /// </summary>
        public bool IsWritable
        {
            get => !IsReadOnly;
            set
            {
                if (value == IsReadOnly)
                {
                    IsReadOnly = !value;
                }
            }
        }

        /// <summary>
        /// Raises no notification. When false, `WriteModelData` skips the `SetValue` call but still
        /// raises `ModelDataUpdated`.
        /// </summary>
        public bool IsWriteValueActive
        {
            get => _isWriteValueActive;
            set => _isWriteValueActive = value;
        }

        /// <summary>
        /// Returns false when there is no model and for `Unknown`, `Write` and `NoAccess` access.
        /// Every other access type counts as readable. `ReadModelData` does nothing while this is
        /// false.
        /// </summary>
        public bool IsReadable
        {
            get
            {
                var retVal = false;
                if (ParameterModel != null)
                {
                    switch (ParameterModel.AccessType)
                    {
                        case AccessType.Unknown:
                        case AccessType.Write:
                        case AccessType.NoAccess:
                            // No read access.
                            break;
                        default:
                            retVal = true;
                            break;
                    }
                }

                return retVal;
            }
        }

        public string Unit
        {
            get => _unit; 
            set
            {
                if (value != _unit)
                {
                    _unit = value;
                    OnPropertyChanged(nameof(Unit));
                }
            }
        }

        public DaltelixTextBox.EDataType Type
        {
            get => _type; 
            set
            {
                if (value != _type)
                {
                    _type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <summary>
        /// `Format` selects which value form every load, read, write, refresh and clamp method
        /// uses. Switching to `DF_TEXT` forces read-only mode, but switching away does not undo it.
        /// `InitReadOnly` can later set `IsReadOnly` back to false, and whichever of the two runs
        /// last wins.
        /// </summary>
        public DaltelixTextBox.EDataFormat Format
        {
            get => _format; 
            set
            {
                if (value != _format)
                {
                    _format = value;
                    if (_format == DaltelixTextBox.EDataFormat.DF_TEXT)
                    {
                        IsReadOnly = true;
                    }
                    OnPropertyChanged(nameof(Format));
                }
            }
        }

        public uint DecimalPlaces
        {
            get => _decimalPlaces; 
            set
            {
                if (value != _decimalPlaces)
                {
                    _decimalPlaces = value;
                    OnPropertyChanged(nameof(DecimalPlaces));
                }
            }
        }

        /// <summary>
        /// A value of zero or below turns off the snapping done by `LimitValueToRoundingIncrement`.
        /// </summary>
        public double RoundingIncrement
        {
            get => _roundingIncrement; 
            set
            {
                if (value != _roundingIncrement)
                {
                    _roundingIncrement = value;
                    OnPropertyChanged(nameof(RoundingIncrement));
                }
            }
        }

        public IParameterModel Model => ParameterModel;

        /// <summary>
        /// A null value is stored as the empty string. On a change the range is rebuilt first, so
        /// that the index search and the valid flag below work on the model's current list. The
        /// description is computed before the index, because `UpdateStringValueIndex` clears it
        /// again when the value is not in the range.
        /// </summary>
        public string StringValue
        {
            get => _stringValue;
            set
            {
                var stringValue = value ?? string.Empty;
                if (!stringValue.Equals(_stringValue))
                {
                    _stringValue = stringValue;
                    OnPropertyChanged(nameof(StringValue));

                    InitStringValueRange();

                    UpdateValueDescription();
                    UpdateStringValueIndex();
                    UpdateValidFlag();
                }
            }
        }

        /// <summary>
        /// `IsValid` is left untouched while the range is empty. Otherwise the value is valid only
        /// if the index points at an item that is itself valid. For example, with the range
        /// ["A","B"] and "B" marked invalid, the value "B" gives index 1 and false, and the value
        /// "C" gives index -1 and also false.
        /// </summary>
        private void UpdateValidFlag()
        {
            if (StringValueRange.Count > 0)
            {
                if (StringValueIndex >= 0 && StringValueIndex < StringValueRange.Count)
                {
                    IsValid = StringValueRange[StringValueIndex].IsValid;
                }
                else
                {
                    IsValid = false;
                }
            }
        }

        /// <summary>
        /// Returns the backing field, which is the same value the `StringValue` getter returns.
        /// </summary>
        public string GetStringValue()
        {
            return _stringValue;
        }

        /// <summary>
        /// Returns null whenever the index is -1 or outside the current range.
        /// </summary>
        public ParameterStringValueItem SelectedValue
        {
            get
            {
                ParameterStringValueItem selectedValue = null;
                if (StringValueIndex >= 0 && StringValueIndex < StringValueRange.Count)
                {
                    selectedValue = StringValueRange[StringValueIndex];
                }

                return selectedValue;
            }
        }

        /// <summary>
        /// Raises `SelectedValue` too, because that property is computed from the index.
        /// </summary>
        public int StringValueIndex
        {
            get => _stringValueIndex;
            set
            {
                if (_stringValueIndex != value)
                {
                    _stringValueIndex = value;
                    OnPropertyChanged(nameof(StringValueIndex));
                    OnPropertyChanged(nameof(SelectedValue));
                }
            }
        }

        public int GetStringValueIndex()
        {
            return _stringValueIndex;
        }

        /// <summary>
        /// The new range is compared element by element using the items' own equality, and an equal
        /// sequence changes nothing, including the valid flags. On a change, `InitStringValue`
        /// reloads the value from the model into the backing fields, then the description, the
        /// index and every item's valid flag are recomputed.
        /// </summary>
        public ObservableCollection<ParameterStringValueItem> StringValueRange
        {
            get => _stringValueRange;
            private set
            {
                if (!_stringValueRange.SequenceEqual(value))
                {
                    _stringValueRange = value;
                    OnPropertyChanged(nameof(StringValueRange));

                    InitStringValue();

                    UpdateValueDescription();
                    UpdateStringValueIndex();
                    UpdateStringValueRangeValidFlag();
                }
            }
        }

        /// <summary>
        /// Marks each range entry whose string differs from `onlyValidValue`, using ordinal
        /// comparison. If `onlyValidValue` is not in the range, every entry is marked. Entries that
        /// were already invalid are added again, and each addition recomputes all the flags.
        /// </summary>
        public void InvalidateAllOtherValuesThan(string onlyValidValue)
        {
            foreach (var parameterStringValueItem in GetStringValueRange())
            {
                if (!parameterStringValueItem.StringValue.Equals(onlyValidValue))
                {
                    AddInvalidStringValue(parameterStringValueItem.StringValue);
                }
            }
        }

        /// <summary>
        /// Only strings that are present in the current range are recorded. An entry that appears
        /// twice in the range is added twice.
        /// </summary>
        public void InvalidateValue(string invalidValue)
        {
            foreach (var parameterStringValueItem in GetStringValueRange())
            {
                if (parameterStringValueItem.StringValue.Equals(invalidValue))
                {
                    AddInvalidStringValue(parameterStringValueItem.StringValue);
                }
            }
        }

        /// <summary>
        /// Returns a new list, so changing that list does not change the range. The items
        /// themselves are the same objects.
        /// </summary>
        public List<ParameterStringValueItem> GetStringValueRange()
        {
            return _stringValueRange.ToList();
        }

        /// <summary>
        /// Null means that no description is available. Both `UpdateValueDescription` and
        /// `UpdateStringValueIndex` write it.
        /// </summary>
        public string StringValueDescription
        {
            get => _stringValueDescription;
            set
            {
                _stringValueDescription = value;
                OnPropertyChanged(nameof(StringValueDescription));
            }
        }

        public long IntValue
        {
            get => _intValue;
            set
            {
                if (value != _intValue)
                {
                    _intValue = value;
                    OnPropertyChanged(nameof(IntValue));
                }
            }
        }

        public long IntValueMin
        {
            get => _intValueMin;
            set
            {
                if (value != _intValueMin)
                {
                    _intValueMin = value;
                    OnPropertyChanged(nameof(IntValueMin));
                }
            }
        }

        public long IntValueMax
        {
            get => _intValueMax;
            set
            {
                if (value != _intValueMax)
                {
                    _intValueMax = value;
                    OnPropertyChanged(nameof(IntValueMax));
                }
            }
        }

        /// <summary>
        /// Null is ignored, and so is the instance already held, so this property can never be set
        /// back to null. The collection is stored by reference, so in `InitIntValueExtendedRange`
        /// it is the model's own collection.
        /// </summary>
        public ObservableCollection<long> IntValueExtendedRange
        {
            get => _intValueExtendedRange;
            set
            {
                if (value != null && !ReferenceEquals(value, _intValueExtendedRange))
                {
                    _intValueExtendedRange = value;
                    OnPropertyChanged(nameof(IntValueExtendedRange));
                }
            }
        }

        /// <summary>
        /// The backing field keeps full precision, and only the getter rounds, using `Math.Round`
        /// with its default banker's rounding. With `DecimalPlaces` 2, a stored 1.2345 reads as
        /// 1.23, and 1.125 reads as 1.12. `Math.Round` accepts only 0 to 15 digits, so a larger
        /// `DecimalPlaces` makes the getter throw. The setter compares against the unrounded field.
        /// </summary>
        public double DoubleValue
        {
            get => Math.Round(_doubleValue, (int)_decimalPlaces);
            set
            {
                if (!value.Equals(_doubleValue))
                {
                    _doubleValue = value;
                    OnPropertyChanged(nameof(DoubleValue));
                }
            }
        }

        public double DoubleValueMin
        {
            get => _doubleValueMin;
            set
            {
                if (!value.Equals(_doubleValueMin))
                {
                    _doubleValueMin = value;
                    OnPropertyChanged(nameof(DoubleValueMin));
                }
            }
        }

        public double DoubleValueMax
        {
            get => _doubleValueMax;
            set
            {
                if (!value.Equals(_doubleValueMax))
                {
                    _doubleValueMax = value;
                    OnPropertyChanged(nameof(DoubleValueMax));
                }
            }
        }

        /// <summary>
        /// `Equals` is called on the incoming value, so assigning null throws a
        /// `NullReferenceException`. The same applies to `MaxMessage`.
        /// </summary>
        public string MinMessage
        {
            get => _minMessage;
            set
            {
                if (!value.Equals(_minMessage))
                {
                    _minMessage = value;
                    OnPropertyChanged(nameof(MinMessage));
                }
            }
        }

        public string MaxMessage
        {
            get => _maxMessage;
            set
            {
                if (!value.Equals(_maxMessage))
                {
                    _maxMessage = value;
                    OnPropertyChanged(nameof(MaxMessage));
                }
            }
        }

        /// <summary>
        /// The command is created on first access and reused after that. Its CanExecute delegate
        /// always returns true.
        /// </summary>
        public ICommand EditRequestCommand =>
            _editRequestCommand ?? (_editRequestCommand =
                new DelegateCommand<RoutedEventArgs>(OnEditRequestCommand, e => true));

        /// <summary>
        /// Raised by `OnUpdateModelData` at the end of every `WriteModelData` that runs with a
        /// writable model, whether or not the write succeeded.
        /// </summary>
        public event EventHandler<GenericEventArgs<ViewModelBase>> ModelDataUpdated;

        /// <summary>
        /// Called by the `IsReadOnly` setter on every real change. It is empty here.
        /// </summary>
        public virtual void InitReadOnlyMode()
        {
        }

        /// <summary>
        /// Does nothing and returns false for a null model. It only attaches and subscribes and
        /// reads no values, so `InitModelData`, directly or through `SetDefaultValue`, must follow
        /// to fill the view model.
        /// </summary>
        public virtual bool InitModel(IParameterModel parameterModel)
        {
            var retVal = false;
            if (parameterModel != null)
            {
                SetObjectHelpId(parameterModel.Index, parameterModel.SubIndex);

                ParameterModel = parameterModel;
                ParameterModel.Changed += OnChanged;
                ParameterModel.RangeChanged += OnRangeChanged;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Acts only when the very same instance is passed. Any other model returns false and keeps
        /// the current subscriptions.
        /// </summary>
        public bool ReleaseModel(IParameterModel parameterModel)
        {
            var retVal = false;
            if (ParameterModel == parameterModel)
            {
                ParameterModel.Changed -= OnChanged;
                ParameterModel.RangeChanged -= OnRangeChanged;
                ParameterModel = null;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// `InitModelData` runs only when the base reset succeeded, and its result becomes the
        /// return value. Unless a derived class overrides it, that result is false.
        /// </summary>
        public override bool SetDefaultValue()
        {
            var retVal = base.SetDefaultValue();
            if (retVal)
            {
                retVal = InitModelData();
            }

            return retVal;
        }

        public virtual bool InitModelData()
        {
            return false;
        }

        protected virtual bool InitModelMetaData()
        {
            return false;
        }

        /// <summary>
        /// Only `Unknown` and `NoAccess` make the control read-only, so `Write`, `Read` and `Const`
        /// all leave it writable. This differs from `IsReadable`, which treats `Write` as
        /// unreadable. Returns true whenever a model is attached.
        /// </summary>
        protected virtual bool InitReadOnly()
        {
            var retVal = false;
            if (ParameterModel != null)
            {
                var access = ParameterModel.AccessType;
                switch (access)
                {
                    case AccessType.Unknown:
                    case AccessType.NoAccess:
                        // No access.
                        IsReadOnly = true;
                        break;
                    default:
                        IsReadOnly = false;
                        break;
                }
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Setting `StringValue` to empty still runs the range rebuild and the index search, and
        /// the final `Clear` then empties the range. `Clear` raises a collection reset, not a
        /// PropertyChanged for `StringValueRange`.
        /// </summary>
        protected void ResetStringValues()
        {
            StringValue = string.Empty;
            StringValueDescription = null;
            StringValueRange.Clear();
        }

        /// <summary>
        /// The range is loaded before the value, so the `StringValue` setter finds the entries it
        /// needs to resolve the index. Only `DF_TEXT` is handled. If `GetValue` fails, only the
        /// range changes.
        /// </summary>
        protected void InitStringValues()
        {
            InitStringRange();

            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                if (ParameterModel.DataType != DataType.Domain)
                {
                    var stringValue = string.Empty;
                    var stringUnit = string.Empty;
                    // `ValueFormat.Enum` asks the model for the value in its text form, which is
                    // what the range entries hold.
                    if (ParameterModel.GetValue(ref stringValue, ref stringUnit, ValueFormat.Enum))
                    {
                        StringValue = stringValue;
                        Unit = stringUnit;

                        var strValue = string.Empty;
                        if (ParameterModel.GetValueDescription(stringValue, ref strValue) && !string.IsNullOrEmpty(strValue))
                        {
                            StringValueDescription = strValue;
                        }
                        else
                        {
                            StringValueDescription = null;
                        }

                        // Reset other model values.
                        ResetIntValues();
                        ResetDoubleValues();
                    }
                }
                else
                {
                    // Domain data is not shown as text. A localized placeholder label from the
                    // resource dictionary is shown instead, and `InitStringRange` puts the same
                    // label in as the only entry.
                    StringValue = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCanNotBeDisplayed];
                    Unit = string.Empty;
                }
            }
        }

        /// <summary>
        /// Assigns through the property, so a changed range also reloads the value from the model
        /// and refreshes the index and the flags. If `GetEnumRange` fails, the existing collection
        /// is emptied in place.
        /// </summary>
        private void InitStringRange()
        {
            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                // Find all range values of ParameterModel
                if (ParameterModel.DataType != DataType.Domain)
                {
                    var range = new List<string>();
                    if (ParameterModel.GetEnumRange(ref range))
                    {
                        StringValueRange = CreateStringValueRange(range);
                    }
                    else
                    {
                        StringValueRange.Clear();
                    }
                }
                else
                {
                    StringValueRange.Clear();
                    StringValueRange.Add(new ParameterStringValueItem((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCanNotBeDisplayed]));
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so the `StringValue` setter, with its range rebuild,
        /// does not run again from inside the `StringValueRange` setter. `Unit` is updated without
        /// its own notification.
        /// </summary>
        private void InitStringValue()
        {
            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                if (ParameterModel.DataType != DataType.Domain)
                {
                    var stringValue = string.Empty;
                    var stringUnit = string.Empty;
                    if (ParameterModel.GetValue(ref stringValue, ref stringUnit, ValueFormat.Enum))
                    {
                        _stringValue = stringValue;
                        _unit = stringUnit;

                        OnPropertyChanged(nameof(StringValue));
                        OnPropertyChanged(nameof(StringValueRange));
                    }
                }
                else
                {
                    _stringValue = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCanNotBeDisplayed];
                    _unit = string.Empty;

                    OnPropertyChanged(nameof(StringValue));
                    OnPropertyChanged(nameof(StringValueRange));
                }
            }
        }

        /// <summary>
        /// Works on the field instead of the property. Going through the `StringValueRange` setter
        /// would call `InitStringValue`, which would replace the string being assigned with the
        /// model's current value. For domain data, the single entry is the current `_stringValue`.
        /// </summary>
        private void InitStringValueRange()
        {
            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                // Find all range values of ParameterModel
                if (ParameterModel.DataType != DataType.Domain)
                {
                    var range = new List<string>();
                    if (ParameterModel.GetEnumRange(ref range))
                    {
                        _stringValueRange = CreateStringValueRange(range);
                    }
                    else
                    {
                        _stringValueRange.Clear();
                    }
                }
                else
                {
                    _stringValueRange.Clear();
                    _stringValueRange.Add(new ParameterStringValueItem(_stringValue));
                }

                OnPropertyChanged(nameof(StringValueRange));
            }
        }

        /// <summary>
        /// Each new item gets its `IsValid` flag from the invalid list. The `UpdateValidFlag` call
        /// here still reads the range that is current at that moment, because the caller assigns
        /// the new collection only after this method returns.
        /// </summary>
        private ObservableCollection<ParameterStringValueItem> CreateStringValueRange(List<string> valueRange)
        {
            var newStringValueRange = new ObservableCollection<ParameterStringValueItem>();
            foreach (var range in valueRange)
            {
                newStringValueRange.Add(new ParameterStringValueItem(range) { IsValid = IsStringValueValid(range) });
            }

            UpdateValidFlag();
            return newStringValueRange;
        }

        /// <summary>
        /// Recomputes every item's flag from the invalid list, then the overall `IsValid`, then
        /// forces the bound selection to refresh.
        /// </summary>
        private void UpdateStringValueRangeValidFlag()
        {
            foreach (var parameterStringValueItem in StringValueRange)
            {
                parameterStringValueItem.IsValid = IsStringValueValid(parameterStringValueItem.StringValue);
            }

            UpdateValidFlag();
            UpdateValidFlagStyle(); // Need to update style when valid flag has been updated.
        }

        /// <summary>
        /// Setting the index to -1 and back raises two changes of `StringValueIndex` and
        /// `SelectedValue`, so bindings re-read the selected item and its new `IsValid` style. If
        /// the index is already -1, the first assignment is a no-op and nothing is raised.
        /// </summary>
        public void UpdateValidFlagStyle()
        {
            var selectedIndex = StringValueIndex;
            StringValueIndex = -1;
            StringValueIndex = selectedIndex;
        }

        /// <summary>
        /// Zeroes all three forms, with the string form last.
        /// </summary>
        protected void ResetModelValues()
        {
            ResetDoubleValues();
            ResetIntValues();
            ResetStringValues();
        }

        /// <summary>
        /// Both limits become zero, not the wide defaults, so until a range is loaded again only 0
        /// lies in range.
        /// </summary>
        protected void ResetDoubleValues()
        {
            DoubleValueMin = 0;
            DoubleValueMax = 0;
            DoubleValue = 0;
        }

        /// <summary>
        /// Models that do not implement `IParameterRounding` leave `RoundingIncrement` at its
        /// previous value.
        /// </summary>
        private void InitRounding()
        {
            var parameterRounding = ParameterModel as IParameterRounding;
            if (parameterRounding != null)
            {
                RoundingIncrement = parameterRounding.RoundingIncrement;
            }
        }

        /// <summary>
        /// The range is loaded before the value. The other two forms are zeroed only after a
        /// successful read, so a failed read keeps them.
        /// </summary>
        protected void InitDoubleValues()
        {
            InitDoubleRange();
            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                var val = 0.0;
                var valUnit = string.Empty;
                if (ParameterModel.GetValue(ref val, ref valUnit))
                {
                    InitRounding();
                    DoubleValue = val;
                    Unit = valUnit;

                    // Reset other model values.
                    ResetStringValues();
                    ResetIntValues();
                }
            }
        }

        /// <summary>
        /// When the model reports no range, the messages are cleared and the full `double` range is
        /// used, so clamping never changes the value.
        /// </summary>
        private void InitDoubleRange()
        {
            if (ParameterModel != null && Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                var minVal = 0.0;
                var maxVal = 0.0;
                var minMsg = string.Empty;
                var maxMsg = string.Empty;
                if (ParameterModel.GetRange(ref minVal, ref maxVal, ref minMsg, ref maxMsg))
                {
                    MinMessage = minMsg;
                    MaxMessage = maxMsg;
                    DoubleValueMin = minVal;
                    DoubleValueMax = maxVal;
                }
                else
                {
                    MinMessage = string.Empty;
                    MaxMessage = string.Empty;
                    DoubleValueMin = double.MinValue;
                    DoubleValueMax = double.MaxValue;
                }
            }
        }

        /// <summary>
        /// Afterwards min, max and value are all zero.
        /// </summary>
        protected void ResetIntValues()
        {
            IntValueMin = 0;
            IntValueMax = 0;
            IntValue = 0;
            // The extended range is replaced by a new empty collection, so a collection that is
            // the model's own is left untouched.
            if (IntValueExtendedRange != null)
            {
                IntValueExtendedRange = new ObservableCollection<long>();
            }
        }

        /// <summary>
        /// `DF_HEX` and `DF_INT` share the `long` path. The extended range is loaded for any
        /// `Format`, because `InitIntValueExtendedRange` does not check it.
        /// </summary>
        protected void InitIntValues()
        {
            InitIntRange();
            InitIntValueExtendedRange();

            if (ParameterModel != null && (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT))
            {
                var val = 0L;
                var valUnit = string.Empty;
                if (ParameterModel.GetValue(ref val, ref valUnit))
                {
                    InitRounding();
                    IntValue = val;
                    Unit = valUnit;

                    // Reset other model values.
                    ResetStringValues();
                    ResetDoubleValues();
                }
            }
        }

        /// <summary>
        /// Only models that implement `IParameterExtendedRange` contribute. Because the setter
        /// ignores null, a null collection from the model keeps the previous one.
        /// </summary>
        private void InitIntValueExtendedRange()
        {
            if (ParameterModel is IParameterExtendedRange parameterExtendedRange)
            {
                IntValueExtendedRange = parameterExtendedRange.IntValueExtendedRange;
            }
        }

        /// <summary>
        /// When the model reports no range, the limits become `long.MinValue` and `long.MaxValue`,
        /// so every value passes the min/max check.
        /// </summary>
        private void InitIntRange()
        {
            if (ParameterModel != null && (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT))
            {
                var minVal = 0L;
                var maxVal = 0L;
                var minMsg = string.Empty;
                var maxMsg = string.Empty;

                if (ParameterModel.GetRange(ref minVal, ref maxVal, ref minMsg, ref maxMsg))
                {
                    MinMessage = minMsg;
                    MaxMessage = maxMsg;
                    IntValueMin = minVal;
                    IntValueMax = maxVal;
                }
                else
                {
                    MinMessage = string.Empty;
                    MaxMessage = string.Empty;
                    IntValueMin = long.MinValue;
                    IntValueMax = long.MaxValue;
                }
            }
        }

        /// <summary>
        /// Reloads both limits and the extended set, then recomputes `IsValid` from the current
        /// `IntValue` without changing that value.
        /// </summary>
        public void UpdateIntRange()
        {
            InitIntRange();
            InitIntValueExtendedRange();

            IsValid = IsIntValueValid();
        }

        /// <summary>
        /// Finds the first entry that equals the value under ordinal, case-sensitive comparison.
        /// With the range ["Off","On"], "On" gives 1 and "on" gives -1. When there is no match, the
        /// description set just before by the `StringValue` setter is cleared again.
        /// </summary>
        private void UpdateStringValueIndex()
        {
            var ok = false;
            var i = 0;
            var index = _stringValueIndex;
            foreach (var parameterStringValueItem in _stringValueRange)
            {
                if (string.Compare(parameterStringValueItem.StringValue, _stringValue, StringComparison.Ordinal) == 0)
                {
                    index = i;
                    ok = true;
                    break;
                }

                i++;
            }

            if (!ok)
            {
                index = -1;
                StringValueDescription = null;
            }

            StringValueIndex = index;
        }

        private void UpdateValueDescription()
        {
            var description = string.Empty;
            // A missing model makes the comparison false, so the description becomes null. An
            // empty description is also stored as null.
            if (ParameterModel?.GetValueDescription(_stringValue, ref description) == true && !string.IsNullOrEmpty(description))
            {
                StringValueDescription = description;
            }
            else
            {
                StringValueDescription = null;
            }
        }

        /// <summary>
        /// The value is read in its text form. On failure nothing changes and the error box appears
        /// only if `showMsg` is true. Returns false without a model.
        /// </summary>
        private bool ReadStringModelData(bool showMsg)
        {
            var retVal = false;
            var newValue = string.Empty;
            var newUnit = string.Empty;
            if (ParameterModel != null)
            {
                if (ParameterModel.GetValue(ref newValue, ref newUnit, ValueFormat.Enum))
                {
                    StringValue = newValue;
                    Unit = newUnit;
                    retVal = true;
                }
                else if (showMsg)
                {
                    ShowErrorMessageReadingParameter();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same contract as the string read, but for a `double`. The value is stored unrounded, and
        /// `DecimalPlaces` applies only when it is read.
        /// </summary>
        private bool ReadDoubleModelData(bool showMsg)
        {
            var retVal = false;
            var newValue = 0.0;
            var newUnit = string.Empty;
            if (ParameterModel != null)
            {
                if (ParameterModel.GetValue(ref newValue, ref newUnit))
                {
                    DoubleValue = newValue;
                    Unit = newUnit;
                    retVal = true;
                }
                else if (showMsg)
                {
                    ShowErrorMessageReadingParameter();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same contract as the string read, but for a `long`. It serves both `DF_INT` and
        /// `DF_HEX`.
        /// </summary>
        private bool ReadIntModelData(bool showMsg)
        {
            var retVal = false;
            var newValue = 0L;
            var newUnit = string.Empty;
            if (ParameterModel != null)
            {
                if (ParameterModel.GetValue(ref newValue, ref newUnit))
                {
                    IntValue = newValue;
                    Unit = newUnit;
                    retVal = true;
                }
                else if (showMsg)
                {
                    ShowErrorMessageReadingParameter();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Domain data takes priority over `Format` and is saved to a file chosen by the user, not
        /// shown. When `Format` matches none of the branches, nothing is read and the result is
        /// false.
        /// </summary>
        public bool ReadModelData(bool showMsg)
        {
            var isReadable = false;
            if (ParameterModel != null && IsReadable)
            {
                if (ParameterModel.DataType == DataType.Domain)
                {
                    isReadable = StoreModelDataToFile(showMsg);
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
                {
                    isReadable = ReadIntModelData(showMsg);
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
                {
                    isReadable = ReadDoubleModelData(showMsg);
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
                {
                    isReadable = ReadStringModelData(showMsg);
                }
            }

            return isReadable;
        }

        /// <summary>
        /// Returns true only when the bytes were fetched, the user chose a file and the write
        /// succeeded. Cancelling the dialog returns false with no message.
        /// </summary>
        private bool StoreModelDataToFile(bool showMsg)
        {
            var retVal = false;
            var fileName = string.Empty;
            if (ParameterModel != null)
            {
                // The wait cursor covers the possibly slow `GetValue` call. Every path disposes it
                // before any dialog or message box, and it is disposed once more at the end.
                var waitCursor = new WaitCursor.WaitCursor();
                byte[] byteArray = null;
                if (ParameterModel.GetValue(ref byteArray))
                {
                    try
                    {
                        waitCursor.Dispose();
                        if (BrowseModelDataFileName(ref fileName))
                        {
                            // `FileMode.Create` overwrites an existing file.
                            // `BinaryWriter.Write(byte[])` writes the raw bytes with no length
                            // prefix.
                            using (var bWriter = new BinaryWriter(System.IO.File.Open(fileName, FileMode.Create)))
                            {
                                bWriter.Write(byteArray);
                                if (showMsg)
                                {
                                    DaltelixMessageBox.Show(MessageBoxCtrl.MessageType.Info,
                                        (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelMsgDataSaved]);
                                }

                                retVal = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Error
                        waitCursor.Dispose();
                        if (showMsg)
                        {
                            DaltelixMessageBox.Show(MessageBoxCtrl.MessageType.Error,
                                (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelMsgUnableOpenFile]);
                        }
                    }
                }
                else
                {
                    waitCursor.Dispose();
                    if (showMsg)
                    {
                        ShowErrorMessageReadingParameter();
                    }
                }

                waitCursor.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// `ShowDialog` returns a nullable bool, and only an explicit true counts as success.
        /// `fileName` is left unchanged otherwise.
        /// </summary>
        private bool BrowseModelDataFileName(ref string fileName)
        {
            var retVal = false;
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = ".mem",
                Filter = "Parameter Data (*.mem)|*.mem"
            };

            var dialogResult = saveFileDialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                fileName = saveFileDialog.FileName;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Nothing happens without a model or in read-only mode. When a `SetValue` call fails,
        /// `InitModelData` is meant to reload the displayed value from the model.
        /// `ModelDataUpdated` is raised after the attempt either way, and also when
        /// `IsWriteValueActive` skipped the write.
        /// </summary>
        protected void WriteModelData()
        {
            if (ParameterModel != null && !IsReadOnly)
            {
                if (IsWriteValueActive)
                {
                    if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
                    {
                        if (!ParameterModel.SetValue(IntValue))
                        {
                            InitModelData();
                        }
                    }
                    else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
                    {
                        if (!ParameterModel.SetValue(DoubleValue))
                        {
                            InitModelData();
                        }
                    }
                    else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
                    {
                        if (!ParameterModel.SetValue(StringValue))
                        {
                            InitModelData();
                        }
                    }
                }
                OnUpdateModelData();
            }
        }

        /// <summary>
        /// Exposes the attached model to the base class. The result is null while no model is
        /// attached.
        /// </summary>
        protected override IParameterModel GetParameterModel()
        {
            return ParameterModel;
        }

        /// <summary>
        /// The eight integer data types map one to one. Any other type falls back to a choice based
        /// on the byte size.
        /// </summary>
        protected DaltelixTextBox.EDataType ConvertType(DataType dataType, uint sizeInBytes)
        {
            DaltelixTextBox.EDataType retVal;

            switch (dataType)
            {
                case DataType.Int8:
                    retVal = DaltelixTextBox.EDataType.DT_INT8;
                    break;
                case DataType.UInt8:
                    retVal = DaltelixTextBox.EDataType.DT_UINT8;
                    break;
                case DataType.Int16:
                    retVal = DaltelixTextBox.EDataType.DT_INT16;
                    break;
                case DataType.UInt16:
                    retVal = DaltelixTextBox.EDataType.DT_UINT16;
                    break;
                case DataType.Int32:
                    retVal = DaltelixTextBox.EDataType.DT_INT32;
                    break;
                case DataType.UInt32:
                    retVal = DaltelixTextBox.EDataType.DT_UINT32;
                    break;
                case DataType.Int64:
                    retVal = DaltelixTextBox.EDataType.DT_INT64;
                    break;
                case DataType.UInt64:
                    retVal = DaltelixTextBox.EDataType.DT_UINT64;
                    break;
                default:
                    retVal = ConvertType(sizeInBytes);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Each supported size maps to the unsigned type of that width, so a 4-byte value of
        /// another type becomes `DT_UINT32`. Any other size, such as 3, gives `DT_UNKNOWN`.
        /// </summary>
        protected DaltelixTextBox.EDataType ConvertType(uint sizeInBytes)
        {
            DaltelixTextBox.EDataType retVal;

            switch (sizeInBytes)
            {
                case 1:
                    retVal = DaltelixTextBox.EDataType.DT_UINT8;
                    break;
                case 2:
                    retVal = DaltelixTextBox.EDataType.DT_UINT16;
                    break;
                case 4:
                    retVal = DaltelixTextBox.EDataType.DT_UINT32;
                    break;
                case 8:
                    retVal = DaltelixTextBox.EDataType.DT_UINT64;
                    break;
                default:
                    retVal = DaltelixTextBox.EDataType.DT_UNKNOWN;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Any enum member that is not listed falls back to `DF_TEXT`.
        /// </summary>
        protected DaltelixTextBox.EDataFormat ConvertFormat(EParameterControlFormat source)
        {
            var retVal = DaltelixTextBox.EDataFormat.DF_TEXT;
            switch (source)
            {
                case EParameterControlFormat.Integer:
                    retVal = DaltelixTextBox.EDataFormat.DF_INT;
                    break;
                case EParameterControlFormat.Double:
                    retVal = DaltelixTextBox.EDataFormat.DF_DOUBLE;
                    break;
                case EParameterControlFormat.Hex:
                    retVal = DaltelixTextBox.EDataFormat.DF_HEX;
                    break;
                case EParameterControlFormat.Text:
                    retVal = DaltelixTextBox.EDataFormat.DF_TEXT;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// For example, a read-only or const `UInt64` is always text. `Dec` with 16 bytes gives
        /// `DF_TEXT`. `Float` with 0 decimal places gives `DF_INT`, and with 2 it gives
        /// `DF_DOUBLE`. Formats that are not listed give `DF_TEXT`.
        /// </summary>
        protected DaltelixTextBox.EDataFormat ConvertFormat(ValueFormat valueFormat, uint decimalPlaces, uint valueByteSize, DataType dataType, AccessType accessType)
        {
            DaltelixTextBox.EDataFormat retVal;

            // Handle uint64 parameters.
            if (dataType == DataType.UInt64 && (accessType == AccessType.Const || accessType == AccessType.Read))
            {
                retVal = DaltelixTextBox.EDataFormat.DF_TEXT;
            }
            else
            {
                switch (valueFormat)
                {
                    case ValueFormat.Dec:
                        retVal = valueByteSize <= 8 ? DaltelixTextBox.EDataFormat.DF_INT : DaltelixTextBox.EDataFormat.DF_TEXT;
                        break;
                    case ValueFormat.Hex:
                        retVal = valueByteSize <= 8 ? DaltelixTextBox.EDataFormat.DF_HEX : DaltelixTextBox.EDataFormat.DF_TEXT;
                        break;
                    case ValueFormat.Float:
                        retVal = decimalPlaces > 0 ? DaltelixTextBox.EDataFormat.DF_DOUBLE : DaltelixTextBox.EDataFormat.DF_INT;
                        break;
                    default:
                        retVal = DaltelixTextBox.EDataFormat.DF_TEXT;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handles the model's `Changed` event and reads from `e.Parameter`, not from the stored
        /// field. Unlike the `Init*Values` methods, it does not zero the other forms, and a failed
        /// read leaves the shown value as it was.
        /// </summary>
        public virtual void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            var parameterModel = e.Parameter;
            if (parameterModel != null)
            {
                // The metadata refresh runs before the value is read, so the branch below uses
                // `Format` as it stands after that refresh.
                InitModelMetaData();

                if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
                {
                    var val = 0L;
                    var valUnit = string.Empty;
                    if (parameterModel.GetValue(ref val, ref valUnit))
                    {
                        IntValue = val;
                        Unit = valUnit;
                    }
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
                {
                    var val = 0.0;
                    var valUnit = string.Empty;
                    if (parameterModel.GetValue(ref val, ref valUnit))
                    {
                        DoubleValue = val;
                        Unit = valUnit;
                    }
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
                {
                    var stringValue = string.Empty;
                    var stringUnit = string.Empty;
                    if (parameterModel.DataType != DataType.Domain)
                    {
                        if (parameterModel.GetValue(ref stringValue, ref stringUnit, ValueFormat.Enum))
                        {
                            // The setter also rebuilds the range from the stored `ParameterModel`
                            // and refreshes the index and the valid flag.
                            StringValue = stringValue;
                            Unit = stringUnit;
                        }
                    }
                    else
                    {
                        StringValue = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCanNotBeDisplayed];
                        Unit = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Handles `RangeChanged` by reloading only the range for the current `Format`. Values are
        /// not clamped here, and the extended integer set is reloaded only by `UpdateIntRange` or
        /// `InitIntValues`.
        /// </summary>
        public virtual void OnRangeChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            var parameterModel = e.Parameter;
            if (parameterModel != null)
            {
                if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
                {
                    InitIntRange();
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
                {
                    InitDoubleRange();
                }
                else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
                {
                    InitStringRange();
                }
            }
        }

        /// <summary>
        /// Sends this view model as the payload to any subscribers of `ModelDataUpdated`.
        /// </summary>
        public virtual void OnUpdateModelData()
        {
            ModelDataUpdated?.Invoke(this, new GenericEventArgs<ViewModelBase>(this));
        }

        /// <summary>
        /// Moves focus and selection to the grid cell that hosts the control, so the grid treats it
        /// as the current cell. It does not start editing itself, and it does nothing when the cell
        /// is already editing or is read-only.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        private void OnEditRequestCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                // Try to locate the DataGridCell which contains the user control.
                var dependencyObject = e.Source as FrameworkElement;
                // The walk stops when a parent is not a `FrameworkElement`, because the `as` cast
                // then yields null. In that case no cell is found.
                while (!(dependencyObject is DataGridCell) && dependencyObject != null)
                    dependencyObject = VisualTreeHelper.GetParent(dependencyObject) as FrameworkElement;
                var dataGridCell = dependencyObject as DataGridCell;

                if (dataGridCell != null && !dataGridCell.IsEditing && !dataGridCell.IsReadOnly)
                {
                    if (!dataGridCell.IsFocused)
                    {
                        dataGridCell.Focus();
                    }
                    var dataGrid = GenericUtils.FindVisualParent<DataGrid>(dataGridCell);
                    if (dataGrid != null)
                    {
                        // Depending on the grid's selection unit, either the cell itself or its
                        // whole row is selected.
                        if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            if (!dataGridCell.IsSelected)
                            {
                                dataGridCell.IsSelected = true;
                            }
                        }
                        else
                        {
                            var dataGridRow = GenericUtils.FindVisualParent<DataGridRow>(dataGridCell);
                            if (dataGridRow != null && !dataGridRow.IsSelected)
                            {
                                dataGridRow.IsSelected = true;
                            }
                        }
                    }
                }
            }
        }

        private void ShowErrorMessageReadingParameter()
        {
            DaltelixMessageBox.Show(MessageBoxCtrl.MessageType.Error,
                (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelMsgErrorReadingParameter]);
        }

        /// <summary>
        /// Clears every invalid mark, so every range entry becomes valid again, and then refreshes
        /// `IsValid` and the selection style.
        /// </summary>
        public void ResetInvalidStringValueRange()
        {
            _invalidStringValueRange.Clear();
            UpdateStringValueRangeValidFlag();
        }

        /// <summary>
        /// Each call recomputes the flags of every range entry. A value that is not in the range is
        /// still stored and takes effect once it appears in the range.
        /// </summary>
        public void AddInvalidStringValue(string value)
        {
            _invalidStringValueRange.Add(value);
            UpdateStringValueRangeValidFlag();
        }

        /// <summary>
        /// Uses ordinal equality. With an empty invalid list, every string is valid.
        /// </summary>
        private bool IsStringValueValid(string range)
        {
            return _invalidStringValueRange.All(invalidRange => invalidRange != range);
        }

        /// <summary>
        /// Only the number of entries from `GetEnumRange` is used, and its result is ignored, so a
        /// failed call leaves the list empty and the method returns false. Returns true as soon as
        /// an index resolves to `enumUniqueId`.
        /// </summary>
        public bool IsEnumValueValid(string structUniqueId, string enumUniqueId)
        {
            var retVal = false;

            if (ParameterModel != null)
            {
                var refVarName = string.Empty;
                var enumRange = new List<long>();
                ParameterModel.GetEnumRange(ref enumRange);

                for (var i = 0; i < enumRange.Count; i++)
                {
                    if (ParameterModel.GetEnumVariableUniqueId(structUniqueId, i, ref refVarName)
                        && refVarName == enumUniqueId)
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Membership in the extended set takes precedence over the limits. With min 0, max 100 and
        /// the extended set {-1}, a value of -1 is valid and 150 is not.
        /// </summary>
        private bool IsIntValueValid()
        {
            var retVal = false;

            if (IntValueExtendedRange != null && IntValueExtendedRange.Contains(IntValue))
            {
                retVal = true;
            }
            else if (IntValue >= IntValueMin && IntValue <= IntValueMax)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same search as `IsEnumValueValid`, but returns the first matching index.
        /// Returns -1 when nothing matches or no model is attached.
        /// </summary>
        public int GetEnumValueIndex(string structUniqueId, string enumUniqueId)
        {
            var enumValueIndex = -1;

            if (ParameterModel != null)
            {
                var stringValue = string.Empty;
                var enumRange = new List<long>();
                ParameterModel.GetEnumRange(ref enumRange);

                for (var i = 0; i < enumRange.Count; i++)
                {
                    if (ParameterModel.GetEnumVariableUniqueId(structUniqueId, i, ref stringValue)
                        && stringValue == enumUniqueId)
                    {
                        enumValueIndex = i;
                        break;
                    }
                }
            }

            return enumValueIndex;
        }

        /// <summary>
        /// Only `DF_DOUBLE` and `DF_INT` are clamped, so `DF_HEX` values stay as they are. The
        /// extended integer set is not considered, so a value that is allowed only through it is
        /// clamped back into min..max.
        /// </summary>
        protected void LimitValueToMinMaxRange()
        {
            if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                LimitDoubleValueToMinMaxRange();
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_INT)
            {
                LimitIntValueToMinMaxRange();
            }
        }

        /// <summary>
        /// Like clamping, snapping applies only to `DF_DOUBLE` and `DF_INT`.
        /// </summary>
        protected void LimitValueToRoundingIncrement()
        {
            if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                LimitDoubleValueToRoundingIncrement();
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_INT)
            {
                LimitIntValueToRoundingIncrement();
            }
        }

        /// <summary>
        /// The comparison uses the rounded `DoubleValue` getter. With min 0 and max 10, a value of
        /// 12.3 becomes 10.
        /// </summary>
        private void LimitDoubleValueToMinMaxRange()
        {
            if (DoubleValue < DoubleValueMin)
            {
                DoubleValue = DoubleValueMin;
            }
            else if (DoubleValue > DoubleValueMax)
            {
                DoubleValue = DoubleValueMax;
            }
        }

        private void LimitIntValueToMinMaxRange()
        {
            if (IntValue < IntValueMin)
            {
                IntValue = IntValueMin;
            }
            else if (IntValue > IntValueMax)
            {
                IntValue = IntValueMax;
            }
        }

        /// <summary>
        /// Snaps to the nearest multiple, using banker's rounding on the quotient. With an
        /// increment of 0.5, 1.3 gives 2.6, rounds to 3 and becomes 1.5. 1.25 gives 2.5, rounds to
        /// 2 and becomes 1.0.
        /// </summary>
        private void LimitDoubleValueToRoundingIncrement()
        {
            if (RoundingIncrement > 0 && (DoubleValue % RoundingIncrement) > 0)
            {
                var newVal = Math.Round(DoubleValue / RoundingIncrement);
                DoubleValue = newVal * RoundingIncrement;
            }
        }

        private void LimitIntValueToRoundingIncrement()
        {
            if (RoundingIncrement > 0 && (IntValue % RoundingIncrement) > 0)
            {
                // Dividing a `long` by the `double` increment is a floating-point division. With
                // an increment of 5, 12 gives 2.4, which becomes 2 and then 10, and 13 becomes 15.
                // With an increment of 2.5, 6 becomes 5.
                var newVal = Math.Round(IntValue / RoundingIncrement);
                IntValue = (long)Math.Round(newVal * RoundingIncrement);
            }
        }
    }
}
