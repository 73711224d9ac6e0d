/*
 * Adapts one data recorder trigger attribute to IParameterModel so that the generic parameter
 * editors can read and write it. InitModel stores the attribute, and every value, range and type
 * query then forwards to it. With no attribute, those members give false, empty text, zero or
 * Unknown. Generic members handle only double and long, plus string for enum ranges, and return
 * false for other types. Successful writes go through OnWritten, which raises Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Classes
{
    /// <summary>
    /// Parameter model of one trigger attribute, so that the parameter editors can show and write
    /// it. Values go to and come from the attribute proxy; Changed is raised after a write.
    /// </summary>
    public class TriggerAttributeValueModel : IParameterModel
    {
        /// <summary>
        /// Null until InitModel gets an attribute; every member that uses it checks it first.
        /// </summary>
        private DataRecorderTriggerAttributeProxy _attribute;

        /// <summary>
        /// Replaces any earlier attribute; passing null returns false and puts the model back into
        /// its empty state.
        /// </summary>
        public bool InitModel(DataRecorderTriggerAttributeProxy attribute)
        {
            _attribute = attribute;
            return attribute != null;
        }

        /// <summary>
        /// The id is the attribute name, so two attributes with the same name get the same id;
        /// without an attribute the id is empty.
        /// </summary>
        public string UniqueId => Label;
        public string Label => _attribute != null ? _attribute.Name : string.Empty;
        /// <summary>
        /// The attribute has no object dictionary address, so the index and subindex are always 0.
        /// </summary>
        public ushort Index => 0;
        public byte SubIndex => 0;
        public AccessType AccessType => AccessType.ReadWrite;
        public string AccessTypeLabel => AccessType.ToString();
        public bool IsWritable => _attribute != null;
        public bool IsReadable => _attribute != null;
        public bool IsSupported => _attribute != null;
        public bool IsPersistent => false;
        public bool IsVisible => true;
        public bool IsUserLevelAvailable(string userLevel) => true;
        public DataType DataType => _attribute != null ? _attribute.DataType : DataType.Unknown;
        public string DataTypeLabel => DataType.ToString();
        public uint SizeInBytes => _attribute != null ? _attribute.SizeInBytes : 0;
        /// <summary>
        /// Example: a 4 byte attribute gives 32 bits; without an attribute both sizes are 0.
        /// </summary>
        public uint SizeInBits => SizeInBytes * 8;
        public string BitInfo => string.Empty;
        public string TooltipText => Label;
        public ParameterSpinnerMode SpinnerMode => null;
        public ValueFormat DefaultValueFormat => _attribute != null ? _attribute.DefaultValueFormat : ValueFormat.Default;
        public uint DecimalPlaces => _attribute != null ? _attribute.DecimalPlaces : 0;

        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            if (_attribute == null)
            {
                return false;
            }
            // T is checked against double first, then long. Boxing through object lets the local
            // double or long be returned as T, which the check guarantees is the same type. Any
            // other T returns false and leaves both refs unchanged.
            if (typeof(T) == typeof(double))
            {
                double min = 0, max = 0;
                var result = _attribute.GetRange(ref min, ref max);
                minValue = (T)(object)min;
                maxValue = (T)(object)max;
                return result;
            }
            if (typeof(T) == typeof(long))
            {
                long min = 0, max = 0;
                var result = _attribute.GetRange(ref min, ref max);
                minValue = (T)(object)min;
                maxValue = (T)(object)max;
                return result;
            }
            return false;
        }

        /// <summary>
        /// The messages are left as they came in; only the range itself is filled.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            return GetRange(ref minValue, ref maxValue);
        }

        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            if (_attribute == null)
            {
                return false;
            }
            if (typeof(T) == typeof(long))
            {
                var range = new List<long>();
                var result = _attribute.GetEnumRange(ref range);
                // Cast<T> succeeds because T is long here; enumRange is replaced by a new list.
                enumRange = range.Cast<T>().ToList();
                return result;
            }
            if (typeof(T) == typeof(string))
            {
                var range = new List<string>();
                var result = _attribute.GetEnumRange(ref range);
                enumRange = range.Cast<T>().ToList();
                return result;
            }
            return false;
        }

        public bool GetValue(ref byte[] value) => false;

        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            return _attribute != null && _attribute.GetValue(ref value, ref unit, format);
        }

        public bool GetValue<T>(ref T value, ref string unit)
        {
            if (_attribute == null)
            {
                return false;
            }
            if (typeof(T) == typeof(double))
            {
                double number = 0;
                var result = _attribute.GetValue(ref number, ref unit);
                value = (T)(object)number;
                return result;
            }
            if (typeof(T) == typeof(long))
            {
                long number = 0;
                var result = _attribute.GetValue(ref number, ref unit);
                value = (T)(object)number;
                return result;
            }
            return false;
        }

        /// <summary>
        /// The raw value is the same value GetValue returns; the unit is read and discarded.
        /// </summary>
        public bool GetRawValue<T>(ref T value)
        {
            var unit = string.Empty;
            return GetValue(ref value, ref unit);
        }

        public bool SetValue(string value)
        {
            // Changed fires only when the attribute accepts the string.
            return _attribute != null && OnWritten(_attribute.SetValue(value));
        }

        public bool SetValue<T>(T value)
        {
            if (_attribute == null)
            {
                return false;
            }
            // Only double and long are written; any other T returns false without touching the
            // attribute or raising Changed.
            if (typeof(T) == typeof(double))
            {
                return OnWritten(_attribute.SetValue((double)(object)value));
            }
            if (typeof(T) == typeof(long))
            {
                return OnWritten(_attribute.SetValue((long)(object)value));
            }
            return false;
        }

        /// <summary>
        /// Descriptions, default values and enum variable ids are not provided: these members
        /// always return false.
        /// </summary>
        public bool GetValueDescription(string value, ref string description) => false;

        public bool GetValueDescription<T>(T value, ref string description) => false;

        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format) => false;

        public bool GetDefaultValue<T>(ref T value, ref string unit) => false;

        public bool SetDefaultValue() => false;

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId) => false;

        /// <summary>
        /// Passes the write result through unchanged and raises Changed, with this model as its
        /// argument, only on success.
        /// </summary>
        private bool OnWritten(bool result)
        {
            if (result)
            {
                Changed?.Invoke(this, new GenericEventArgs<IParameterModel>(this));
            }
            return result;
        }
    }
}
