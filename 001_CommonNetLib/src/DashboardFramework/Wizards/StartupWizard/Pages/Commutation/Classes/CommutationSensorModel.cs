/*
 * Presents one commutation sensor parameter entry as an enum parameter model whose values are
 * shown as sensor functionality labels from ConnectorsProxy. Reads take the entry's raw number and
 * turn it into a label. Writes search the range for the value whose label matches and store that
 * number in the entry. The enum range comes from the entry or, if the entry yields none, from a
 * built-in list, and both range getters filter it through ExcludeConfigurationValue. Change and
 * range events from the entry are raised again with this model as sender and argument. Most of the
 * remaining IParameterModel members return constants.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation.Classes
{
    public class CommutationSensorModel : IParameterModel
    {
        /// <summary>
        /// Underlying parameter entry that holds the numeric sensor configuration value. Set once
        /// in the constructor and used by every value, range and user-level call.
        /// </summary>
        private readonly ParameterEntryProxy _commutationSensorsParameterEntry;

        #region Constructors...

        /// <summary>
        /// The entry must not be null: the constructor subscribes to its events without a check.
        /// InitControl runs last and fixes the type and access flags.
        /// </summary>
        public CommutationSensorModel(ConnectorsProxy connectors, ConnectorMappingDefinition connectorMappingDefinition,
            ParameterEntryProxy commutationSensorsParameterEntry)
        {
            Connectors = connectors;
            ConnectorMappingDefinition = connectorMappingDefinition;
            _commutationSensorsParameterEntry = commutationSensorsParameterEntry;
            _commutationSensorsParameterEntry.Changed += OnSourceChanged;
            _commutationSensorsParameterEntry.RangeChanged += OnSourceRangeChanged;
            InitControl();
        }

        #endregion

        public string UniqueId { get; private set; }
        public string Label { get; private set; }
        public ushort Index { get; private set; }
        public byte SubIndex { get; private set; }
        public AccessType AccessType { get; private set; }
        public string AccessTypeLabel { get; private set; }
        public bool IsWritable { get; private set; }
        public bool IsReadable { get; private set; }
        public bool IsSupported { get; private set; }
        public bool IsPersistent { get; private set; }
        public bool IsVisible { get; private set; }
        public DataType DataType { get; private set; }
        public string DataTypeLabel { get; private set; }
        public uint SizeInBytes { get; private set; }
        public uint SizeInBits { get; private set; }
        public string BitInfo { get; private set; }

        /// <summary>
        /// Passes on the entry's spinner mode, or null when no entry is present.
        /// </summary>
        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                ParameterSpinnerMode parameterSpinnerMode = null;
                if (_commutationSensorsParameterEntry != null)
                {
                    parameterSpinnerMode = _commutationSensorsParameterEntry.SpinnerMode;
                }
                return parameterSpinnerMode;
            }
        }

        public ValueFormat DefaultValueFormat { get; private set; }
        public uint DecimalPlaces { get; private set; }

        protected ConnectorMappingDefinition ConnectorMappingDefinition { get; }

        protected ConnectorsProxy Connectors { get; }

        public string TooltipText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Reports no numeric range for every T, so callers fall back to the enum range.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            return false;
        }

        /// <summary>
        /// Because the two-argument GetRange always returns false, this overload also returns false
        /// and never touches the messages.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool result = false;
            if (GetRange(ref minValue, ref maxValue))
            {
                minMessage = string.Empty;
                maxMessage = string.Empty;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Dispatches on T. For string it returns sensor functionality labels, for long the
        /// filtered configuration values, and for ulong the unfiltered values. Any other T returns
        /// false and leaves the list unchanged. Results are appended to the list the caller passes
        /// in.
        /// </summary>
        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool result = false;
            if (typeof(T) == typeof(string))
            {
                // The double cast through object is how a generic List<T> is reinterpreted as the
                // concrete list type once T has been checked.
                var list = (List<string>)(object)enumRange;
                if (GetTextEnumRange(ref list))
                {
                    enumRange = (List<T>)(object)list;
                    result = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                var list = (List<long>)(object)enumRange;
                if (GetNumericEnumRange(ref list))
                {
                    enumRange = (List<T>)(object)list;
                    result = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                var list = (List<ulong>)(object)enumRange;
                if (GetNumericEnumRange(ref list))
                {
                    enumRange = (List<T>)(object)list;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills both lists and succeeds only when they end up the same length, so a caller can
        /// pair value and label by position. Labels are de-duplicated by text and values by number.
        /// If two distinct values map to the same label, the text list is shorter and the method
        /// returns false.
        /// </summary>
        public bool GetEnumRanges(ref List<long> enumNumericRange, ref List<string> enumTextRange)
        {
            bool result = false;
            if (GetEnumRange(ref enumNumericRange) && GetEnumRange(ref enumTextRange))
            {
                result = enumNumericRange.Count == enumTextRange.Count;
            }
            return result;
        }

        /// <summary>
        /// Appends the label of each range value that passes ExcludeConfigurationValue and has a
        /// non-empty label, skipping labels already in the list. Returns true if at least one value
        /// qualified, even if its label was already present.
        /// </summary>
        private bool GetTextEnumRange(ref List<string> enumRange)
        {
            bool result = false;
            List<long> commutationSensorsRange;
            if (GetCommutationSensorsRange(out commutationSensorsRange))
            {
                foreach (var sensorConfigurationValue in commutationSensorsRange)
                {
                    string functionalities = Connectors.GetSensorIdFunctionalities((ushort) sensorConfigurationValue, true);
                    // Both the label and the numeric getters use this same test, so their filtered
                    // results line up entry for entry when the labels are distinct.
                    if (!ExcludeConfigurationValue(sensorConfigurationValue, functionalities) && !string.IsNullOrEmpty(functionalities))
                    {
                        if (!enumRange.Contains(functionalities))
                        {
                            enumRange.Add(functionalities);
                        }
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same filter as GetTextEnumRange, but appends the numeric value itself and de-duplicates
        /// by number.
        /// </summary>
        private bool GetNumericEnumRange(ref List<long> enumRange)
        {
            bool result = false;
            List<long> commutationSensorsRange;
            if (GetCommutationSensorsRange(out commutationSensorsRange))
            {
                foreach (var sensorConfigurationValue in commutationSensorsRange)
                {
                    string functionalities = Connectors.GetSensorIdFunctionalities((ushort) sensorConfigurationValue, true);
                    if (!ExcludeConfigurationValue(sensorConfigurationValue, functionalities) && !string.IsNullOrEmpty(functionalities))
                    {
                        if (!enumRange.Contains(sensorConfigurationValue))
                        {
                            enumRange.Add(sensorConfigurationValue);
                        }
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Drops only the value 32 (0x20), and only when its label starts with "X6" and the
        /// connectors report sensor id functionality (2, 1) or (2, 2). Every other value passes. A
        /// label that is null here would throw on StartsWith, since this runs before the empty
        /// check.
        /// </summary>
        private bool ExcludeConfigurationValue(long sensorConfigurationValue, string functionalities)
        {
            return sensorConfigurationValue == 32 &&
                   functionalities.StartsWith("X6") &&
                   (Connectors.IsSensorIdFunctionality(2, 1) || Connectors.IsSensorIdFunctionality(2, 2));
        }

        /// <summary>
        /// Unlike the long overload, this copies every range value without the exclusion filter or
        /// de-duplication, casting each to ulong. It returns true even when the range is empty.
        /// </summary>
        private bool GetNumericEnumRange(ref List<ulong> enumRange)
        {
            bool result = false;
            List<long> commutationSensorsRange;
            if (GetCommutationSensorsRange(out commutationSensorsRange))
            {
                foreach (long sensorConfigurationValue in commutationSensorsRange)
                {
                    enumRange.Add((ulong) sensorConfigurationValue);
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns false only when there is no entry. If the entry cannot provide an enum range,
        /// the fixed list 0x0, 0x31, 0x32, 0x20 is used and the method still succeeds. The out list
        /// is always a new list, never null.
        /// </summary>
        private bool GetCommutationSensorsRange(out List<long> commutationSensorsRange)
        {
            bool result = false;
            commutationSensorsRange = new List<long>();
            if (_commutationSensorsParameterEntry != null)
            {
                var enumRange = new List<long>();
                result = _commutationSensorsParameterEntry.GetEnumRange(ref enumRange);
                if (result)
                {
                    commutationSensorsRange.AddRange(enumRange);
                }
                else
                {
                    var tempRange = new List<long>
                    {
                        0x0, 0x31, 0x32, 0x20
                    };
                    commutationSensorsRange.AddRange(tempRange);
                    result = true;
                }
            }
            return result;
        }

        public bool GetValue(ref byte[] value)
        {
            return true;
        }

        /// <summary>
        /// Reads the entry's raw value, truncates it to ushort and returns the matching
        /// functionality label, with an empty unit. The format argument is not used. Returns false
        /// when there is no entry, the read fails or Connectors is null.
        /// </summary>
        public virtual bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;
            if (_commutationSensorsParameterEntry != null)
            {
                long connectorValue = 0;
                if (_commutationSensorsParameterEntry.GetRawValue(ref connectorValue) && Connectors != null)
                {
                    value = Connectors.GetSensorIdFunctionalities((ushort) connectorValue, true);
                    unit = string.Empty;
                    result = true;
                }
            }
            return result;
        }

        public bool GetValue<T>(ref T value, ref string unit)
        {
            return true;
        }

        public bool GetValueDescription(string value, ref string description)
        {
            return true;
        }

        public bool GetValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            return true;
        }

        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            return true;
        }

        public bool GetRawValue<T>(ref T value)
        {
            return true;
        }

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        /// <summary>
        /// Inverse of the string GetValue. It walks the range in order and writes the first value
        /// whose label equals the given text, returning the entry's SetValue result. It returns
        /// false when no label matches. The exclusion filter is not applied here.
        /// </summary>
        public virtual bool SetValue(string value)
        {
            bool result = false;
            List<long> commutationSensorsRange;
            if (GetCommutationSensorsRange(out commutationSensorsRange))
            {
                foreach (long sensorConfigurationValue in commutationSensorsRange)
                {
                    if (Connectors.GetSensorIdFunctionalities((ushort) sensorConfigurationValue, true) == value)
                    {
                        result = _commutationSensorsParameterEntry.SetValue(sensorConfigurationValue);
                        break;
                    }
                }
            }
            return result;
        }

        public bool SetValue<T>(T value)
        {
            return true;
        }

        public bool SetDefaultValue()
        {
            return true;
        }

        /// <summary>
        /// Delegates to the entry, and answers false when there is no entry.
        /// </summary>
        public bool IsUserLevelAvailable(string userLevel)
        {
            bool result = false;
            if (_commutationSensorsParameterEntry != null)
            {
                result = _commutationSensorsParameterEntry.IsUserLevelAvailable(userLevel);
            }
            return result;
        }

        /// <summary>
        /// Fixed metadata for an editable enum control. UniqueId, Label, Index and the other
        /// descriptive properties stay at their default values.
        /// </summary>
        private void InitControl()
        {
            DataType = DataType.Enum;
            IsReadable = true;
            IsWritable = true;
            IsSupported = true;
            IsVisible = true;
            AccessType = AccessType.ReadWrite;
        }

        #region Events...

        /// <summary>
        /// Raised when the underlying entry raises its matching event, with this model as both
        /// sender and argument.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        private void OnRaiseChangedEvent()
        {
            if (Changed != null)
            {
                Changed(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        private void OnRaiseRangeChangedEvent()
        {
            if (RangeChanged != null)
            {
                RangeChanged(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        /// <summary>
        /// Forwards the entry's change so subscribers receive this model rather than the raw entry.
        /// </summary>
        private void OnSourceChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            OnRaiseChangedEvent();
        }

        /// <summary>
        /// Forwards the entry's range change in the same way.
        /// </summary>
        private void OnSourceRangeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            OnRaiseRangeChangedEvent();
        }

        #endregion
    }
}
