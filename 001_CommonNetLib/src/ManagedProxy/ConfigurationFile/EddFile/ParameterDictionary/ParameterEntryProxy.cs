using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Common;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary
{
	/// <summary>
	/// Proxy parameter entry class to access to the GUI the parameter dictionary information
	/// and use its associate functions.
	/// </summary>
    public class ParameterEntryProxy : ParameterEntryBaseProxy, IParameterModel, IParameterRounding, IInteropCallbackInit
    {
        /// <summary>
        /// Every member of this class goes through this callback, and each one returns its fallback
        /// value (0, empty, false, Unknown, NoAccess or null) while the callback is null.
        /// </summary>
        private IParameterEntryProxyCallback _proxyCallback;

        /// <summary>
        /// Struct variable proxies built on the current callback and subscribed to the change events,
        /// by unique id.
        /// </summary>
        private readonly Dictionary<string, ParameterStructVariableProxy> _structVariableProxies = new Dictionary<string, ParameterStructVariableProxy>();

        public ParameterEntryProxy()
        {
        }

        /// <summary>
        /// The copy constructor shares the source's callback instead of copying it, so the clone
        /// and the original read and write the same native entry. When the source is null, the
        /// clone is left with no callback.
        /// </summary>
        private ParameterEntryProxy(ParameterEntryProxy parameterEntryProxy)
        {
            if (parameterEntryProxy != null)
            {
                // The base proxy is bound to the same callback as well. Without this, members
                // handled by the base class would act as if the clone had no callback.
                base.InitCallbackInterface(parameterEntryProxy._proxyCallback as IInteropCallback);
                _proxyCallback = parameterEntryProxy._proxyCallback;
            }
        }

        public override object Clone()
        {
            return new ParameterEntryProxy(this);
        }

        #region IInteropCallbackInit members

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            IParameterEntryProxyCallback paramCallback = callback as IParameterEntryProxyCallback;

            if (paramCallback != null)
            {
                base.InitCallbackInterface(callback);
                if (paramCallback != _proxyCallback)
                {
                    // Variable proxies built on an earlier callback are not handed out again.
                    _structVariableProxies.Clear();
                }
                _proxyCallback = paramCallback;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Clears only this class's callback. The callback the base class received is not touched
        /// here.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #region IParameterEntry member

        /// <summary>
        /// Returns the modulo 256 index of the sub-index of the parameter entry.
        /// </summary>
        public byte SubIndex
        {
            get
            {
                byte subIndex = 0;

                if (_proxyCallback != null)
                {
                    subIndex = _proxyCallback.GetSubIndex();
                }
                return subIndex;
            }
        }
        /// <summary>
        /// Returns the data type of the parameter entry.
        /// </summary>
        public DataType DataType
        {
            get
            {
                DataType dataType = DataType.Unknown;

                if (_proxyCallback != null)
                {
                    DataType dt = DataType.Unknown;
                    // The local is copied out only when the callback reports success, so a failed
                    // lookup still returns Unknown.
                    if (_proxyCallback.GetDataType(ref dt))
                    {
                        dataType = dt;
                    }
                }
                return dataType;
            }
        }
        /// <summary>
        /// Returns the data type label of the parameter entry.
        /// </summary>
        public string DataTypeLabel
        {
            get
            {
                string dataType = String.Empty;

                if (_proxyCallback != null)
                {
                    string dt = String.Empty;
                    if (_proxyCallback.GetDataTypeName(ref dt))
                    {
                        dataType = dt;
                    }
                }
                return dataType;
            }
        }
        /// <summary>
        /// Returns the size in bytes of the parameter entry.
        /// </summary>
        public uint SizeInBytes
        {
            get
            {
                uint sizeInBytes = 0;

                if (_proxyCallback != null)
                {
                    sizeInBytes = _proxyCallback.GetSizeInBytes();
                }
                return sizeInBytes;
            }
        }
        /// <summary>
        /// Returns the size in bits of the parameter entry. When the parameter
        /// is a primitive type, its size is a multiple of 8 bits (1 byte). For a complex type (BIT or
        /// STRUCT), the size in bits is variable, and its value corresponds to the accumulative size
        /// in bits of each variable it has.
        /// </summary>
        public uint SizeInBits
        {
            get
            {
                uint sizeInBits = 0;

                if (_proxyCallback != null)
                {
                    sizeInBits = _proxyCallback.GetSizeInBits();
                }
                return sizeInBits;
            }
        }
        /// <summary>
        /// Returns the string description of the bit information of the BIT data type. For non-BIT built-in data type, returns an empty
        /// string.
        /// Example: “2 * 23 bit + 1 * 1 bit” for a 47-bit
        /// </summary>
        public string BitInfo
        {
            get
            {
                string bitInfo = String.Empty;

                if (_proxyCallback != null)
                {
                    bitInfo = _proxyCallback.GetBitInfo();
                }
                return bitInfo;
            }
        }
        /// <summary>
        /// Returns the access type of the parameter entry.
        /// </summary>
        public AccessType AccessType
        {
            get
            {
                AccessType accessType = AccessType.NoAccess;

                if (_proxyCallback != null)
                {
                    AccessType at = AccessType.NoAccess;
                    if (_proxyCallback.GetAccessType(ref at))
                    {
                        accessType = at;
                    }
                }
                return accessType;
            }
        }
        /// <summary>
        /// Returns the access type label of the parameter entry.
        /// </summary>
        public string AccessTypeLabel
        {
            get
            {
                string accessType = String.Empty;

                if (_proxyCallback != null)
                {
                    string at = String.Empty;
                    if (_proxyCallback.GetAccessTypeName(ref at))
                    {
                        accessType = at;
                    }
                }
                return accessType;
            }
        }
        /// <summary>
        /// Returns true if the accessType is access type is readwrite or write, otherwise false.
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
        /// Returns true if the parameter is part of COT parameter mapping (ConfigureObject), otherwise false.
        /// </summary>
        public bool IsCtoParameter
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsCtoParameter();
                }
                return result;
            }
        }
        /// <summary>
        /// Returns true if the accessType is access type is readonly or readwrite, otherwise false.
        /// </summary>
        public bool IsReadable
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsReadable();
                }
                return result;

            }
        }
        /// <summary>
        /// Returns true if the parameter can be viewed, otherwise false.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsVisible();
                }
                return result;

            }
        }
        /// <summary>
        /// Returns true if the parameter is persistent, otherwise false.
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsPersistent();
                }
                return result;

            }
        }
        /// <summary>
        /// Returns true if the parameter is debug only, otherwise false.
        /// </summary>
        public bool IsDebugOnly
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsDebugOnly();
                }
                return result;
            }
        }
        /// <summary>
        /// Returns true if the parameter is supported, otherwise false.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool result = false;

                if (_proxyCallback != null)
                {
                    result = _proxyCallback.IsSupported();
                }
                return result;
            }
        }
        /// <summary>
        /// Check if parameter is available to user level parameterasked.
        /// </summary>
        /// <param name="userLevel">User dictionary level to ask for accessibility</param>
        /// <returns>True if the dictonary level is available for the parameter, otherwise false.</returns>
        public bool IsUserLevelAvailable(string userLevel)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.IsUserLevelAvailable(userLevel);
            }
            return result;
        }
        /// <summary>
        /// Returns the mapping type of a PDO parameter.
        /// </summary>
        public PdoMapping PdoMapping
        {
            get
            {
                PdoMapping pdoMapping = PdoMapping.Unknown;

                if (_proxyCallback != null)
                {
                    PdoMapping mapping = PdoMapping.Unknown;
                    if (_proxyCallback.GetPdoMappingType(ref mapping))
                    {
                        pdoMapping = mapping;
                    }
                }
                return pdoMapping;
            }
        }
        /// <summary>
        /// Returns true if the PDO parameter is mappable in reception, otherwise false.
        /// </summary>
        public bool IsMappableReceiveParameter
        {
            get
            {
                // Reads PdoMapping up to three times, and each read is a separate native call.
                // Both combined modes (ReceiveTransmit and TransmitReceive) count as
                // receive-mappable.
                return ((PdoMapping == PdoMapping.Receive) ||
                        (PdoMapping == PdoMapping.ReceiveTransmit) ||
                        (PdoMapping == PdoMapping.TransmitReceive));
            }
        }
        /// <summary>
        /// Returns true if the PDO parameter is mappable in transmission, otherwise false.
        /// </summary>
        public bool IsMappableTransmitParameter
        {
            get
            {
                // Transmit-mappable follows the same rule: Transmit or either combined mode.
                return ((PdoMapping == PdoMapping.Transmit) ||
                        (PdoMapping == PdoMapping.TransmitReceive) ||
                        (PdoMapping == PdoMapping.ReceiveTransmit));
            }
        }
        /// <summary>
        /// Returns the spinner mode (UI) of the parameter if it has one, otherwise null.
        /// </summary>
        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                // Null means either that there is no callback or that the native side reported no
                // spinner mode. A fresh object is filled in on each read, so callers never share
                // one instance.
                ParameterSpinnerMode spinnerMode = null;
                if (_proxyCallback != null)
                {
                    ParameterSpinnerMode sm = new ParameterSpinnerMode();
                    if (_proxyCallback.GetSpinnerMode(sm))
                    {
                        spinnerMode = sm;
                    }
                }
                return spinnerMode;
            }
        }
        /// <summary>
        /// Returns the minimum value and maximum value of the range for numeric parameter types.
        /// </summary>
        /// <param name="minValue">Parameter minimum range value to retrieve</param>
        /// <param name="maxValue">Parameter maximum range value to retrieve</param>
        /// <returns>True if the range is retrieved, otherwise false.</returns>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            bool rangeFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double minDouble = 0;
                    double maxDouble = 0;
                    if (_proxyCallback.GetRange(ref minDouble, ref maxDouble))
                    {
                        minValue = (T)(object)minDouble;
                        maxValue = (T)(object)maxDouble;
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    long minInt64 = 0;
                    long maxInt64 = 0;
                    if (_proxyCallback.GetRange(ref minInt64, ref maxInt64))
                    {
                        minValue = (T)(object)minInt64;
                        maxValue = (T)(object)maxInt64;
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    ulong minUint64 = 0;
                    ulong maxUint64 = 0;
                    if (_proxyCallback.GetRange(ref minUint64, ref maxUint64))
                    {
                        minValue = (T)(object)minUint64;
                        maxValue = (T)(object)maxUint64;
                        rangeFound = true;
                    }
                }
            }
            return rangeFound;
        }
        /// <summary>
        /// Returns the minimum value and maximum value of the range for numeric parameter types.
        /// </summary>
        /// <param name="minValue">Parameter minimum range value to retrieve</param>
        /// <param name="maxValue">Parameter maximum range value to retrieve</param>
        /// <returns>True if the range is retrieved, otherwise false.</returns>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool rangeFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double minDouble = 0;
                    double maxDouble = 0;
                    if (_proxyCallback.GetRange(ref minDouble, ref maxDouble, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)minDouble;
                        maxValue = (T)(object)maxDouble;
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    long minInt64 = 0;
                    long maxInt64 = 0;
                    if (_proxyCallback.GetRange(ref minInt64, ref maxInt64, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)minInt64;
                        maxValue = (T)(object)maxInt64;
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    ulong minUint64 = 0;
                    ulong maxUint64 = 0;
                    if (_proxyCallback.GetRange(ref minUint64, ref maxUint64, ref minMessage, ref maxMessage))
                    {
                        minValue = (T)(object)minUint64;
                        maxValue = (T)(object)maxUint64;
                        rangeFound = true;
                    }
                }
            }
            return rangeFound;
        }
        /// <summary>
        /// Returns the different values of the enum parameters. 
        /// </summary>
        /// <param name="enumRange">Enum parameter range list to retrieve</param>
        /// <returns>True if the enum range is retrieved, otherwise false.</returns>
        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool rangeFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(String))
                {
                    List<string> enumString = new List<string>();
                    if (_proxyCallback.GetEnumRange(ref enumString))
                    {
                        enumRange.AddRange(from c in enumString select (T)(object)c);
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(double))
                {
                    List<double> enumDouble = new List<double>();
                    if (_proxyCallback.GetEnumRange(ref enumDouble))
                    {
                        enumRange.AddRange(from c in enumDouble select (T)(object)c);
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    List<Int64> enumInt64 = new List<Int64>();
                    if (_proxyCallback.GetEnumRange(ref enumInt64))
                    {
                        enumRange.AddRange(from c in enumInt64 select (T)(object)c);
                        rangeFound = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    List<UInt64> enumUint64 = new List<UInt64>();
                    if (_proxyCallback.GetEnumRange(ref enumUint64))
                    {
                        enumRange.AddRange(from c in enumUint64 select (T)(object)c);
                        rangeFound = true;
                    }
                }
            }
            return rangeFound;
        }
        /// <summary>
        /// Returns the default value format for the parameter entry.
        /// </summary>
        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat valueFormat = ValueFormat.Unknown;

                if (_proxyCallback != null)
                {
                    ValueFormat vf = ValueFormat.Unknown;
                    if (_proxyCallback.GetDefaultValueFormat(ref vf))
                    {
                        valueFormat = vf;
                    }
                }
                return valueFormat;
            }
        }
        /// <summary>
        /// Returns the decimal places of the parameter if it has one.
        /// </summary>
        public uint DecimalPlaces
        {
            get
            {
                uint decimalPlaces = 0;

                if (_proxyCallback != null)
                {
                    uint dp = 0;
                    if (_proxyCallback.GetDecimalPlaces(ref dp))
                    {
                        decimalPlaces = dp;
                    }
                }
                return decimalPlaces;
            }
        }
        /// <summary>
        /// Returns the raw value in byte array format of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to retrieve</param>
        /// <returns>True if the value is retrieved, otherwise false.</returns>
        public bool GetValue(ref byte[] value)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetValue(ref value);
            }
            return result;
        }
        /// <summary>
        /// Returns the value in string format and its associated unit of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to retrieve</param>
        /// <param name="unit">Parameter unit of the parameter entry to retrieve</param>
        /// <param name="format">Return format of the parameter value (see “ValueFormat”) </param>
        /// <returns>True if the value is retrieved, otherwise false.</returns>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetValue(ref value, ref unit, format);
            }
            return result;
        }
        /// <summary>
        /// Returns the value in 64 bits format and its associated unit of the parameter entry. 
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to retrieve</param>
        /// <param name="unit">Parameter unit of the parameter entry to retrieve</param>
        /// <returns>True if the value is retrieved, otherwise false.</returns>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            bool valueFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double doubleValue = 0;
                    if (_proxyCallback.GetValue(ref doubleValue, ref unit))
                    {
                        value = (T)(object)doubleValue;
                        valueFound = true;
                    }                    
                }
                else if (typeof(T) == typeof(Int64))
                {
                    long int64Value = 0;
                    if (_proxyCallback.GetValue(ref int64Value, ref unit))
                    {
                        value = (T)(object)int64Value;
                        valueFound = true;
                    }                    
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    ulong uint64Value = 0;
                    if (_proxyCallback.GetValue(ref uint64Value, ref unit))
                    {
                        value = (T)(object)uint64Value;
                        valueFound = true;
                    }    
                }
            }
            return valueFound;
        }
        /// <summary>
        /// Sets the 64-bits value of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to set</param>
        public bool SetValue<T>(T value)
        {
            bool valueSet = false;

            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double doubleValue = (double)(object)value;
                    if (_proxyCallback.SetValue(doubleValue))
                    {
                        valueSet = true;
                    }                    
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 int64Value = (Int64)(object)value;
                    if (_proxyCallback.SetValue(int64Value))
                    {
                        valueSet = true;
                    }                        
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 uint64Value = (UInt64)(object)value;
                    if (_proxyCallback.SetValue(uint64Value))
                    {
                        valueSet = true;
                    } 
                }
            }
            return valueSet;
        }
        /// <summary>
        /// Returns the value description corresponding to the entry value. If there is no
        /// value description corresponding, returns an empty string.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to retrieve</param>
        /// <param name="description">Parameter description of the parameter entry to retrieve</param>
        /// <returns>True if the value description is retrieved, otherwise false.</returns>
        public bool GetValueDescription(string value, ref string description)        
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetValueDescription(value, ref description);
            }
            return result;
        }
        /// <summary>
        /// Returns the value description corresponding to the entry value. If there is no
        /// value description corresponding, returns an empty string.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to retrieve</param>
        /// <param name="description">Parameter description of the parameter entry to retrieve</param>
        /// <returns>True if the value description is retrieved, otherwise false.</returns>
        public bool GetValueDescription<T>(T value, ref string description)
        {
            bool descriptionFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double doubleValue = (double)(object)value;
                    string doubleDescription = string.Empty;
                    if (_proxyCallback.GetValueDescription(doubleValue, ref doubleDescription))
                    {
                        description = doubleDescription;
                        descriptionFound = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Int64 int64Value = (Int64)(object)value;
                    string int64Description = string.Empty;
                    if (_proxyCallback.GetValueDescription(int64Value, ref int64Description))
                    {
                        description = int64Description;
                        descriptionFound = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    UInt64 uint64Value = (UInt64)(object)value;
                    string uint64Description = string.Empty;
                    if (_proxyCallback.GetValueDescription(uint64Value, ref uint64Description))
                    {
                        description = uint64Description;
                        descriptionFound = true;
                    }
                }
            }
            return descriptionFound;
        }
        /// <summary>
        /// Sets the string value of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter value of the parameter entry to set</param>
        /// <returns>True if the value is set, otherwise false.</returns>
        public bool SetValue(string value)
        {
            bool valueSet = false;

            if (_proxyCallback != null)
            {
                valueSet = _proxyCallback.SetValue(value);
            }
            return valueSet;
        }
        /// <summary>
        /// Returns the default value in string format and its associated unit of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter default value of the parameter entry to retrieve</param>
        /// <param name="unit">Parameter default Unit of the parameter entry to retrieve</param>
        /// <param name="format">Return format of the parameter value (See “ValueFormat”) </param> 
        /// <returns>True if the default value is retrieved, otherwise false.</returns>
        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetDefaultValue(ref value, ref unit, format);
            }
            return result;
        }
        /// <summary>
        /// Returns the default 64 bits value and its associated unit of the parameter entry.
        /// </summary>
        /// <param name="value">Parameter default value of the parameter entry to retrieve</param> 
        /// <param name="unit">Parameter default Unit of the parameter entry to retrieve</param>
        /// <returns>True if the default value is retrieved, otherwise false.</returns>
        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            bool valueFound = false;
            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(double))
                {
                    double doubleValue = 0;
                    if (_proxyCallback.GetDefaultValue(ref doubleValue, ref unit))
                    {
                        value = (T)(object)doubleValue;
                        valueFound = true;
                    }
                }
                else if (typeof(T) == typeof(Int64))
                {
                    long int64Value = 0;
                    if (_proxyCallback.GetDefaultValue(ref int64Value, ref unit))
                    {
                        value = (T)(object)int64Value;
                        valueFound = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    ulong uint64Value = 0;
                    if (_proxyCallback.GetDefaultValue(ref uint64Value, ref unit))
                    {
                        value = (T)(object)uint64Value;
                        valueFound = true;
                    }
                }
            }
            return valueFound;
        }
        /// <summary>
        /// Sets the default value of the parameter entry.
        /// </summary>
        public bool SetDefaultValue()
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetDefaultValue();
            }
            return result;
        }
        /// <summary>
        /// Only Int64 and UInt64 are supported, with no double branch. Any other T returns false
        /// and leaves value unchanged.
        /// </summary>
        public bool GetRawValue<T>(ref T value)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                if (typeof(T) == typeof(Int64))
                {
                    long int64Value = 0;
                    if (_proxyCallback.GetRawValue(ref int64Value))
                    {
                        value = (T)(object)int64Value;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(UInt64))
                {
                    ulong uint64Value = 0;
                    if (_proxyCallback.GetRawValue(ref uint64Value))
                    {
                        value = (T)(object)uint64Value;
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the value used by the parameter spinner (spinner the smallest least significant digit). 
        /// </summary>
        public double RoundingIncrement
        {
            get
            {
                double roundingIncrement = 0;

                if (_proxyCallback != null)
                {
                    double ri = 0;
                    if (_proxyCallback.GetRoundingIncrement(ref ri))
                    {
                        roundingIncrement = ri;
                    }
                }
                return roundingIncrement;
            }
        }
        /// <summary>
        /// Returns tooltip text for the entry
        /// </summary>
        public string TooltipText
        {
            get
            {
                // Always returns an empty string. The callback is never consulted.
                return string.Empty;
            }
        }

        #endregion

        #region Event member

        /// <summary>
        /// Raised when the value of the structured parameter has changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        /// <summary>
        /// Raised when the range of the structured parameter has changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;
        /// <summary>
        /// Raised when a variable of the structured parameter has changed value.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> StructVariableChanged;
        /// <summary>
        /// Raised when a range of a variable of the structured parameter has changed range.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> StructRangeChanged;

        #endregion

        #region STRUCT type member

        /// <summary>
        /// Returns an enumerator of ParameterStructVariableProxy variables when the parameter data
        /// type is “STRUCT”
        /// </summary>
        public IEnumerable<ParameterStructVariableProxy> StructVariables
        {
            get
            {
                // A variable proxy is built and subscribed to StructVariableChanged and
                // StructRangeChanged only once per unique id, and later reads return that proxy.
                List<ParameterStructVariableProxy> structVariables = new List<ParameterStructVariableProxy>();
                if (_proxyCallback != null)
                {
                    uint numberOfVariable = _proxyCallback.GetNbOfStructVariables();
                    for (uint i = 0; i < numberOfVariable; i++)
                    {
                        string uniqueId = _proxyCallback.GetStructVariableUniqueId(i);
                        ParameterStructVariableProxy structVariable;
                        if (!_structVariableProxies.TryGetValue(uniqueId, out structVariable))
                        {
                            structVariable = new ParameterStructVariableProxy(uniqueId, _proxyCallback);
                            StructVariableChanged += structVariable.OnChanged;
                            StructRangeChanged += structVariable.OnRangeChanged;
                            _structVariableProxies.Add(uniqueId, structVariable);
                        }
                        structVariables.Add(structVariable);
                    }
                }
                return structVariables;
            }
        }
        /// <summary>
        /// Get the structure variable with the specified unique Id.
        /// </summary>
        /// <param name="variableUniqueId">StructVariable unique id to search</param> 
        /// <returns>The parameter proxy variable if found, otherwise null.</returns>
        public ParameterStructVariableProxy GetStructVariable(string variableUniqueId)
        {
            // Goes through StructVariables, so the lookup returns the subscribed variable proxies.
            return StructVariables.FirstOrDefault(proxy => proxy.UniqueId == variableUniqueId);
        }
        /// <summary>
        /// Get the structure variables of the parameter entry.
        /// </summary>
        /// <returns>Parameter proxy variables of the parameter proxy entry, empty if none.</returns>
        public IEnumerable<ParameterStructVariableProxy> GetStructVariables()
        {
            // Unlike StructVariables, these proxies are not subscribed to the change events, so
            // they are not notified of value or range changes. The count is re-read from the
            // native side on every loop check.
            List<ParameterStructVariableProxy> structVariables = new List<ParameterStructVariableProxy>();
            if (_proxyCallback != null)
            {
                for (uint i = 0; i < _proxyCallback.GetNbOfStructVariables(); i++)
                {
                    ParameterStructVariableProxy structVariable = new ParameterStructVariableProxy(_proxyCallback.GetStructVariableUniqueId(i), _proxyCallback);
                    structVariables.Add(structVariable);
                }
            }
            return structVariables;
        }
        /// <summary>
        /// Get the unique id of the enum structure variable with the specified unique id and index.
        /// </summary>
        /// <param name="structVariableUniqueId">StructVariable unique id to search</param>
        /// <param name="index">Enum structure variable index of the structure variable</param> 
        /// <param name="uniqueId">StructVariable enum unique id</param>
        /// <returns>True if the id is found, otherwise false.</returns>
        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            bool result = false;
            if (_proxyCallback != null)
            {
                // An empty id returned by the callback means not found. uniqueId is overwritten
                // even in that case.
                uniqueId = _proxyCallback.GetEnumVariableUniqueId(structVariableUniqueId, index);
                if (uniqueId != string.Empty)
                {
                    result = true;
                }
            }
            return result;
        }

        #endregion

        #region public function

        /// <summary>
        /// Determines whether the specified parameter is equal to this one by comparing index and subIndex. 
        /// </summary>
        public bool IsEqual(ParameterEntryProxy parameterEntry)
        {
            bool result = false;
            if (parameterEntry != null)
            {
                // Compares the live SubIndex values, so two proxies without callbacks compare
                // their Index with sub-index 0 on both sides.
                result = IsEqual(parameterEntry.Index, parameterEntry.SubIndex);
            }
            return result;
        }
        /// <summary>
        /// Determines whether the specified index and subIndex is equal to this one by comparing this index and subIndex.
        /// </summary>
        public bool IsEqual(UInt16 index, byte subIndex)
        {
            return ((Index == index) && (SubIndex == subIndex));
        }
        /// <summary>
        /// Retrieves the current active unit of the parameter.
        /// </summary>
        public bool GetActiveUnit(ref double multiplier, ref double offset, ref string unit)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetActiveUnit(ref multiplier, ref offset, ref unit);
            }
            return result;
        }
        /// <summary>
        /// Sets the current active unit of the parameter.
        /// </summary>
        public bool SetActiveUnit(double multiplier, double offset, string unit)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetActiveUnit(multiplier, offset, unit);
            }
            return result;
        }
        /// <summary>
        /// Search a parameter in the EDD with the specified unique id.
        /// </summary>
        /// <param name="uniqueId">Parameter unique id to search</param>
        /// <returns>The parameter base proxy if the parameter is found, otherwise null.</returns>
        public ParameterEntryBaseProxy SearchParameter(string uniqueId)
        {
            ParameterEntryBaseProxy entryBase = null;

            if (_proxyCallback != null)
            {
                entryBase = _proxyCallback.SearchParameter(uniqueId);
            }
            return entryBase;
        }
        /// <summary>
        /// Search a parameter in the EDD with the specified index and subIndex.
        /// </summary>
        /// <param name="index">Parameter index to search</param>
        /// <param name="subIndex">Parameter subIndex to search</param>
        /// <returns>The parameter entry proxy if the parameter is found, otherwise null.</returns>
        public ParameterEntryProxy SearchParameter(ushort index, ushort subIndex)
        {
            ParameterEntryProxy entryBase = null;

            if (_proxyCallback != null)
            {
                entryBase = _proxyCallback.SearchParameter(index, subIndex);
            }
            return entryBase;
        }
        /// <summary>
        /// Get the number of sub parameters of a parameter. The sub-index of the parameter is taken into account to get the number of sub parameters.
        /// </summary>
        public int GetNumberOfSubParameters()
        {
            int nbOfSubParameters = 0;
            if (_proxyCallback != null)
            {
                nbOfSubParameters = _proxyCallback.GetNumberOfSubParameters();
            }
            return nbOfSubParameters;
        }

        #endregion

        #region on event changed/range

        /// <summary>
        /// This method is register on the native parameter to catch native parameter event when the parameter value has changed.
        /// </summary>
        public virtual void OnParameterChanged()
        {
            // The delegate is copied first so that a handler removed between the null check and
            // the call cannot cause a null invocation.
            EventHandler<GenericEventArgs<IParameterModel>> handler = Changed;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<IParameterModel>(this));
            }
        }
        /// <summary>
        /// This method is register on the native parameter to catch native parameter event when a parameter struct variable has changed.
        /// </summary>
        public virtual void OnStructVariableChanged(string variableUniqueId)
        {
            // Struct variable proxies created by StructVariables are subscribed to this event, so
            // each one receives every variable change together with the variable's unique id.
            EventHandler<GenericEventArgs<string>> handler = StructVariableChanged;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<string>(variableUniqueId));
            }
        }
        /// <summary>
        /// This method is register on the native parameter to catch native parameter event when the parameter range has changed.
        /// </summary>
        public virtual void OnRangeChanged()
        {
            EventHandler<GenericEventArgs<IParameterModel>> handler = RangeChanged;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<IParameterModel>(this));
            }
        }
        /// <summary>
        /// This method is register on the native parameter to catch native parameter event when a struct variable range has changed.
        /// </summary>
        public virtual void OnStructRangeChanged(string variableUniqueId)
        {
            EventHandler<GenericEventArgs<string>> handler = StructRangeChanged;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<string>(variableUniqueId));
            }
        }

        #endregion
    }
}
