using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary
{
    /// <summary>
    /// Proxy for <see cref="IParameterModel"/>.
    /// </summary>
    public class ParameterStructVariableProxy : IParameterModel
    {
        #region Fields

        /// <summary>
        /// Identifier passed with every struct call so the callback can tell which struct variable
        /// is meant; it is fixed for the life of the proxy.
        /// </summary>
        private readonly string _uniqueId;
        /// <summary>
        /// May be null; every member checks it and falls back to a neutral result (empty string,
        /// zero, false, Unknown or NoAccess) instead of throwing.
        /// </summary>
        private readonly IParameterEntryProxyCallback _proxyCallback;

        #endregion


        #region Constructors

        public ParameterStructVariableProxy(string uniqueId, IParameterEntryProxyCallback parameterEntryCallback)
        {
            _uniqueId = uniqueId;
            _proxyCallback = parameterEntryCallback;
        }

        #endregion

        #region Implementation of IParameter

        /// <summary>
        /// Gets the unique identifier of the parameter.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return _uniqueId;
            }
        }

        /// <summary>
        /// Gets the parameter label.
        /// </summary>
        public string Label
        {
            get
            {
                string result = String.Empty;
                if (_proxyCallback != null)
                {
                    // Label comes from the struct variable name, not from the enclosing parameter.
                    result = _proxyCallback.GetStructName(UniqueId);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the parameter index.
        /// </summary>
        public UInt16 Index
        {
            get
            {
                UInt16 result = 0;
                if (_proxyCallback != null)
                {
                    // Index and subindex are asked without the unique id, so they are those of the
                    // owning parameter, shared by all its struct variables.
                    result = _proxyCallback.GetIndex();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the parameter subindex.
        /// </summary>
        public byte SubIndex
        {
            get
            {
                byte result = 0;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetSubIndex();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the data type of the parameter.
        /// </summary>
        public DataType DataType
        {
            get
            {
                DataType result = DataType.Unknown;
                if (_proxyCallback != null)
                {
                    var dataTypeResult = DataType.Unknown;
                    // The callback fills the ref value only on success; on failure the getter
                    // keeps Unknown so a stale value never leaks out.
                    if (_proxyCallback.GetStructDataType(UniqueId, ref dataTypeResult))
                    {
                        result = dataTypeResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the parameter data type name.
        /// </summary>
        public string DataTypeLabel
        {
            get
            {
                string result = String.Empty;
                if (_proxyCallback != null)
                {
                    string stringResult = String.Empty;
                    if (_proxyCallback.GetStructDataTypeName(UniqueId, ref stringResult))
                    {
                        result = stringResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the offset of the struct variable starting from the beginning of the struct.
        /// </summary>
        public UInt32 OffsetInBytes
        {
            get
            {
                // Byte and bit offset are relative to the start of the struct, not to the raw
                // parameter buffer.
                uint result = 0;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetStructOffsetInBytes(UniqueId);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the size of the struct variable.
        /// </summary>
        public UInt32 SizeInBytes
        {
            get
            {
                uint result = 0;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetStructSizeInBytes(UniqueId);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the bit offset of the struct variable starting from the beginning of the struct.
        /// </summary>
        public UInt32 OffsetInBits
        {
            get
            {
                uint result = 0;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetStructOffsetInBits(UniqueId);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the size of the struct variable in bits.
        /// </summary>
        public UInt32 SizeInBits
        {
            get
            {
                UInt32 result = 0;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetStructSizeInBits(UniqueId);
                }
                return result;
            }
        }
        
        /// <summary>
        /// Gets the bit info of the struct variable or String.empty if not applicable.
        /// </summary>
        public string BitInfo
        {
            get
            {
                string result = string.Empty;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.GetStructBitInfo(UniqueId);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the access type of the parameter.
        /// </summary>
        public AccessType AccessType
        {
            get
            {
                AccessType result = AccessType.NoAccess;
                if (_proxyCallback != null)
                {
                    var accessTypeResult = AccessType.NoAccess;
                    // Access type, writable, readable, visible, persistent and supported are all
                    // asked without the unique id, so every struct variable reports the flags of
                    // its owning parameter.
                    if (_proxyCallback.GetAccessType(ref accessTypeResult))
                    {
                        result = accessTypeResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the access type text.
        /// </summary>
        public string AccessTypeLabel
        {
            get
            {
                string result = string.Empty;
                if (_proxyCallback != null)
                {
                    var accessTypeResult = string.Empty;
                    if (_proxyCallback.GetAccessTypeName(ref accessTypeResult))
                    {
                        result = accessTypeResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is writable.
        /// </summary>
        public bool IsWritable
        {
            get
            {
                bool result = false;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsWritable();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is readable.
        /// </summary>
        public bool IsReadable
        {
            get
            {
                var result = false;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsReadable();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                var result = false;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsVisible();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is persistent.
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                var result = false;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsPersistent();
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is supported.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                var result = false;
                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsSupported();
                }
                return result;
            }
        }

        /// <summary>
        /// Check whether this parameter is available in the required user level.
        /// </summary>
        /// <param name="userLevel">The user level.</param>
        /// <returns>True, if the parameter is available in the required user level.</returns>
        public bool IsUserLevelAvailable(string userLevel)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.IsUserLevelAvailable(userLevel);
            }
            return result;
        }

        /// <summary>
        /// Gets the SpinnerMode of this parameter.
        /// </summary>
        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                // Null rather than a default instance signals that no spinner mode is defined, so
                // callers must check for null.
                ParameterSpinnerMode result = null;
                if (_proxyCallback != null)
                {
                    var getResult = new ParameterSpinnerMode();
                    if (_proxyCallback.GetSpinnerMode(UniqueId, getResult))
                    {
                        result = getResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the value range for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>True, if successful.</returns>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                // Only double, Int64 and UInt64 are bridged; any other T returns false and leaves
                // minValue and maxValue untouched.
                if (typeof(T) == typeof(double))
                {
                    double min = 0;
                    double max = 0;
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max))
                    {
                        // Boxing through object is needed because a generic T cannot be cast
                        // straight from double; the typeof check above guarantees the unbox
                        // matches.
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 min = 0;
                    Int64 max = 0;
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max))
                    {
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 min = 0;
                    UInt64 max = 0;
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max))
                    {
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value range for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="minMessage">The tooltip message for minimum value.</param>
        /// <param name="maxMessage">The tooltip message for maximum value.</param>
        /// <returns>True, if successful.</returns>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double min = 0;
                    double max = 0;
                    // The message refs go straight to the callback, so they may be changed even
                    // when the call returns false.
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 min = 0;
                    Int64 max = 0;
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 min = 0;
                    UInt64 max = 0;
                    if (_proxyCallback.GetStructRange(UniqueId, ref min, ref max, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)min;
                        maxValue = (T)(object)max;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the enum range of the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="enumRange">The enum range.</param>
        /// <returns>True, if successful.</returns>
        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(string))
                {
                    var arrayResult = new List<string>();
                    if (_proxyCallback.GetStructEnumRange(UniqueId, ref arrayResult))
                    {
                        // Results are appended, not assigned, so the caller must pass a non-null
                        // list and clear it first if old entries should not stay; string is
                        // bridged here in addition to the numeric types.
                        enumRange.AddRange(arrayResult.Select(d => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(double))
                {
                    var arrayResult = new List<double>();
                    if (_proxyCallback.GetStructEnumRange(UniqueId, ref arrayResult))
                    {
                        enumRange.AddRange(arrayResult.Select(d => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    var arrayResult = new List<Int64>();
                    if (_proxyCallback.GetStructEnumRange(UniqueId, ref arrayResult))
                    {
                        enumRange.AddRange(arrayResult.Select(d => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    var arrayResult = new List<UInt64>();
                    if (_proxyCallback.GetStructEnumRange(UniqueId, ref arrayResult))
                    {
                        enumRange.AddRange(arrayResult.Select(d => (T)(object)d));
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value format.
        /// </summary>
        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat result = ValueFormat.Unknown;
                if (_proxyCallback != null)
                {
                    var getResult = ValueFormat.Unknown;
                    if (_proxyCallback.GetDefaultStructValueFormat(UniqueId, ref getResult))
                    {
                        result = getResult;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the display decimal places of the value.
        /// </summary>
        public uint DecimalPlaces
        {
            get
            {
                // Always zero: struct variables report no display decimal places.
                return 0;
            }
        }

        /// <summary>
        /// Gets the value as raw data.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True, if successful.</returns>
        public bool GetValue(ref byte[] value)
        {
            // Raw byte access is not offered for a struct variable; this always returns false and
            // leaves value unchanged.
            return false;
        }

        /// <summary>
        /// Gets the string value and unit for the parameter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="format">The desired format.</param>
        /// <returns>True, if successful.</returns>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                // Value, unit and format go straight to the callback, so what happens on failure
                // to value and unit depends on the native side.
                result = _proxyCallback.GetStructValue(UniqueId, ref value, ref unit, format);
            }
            return result;
        }

        /// <summary>
        /// Gets the numeric value and unit for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="value">The parameter value.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>True, if successful.</returns>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                // For any T other than double, Int64 or UInt64 this returns false and leaves value
                // and unit untouched.
                if (typeof(T) == typeof(double))
                {
                    double doubleResult = 0.0;
                    if (_proxyCallback.GetStructValue(UniqueId, ref doubleResult, ref unit))
                    {
                        value = (T)(object)doubleResult;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 intResult = 0;
                    if (_proxyCallback.GetStructValue(UniqueId, ref intResult, ref unit))
                    {
                        value = (T)(object)intResult;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 uintResult = 0;
                    if (_proxyCallback.GetStructValue(UniqueId, ref uintResult, ref unit))
                    {
                        value = (T)(object)uintResult;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets a numeric value for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="value">The numeric value.</param>
        /// <returns>True, if successful.</returns>
        public bool SetValue<T>(T value)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    // Unboxing is exact: T is already known to be double here, so the cast cannot
                    // throw.
                    double convertedValue = (double)(object)value;
                    if (_proxyCallback.SetStructValue(UniqueId, convertedValue))
                    {
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 convertedValue = (Int64)(object)value;
                    if (_proxyCallback.SetStructValue(UniqueId, convertedValue))
                    {
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 convertedValue = (UInt64)(object)value;
                    if (_proxyCallback.SetStructValue(UniqueId, convertedValue))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value description for the parameter.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <param name="description">The parameter description.</param>
        /// <returns>True, if successful.</returns>
        public bool GetValueDescription(string value, ref string description)
        {
            // Always reports success and never touches description, so callers get back whatever
            // text they passed in.
            return true;
        }

        /// <summary>
        /// Gets the value description for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="value">The parameter value.</param>
        /// <param name="description">The parameter description.</param>
        /// <returns>True, if successful.</returns>
        public bool GetValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        /// <summary>
        /// Sets a value for the parameter.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>True, if successful.</returns>
        public bool SetValue(string value)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetStructValue(UniqueId, value);
            }

            return result;
        }

        /// <summary>
        /// Gets the string default value and unit for the parameter.
        /// </summary>
        /// <param name="value">The default value, formatted as string.</param>
        /// <param name="unit">The default value unit.</param>
        /// <param name="format">The desired format for the default value.</param>
        /// <returns>True, if successful.</returns>
        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetDefaultStructValue(UniqueId, ref value, ref unit, format);
            }
            return result;
        }

        /// <summary>
        /// Gets the numeric default value and unit for the parameter.
        /// </summary>
        /// <typeparam name="T">The parameter type.</typeparam>
        /// <param name="value">The default value.</param>
        /// <param name="unit">The default value unit.</param>
        /// <returns>True, if successful.</returns>
        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    var doubleValue = 0.0;
                    if (_proxyCallback.GetDefaultStructValue(UniqueId, ref doubleValue, ref unit))
                    {
                        value = (T)(object)doubleValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    var intValue = (Int64)0;
                    if (_proxyCallback.GetDefaultStructValue(UniqueId, ref intValue, ref unit))
                    {
                        value = (T)(object)intValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    var uintValue = (UInt64)0;
                    if (_proxyCallback.GetDefaultStructValue(UniqueId, ref uintValue, ref unit))
                    {
                        value = (T)(object)uintValue;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the value of this parameter to its default value.
        /// </summary>
        /// <returns>True, if successful.</returns>
        public bool SetDefaultValue()
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetDefaultStructValue(UniqueId);
            }
            return result;
        }

        /// <summary>
        /// Get the raw value of this parameter.
        /// </summary>
        /// <typeparam name="T">The type of the raw value.</typeparam>
        /// <param name="value">The raw value.</param>
        /// <returns>True, if successful.</returns>
        public bool GetRawValue<T>(ref T value)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(Int64))
                {
                    var intValue = (Int64)0;
                    // Raw value is asked without the unique id, so it is the raw value of the
                    // owning parameter; double is not bridged and returns false.
                    if (_proxyCallback.GetRawValue(ref intValue))
                    {
                        value = (T)(object)intValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    var uintValue = (UInt64)0;
                    if (_proxyCallback.GetRawValue(ref uintValue))
                    {
                        value = (T)(object)uintValue;
                        result = true;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Gets the enum struct variable unique identifier at the given index.
        /// </summary>
        /// <param name="structVariableUniqueId">The struct variable unique identifier.</param>
        /// <param name="index">The index.</param>
        /// <param name="uniqueId">The enum unique identifier at given index.</param>
        /// <returns>True when successful.</returns>
        public bool GetEnumVariableUniqueId(string structVariableUniqueId, Int32 index, ref string uniqueId)
        {
            var result = false;
            if(_proxyCallback != null)
            {
                // An empty identifier from the callback counts as failure, but uniqueId is
                // overwritten either way.
                uniqueId = _proxyCallback.GetEnumVariableUniqueId(structVariableUniqueId, index);
                if (uniqueId != string.Empty)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        public string TooltipText
        {
            get
            {
                // Always empty: struct variables carry no tooltip.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Occurs when the parameter value or range changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;

        /// <summary>
        /// Occurs when the parameter range changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        /// <summary>
        /// Called when [changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="uniqueId">The unique identifier.</param>
        public virtual void OnChanged(object sender, GenericEventArgs<string> uniqueId)
        {
            // Change notifications arrive for all parameters; only the one matching this unique id
            // is passed on, so one proxy can subscribe to a shared source.
            if(uniqueId.Parameter == UniqueId)
            {
                // Copied to a local so a handler removed on another thread between the null check
                // and the call cannot cause a NullReferenceException.
                var handler = Changed;
                if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        /// <summary>
        /// Called when [range changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="uniqueId">The unique identifier.</param>
        public virtual void OnRangeChanged(object sender, GenericEventArgs<string> uniqueId)
        {
            if(uniqueId.Parameter == UniqueId)
            {
                var handler = RangeChanged;
                if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        #endregion
    }
}
