/*
 * Presents one device parameter to views by joining two collaborators: a ParameterEntryProxy that
 * supplies static metadata, and an interop callback that does live reads, writes, range queries,
 * unit refreshes and auto-update. Metadata properties fall back to empty or zero defaults while no
 * entry is set. Callback-based members return false, zero or do nothing until
 * InitCallbackInterface has stored a matching callback. Generic getters and setters pick a typed
 * callback overload by checking typeof(T) and convert through object. Update calls coming from the
 * callback side raise Changed or RangeChanged, both on this proxy and on the struct variable
 * proxies it connected. Both InitCallbackInterface and InitParameterEntry must run before
 * ConnectStructVariable can succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using DataType=CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes
{
    public class ViewConnectedParameterProxy : IParameterModel, IParameterRounding, IInteropCallbackInit
    {
        /// <summary>
        /// Every write in this class (SetValue, SetDefaultValue) uses this fixed mode. Unlike the
        /// read mode, nothing can change it at run time.
        /// </summary>
        private const WriteAccessMode WriteAccessMode = Definitions.WriteAccessMode.Online;

        /// <summary>
        /// Set only by InitCallbackInterface and cleared by ResetCallbackInterface; while it is
        /// null, every member that depends on it returns false or a default value.
        /// </summary>
        private IViewConnectedParameterProxyCallback _proxyCallback;

        /// <summary>
        /// Source of all static metadata and default values. It is assigned by InitParameterEntry
        /// and set to null by ResetParameterEntry.
        /// </summary>
        private ParameterEntryProxy _parameterEntry;

        /// <summary>
        /// Passed to every read made through the callback: ranges, enum ranges, values, raw values
        /// and unit refreshes. Until the setter is used it holds the enum's default value.
        /// </summary>
        private ReadAccessMode _readAccessMode;

        /// <summary>
        /// Changes only when the callback reports success in DoStartAutoUpdate or DoStopAutoUpdate;
        /// resetting the callback leaves it as it was.
        /// </summary>
        private bool _autoUpdateRunning;

        /// <summary>
        /// Holds the struct variable proxies created by ConnectStructVariable. Each entry receives
        /// OnChanged on every UpdateValue and, when its id matches, OnRangeChanged from
        /// UpdateStructRange. Add does no duplicate check, so the same variable can appear more
        /// than once.
        /// </summary>
        private readonly List<ViewConnectedStructVariableProxy> _connectedStructVariableList =
            new List<ViewConnectedStructVariableProxy>();

        public ParameterEntryProxy ParameterEntry
        {
            get { return _parameterEntry; }
        }

        /// <summary>
        /// Priority is kept on the callback side, not in this object: without a callback the getter
        /// returns 0 and the setter drops the value.
        /// </summary>
        public uint Priority
        {
            get
            {
                uint priority = 0;
                if (_proxyCallback != null)
                {
                    priority = _proxyCallback.GetPriority();
                }
                return priority;
            }
            set
            {
                if (_proxyCallback != null)
                {
                    _proxyCallback.SetPriority(value);
                }
            }
        }

        public ReadAccessMode ReadAccessMode
        {
            get { return _readAccessMode; }
            set { _readAccessMode = value; }
        }

        public int ConnectedStructVariableCount
        {
            get
            {
                int count = 0;
                if (_connectedStructVariableList != null)
                {
                    count = _connectedStructVariableList.Count;
                }
                return count;
            }
        }

        public bool AutoUpdateRunning
        {
            get { return _autoUpdateRunning; }
        }

        /// <summary>
        /// Domain-typed parameters cannot auto-update. With no entry set, DataType reports Unknown,
        /// so this returns true; DoStartAutoUpdate relies on this check.
        /// </summary>
        public bool IsAutoUpdateSupported
        {
             get { return DataType != DataType.Domain; }
        }

        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                ParameterSpinnerMode parameterSpinnerMode = null;
                if (_parameterEntry != null)
                {
                    parameterSpinnerMode = _parameterEntry.SpinnerMode;
                }
                return parameterSpinnerMode;
            }
        }

        /// <summary>
        /// Only callbacks that implement IViewConnectedParameterProxyCallback are accepted. Any
        /// other object, or null, leaves the previously stored callback in place and returns false.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool retVal = false;
            var proxyCallback = callback as IViewConnectedParameterProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                retVal = true;
            }
            return retVal;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns null when no callback is stored.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #region IParameterModel Members

        /// <summary>
        /// This and the metadata properties that follow forward to the parameter entry. Without an
        /// entry they return a neutral value, for example an empty string here, 0 for Index or
        /// false for IsWritable.
        /// </summary>
        public string UniqueId
        {
            get
            {
                var uniqueId = string.Empty;
                if (_parameterEntry != null)
                {
                    uniqueId = _parameterEntry.UniqueId;
                }
                return uniqueId;
            }
        }

        public string Label
        {
            get
            {
                var label = string.Empty;
                if (_parameterEntry != null)
                {
                    label = _parameterEntry.Label;
                }
                return label;
            }
        }

        public ushort Index
        {
            get
            {
                ushort index = 0;
                if (_parameterEntry != null)
                {
                    index = _parameterEntry.Index;
                }
                return index;
            }
        }
        public byte SubIndex
        {
            get
            {
                byte subIndex = 0;
                if (_parameterEntry != null)
                {
                    subIndex = _parameterEntry.SubIndex;
                }
                return subIndex;
            }
        }

        public DataType DataType
        {
            get
            {
                DataType dataType = DataType.Unknown;
                if (_parameterEntry != null)
                {
                    dataType = _parameterEntry.DataType;
                }
                return dataType;
            }
        }

        public string DataTypeLabel
        {
            get
            {
                var dataTypeLabel = string.Empty;
                if (_parameterEntry != null)
                {
                    dataTypeLabel = _parameterEntry.DataTypeLabel;
                }
                return dataTypeLabel;
            }
        }

        public uint SizeInBytes
        {
            get
            {
                uint sizeInBytes = 0;
                if (_parameterEntry != null)
                {
                    sizeInBytes = _parameterEntry.SizeInBytes;
                }
                return sizeInBytes;
            }
        }

        public uint SizeInBits
        {
            get
            {
                uint sizeInBits = 0;
                if (_parameterEntry != null)
                {
                    sizeInBits = _parameterEntry.SizeInBits;
                }
                return sizeInBits;
            }
        }

        public string BitInfo
        {
            get
            {
                var bitInfo = string.Empty;
                if (_parameterEntry != null)
                {
                    bitInfo = _parameterEntry.BitInfo;
                }
                return bitInfo;
            }
        }

        public AccessType AccessType
        {
            get
            {
                var accessType = AccessType.NoAccess;
                if (_parameterEntry != null)
                {
                    accessType = _parameterEntry.AccessType;
                }
                return accessType;
            }
        }

        public string AccessTypeLabel
        {
            get
            {
                var accessTypeLabel = string.Empty;
                if (_parameterEntry != null)
                {
                    accessTypeLabel = _parameterEntry.AccessTypeLabel;
                }
                return accessTypeLabel;
            }
        }

        public bool IsWritable
        {
            get
            {
                var isWritable = false;
                if (_parameterEntry != null)
                {
                    isWritable = _parameterEntry.IsWritable;
                }
                return isWritable;
            }
        }

        public bool IsReadable
        {
            get
            {
                var isReadable = false;
                if (_parameterEntry != null)
                {
                    isReadable = _parameterEntry.IsReadable;
                }
                return isReadable;
            }
        }

        public bool IsVisible
        {
            get
            {
                var isVisible = false;
                if (_parameterEntry != null)
                {
                    isVisible = _parameterEntry.IsVisible;
                }
                return isVisible;
            }
        }

        public bool IsPersistent
        {
            get
            {
                var isPersistent = false;
                if (_parameterEntry != null)
                {
                    isPersistent = _parameterEntry.IsPersistent;
                }
                return isPersistent;
            }
        }

        public bool IsSupported
        {
            get
            {
                var isSupported = false;
                if (_parameterEntry != null)
                {
                    isSupported = _parameterEntry.IsSupported;
                }
                return isSupported;
            }
        }

        /// <summary>
        /// Forwards the check to the entry and returns false when no entry is set.
        /// </summary>
        public bool IsUserLevelAvailable(string isUserLevelAvailable)
        {
            var retVal = false;
            if (_parameterEntry != null)
            {
                retVal = _parameterEntry.IsUserLevelAvailable(isUserLevelAvailable);
            }
            return retVal;
        }

        /// <summary>
        /// Handles only double, long and ulong; any other T returns false and leaves minValue and
        /// maxValue untouched. Both refs are written only when the callback reports success, so a
        /// failed call keeps the caller's values. The nmtState the callback fills in is not passed
        /// back.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // double
                //
                if (typeof (T) == typeof (double))
                {
                    double minValueDouble = 0;
                    double maxValueDouble = 0;
                    // Reads into typed locals first, because C# cannot pass a ref T where a ref
                    // double is expected.
                    if (_proxyCallback.GetRange(ref minValueDouble, ref maxValueDouble, ReadAccessMode, ref nmtState))
                    {
                        // Boxing to object and unboxing to T is how a double becomes a generic T.
                        // It cannot fail here because the typeof check above proved that T is
                        // double.
                        minValue = (T)(object)minValueDouble;
                        maxValue = (T)(object)maxValueDouble;
                        retVal = true;
                    }
                }
                //
                // long
                //
                else if (typeof (T) == typeof (long))
                {
                    long minValueLong = 0;
                    long maxValueLong = 0;
                    if (_proxyCallback.GetRange(ref minValueLong, ref maxValueLong, ReadAccessMode, ref nmtState))
                    {
                        minValue = (T)(object)minValueLong;
                        maxValue = (T)(object)maxValueLong;
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    ulong minValueUlong = 0;
                    ulong maxValueUlong = 0;
                    if (_proxyCallback.GetRange(ref minValueUlong, ref maxValueUlong, ReadAccessMode, ref nmtState))
                    {
                        minValue = (T)(object)minValueUlong;
                        maxValue = (T)(object)maxValueUlong;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same dispatch as the overload above, but the callback also fills the min and max
        /// messages. Those strings are passed straight through, so the callback may change them
        /// even when the numbers are not copied back.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // double
                //
                if (typeof (T) == typeof (double))
                {
                    double minValueDouble = 0;
                    double maxValueDouble = 0;
                    if (_proxyCallback.GetRange(ref minValueDouble, ref maxValueDouble, ref minMessage, ref maxMessage, ReadAccessMode, ref nmtState))
                    {
                        minValue = (T)(object)minValueDouble;
                        maxValue = (T)(object)maxValueDouble;
                        retVal = true;
                    }
                }
                //
                // long
                //
                else if (typeof (T) == typeof (long))
                {
                    long minValueLong = 0;
                    long maxValueLong = 0;
                    if (_proxyCallback.GetRange(ref minValueLong, ref maxValueLong, ref minMessage, ref maxMessage, ReadAccessMode, ref nmtState))
                    {
                        minValue = (T)(object)minValueLong;
                        maxValue = (T)(object)maxValueLong;
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    ulong minValueUlong = 0;
                    ulong maxValueUlong = 0;
                    if (_proxyCallback.GetRange(ref minValueUlong, ref maxValueUlong, ref minMessage, ref maxMessage, ReadAccessMode, ref nmtState))
                    {
                        minValue = (T)(object)minValueUlong;
                        maxValue = (T)(object)maxValueUlong;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Besides the numeric types this also supports string. Results are appended to the
        /// caller's list rather than replacing it, so any items already in the list stay, and the
        /// list must be non-null or AddRange throws. Nothing is added unless the callback reports
        /// success.
        /// </summary>
        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // string
                //
                if (typeof (T) == typeof (string))
                {
                    var enumRangeList = new List<string>();
                    if (_proxyCallback.GetEnumRange(ref enumRangeList, ReadAccessMode, ref nmtState))
                    {
                        enumRange.AddRange(enumRangeList.Select(x => (T)(object)x));
                        retVal = true;
                    }
                }
                //
                // double
                //
                else if (typeof(T) == typeof(double))
                {
                    var enumRangeList = new List<double>();
                    if (_proxyCallback.GetEnumRange(ref enumRangeList, ReadAccessMode, ref nmtState))
                    {
                        enumRange.AddRange(enumRangeList.Select(x => (T)(object)x));
                        retVal = true;
                    }
                }
                //
                // long
                //
                else if (typeof (T) == typeof (long))
                {
                    var enumRangeList = new List<long>();
                    if (_proxyCallback.GetEnumRange(ref enumRangeList, ReadAccessMode, ref nmtState))
                    {
                        enumRange.AddRange(enumRangeList.Select(x => (T)(object)x));
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    var enumRangeList = new List<ulong>();
                    if (_proxyCallback.GetEnumRange(ref enumRangeList, ReadAccessMode, ref nmtState))
                    {
                        enumRange.AddRange(enumRangeList.Select(x => (T)(object)x));
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Always returns false and leaves uniqueId unchanged.
        /// </summary>
        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat valueFormat = ValueFormat.Unknown;
                if (_parameterEntry != null)
                {
                    valueFormat = _parameterEntry.DefaultValueFormat;
                }
                return valueFormat;
            }
        }

        /// <summary>
        /// Asks the callback to refresh the unit before reading DecimalPlaces from the entry. The
        /// refresh result is not checked, so the value is read even if the refresh failed. The
        /// result is 0 unless both the callback and the entry are set.
        /// </summary>
        public uint DecimalPlaces
        {
            get
            {
                uint decimalPlaces = 0;
                uint nmtState = 0;
                if (_proxyCallback != null && _parameterEntry != null)
                {
                    var retVal = _proxyCallback.UpdateUnit(_readAccessMode, ref nmtState);
                    decimalPlaces = _parameterEntry.DecimalPlaces;
                }
                return decimalPlaces;
            }
        }

        /// <summary>
        /// The byte array is passed by ref to the callback, which may replace it. The result is
        /// false without a callback.
        /// </summary>
        public bool GetValue(ref byte[] value)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null && _proxyCallback.ReadValue(ref value, _readAccessMode, ref nmtState))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// The callback formats the value and unit according to format. Its result is returned as
        /// is, and the logging hook below has an empty body.
        /// </summary>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.ReadValue(ref value, ref unit, format, _readAccessMode, ref nmtState);
                LoggingGetValue("GetValue", _readAccessMode);
            }
            return retVal;
        }

        /// <summary>
        /// The unit is filled in by the callback through the ref. Types other than double, long and
        /// ulong return false, but the logging hook still runs.
        /// </summary>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // double
                //
                if (typeof (T) == typeof (double))
                {
                    double doubleValue = 0;
                    if (_proxyCallback.ReadValue(ref doubleValue, ref unit, _readAccessMode, ref nmtState))
                    {
                        value = (T)(object)doubleValue;
                        retVal = true;
                    }
                }
                //
                // long
                //
                else if (typeof (T) == typeof (long))
                {
                    long longValue = 0;
                    if (_proxyCallback.ReadValue(ref longValue, ref unit, _readAccessMode, ref nmtState))
                    {
                        value = (T)(object)longValue;
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    ulong ulongValue = 0;
                    if (_proxyCallback.ReadValue(ref ulongValue, ref unit, _readAccessMode, ref nmtState))
                    {
                        value = (T)(object)ulongValue;
                        retVal = true;
                    }
                }
                LoggingGetValue("GetValue", _readAccessMode);
            }
            return retVal;
        }

        /// <summary>
        /// Unboxing value to the concrete type matches the typeof branch, so the cast cannot fail.
        /// Strings go through SetValue(string) instead. Any other T returns false without calling
        /// the callback.
        /// </summary>
        public bool SetValue<T>(T value)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // double
                //
                if (typeof (T) == typeof (double))
                {
                    var doubleValue = (double)(object)value;
                    if (_proxyCallback.WriteValue(doubleValue, WriteAccessMode, ref nmtState))
                    {
                        retVal = true;
                    }
                }
                //
                // long
                //
                else if (typeof (T) == typeof (long))
                {
                    var longValue = (long)(object)value;
                    if (_proxyCallback.WriteValue(longValue, WriteAccessMode, ref nmtState))
                    {
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    var ulongValue = (ulong)(object)value;
                    if (_proxyCallback.WriteValue(ulongValue, WriteAccessMode, ref nmtState))
                    {
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Both overloads always report success and never set description.
        /// </summary>
        public bool GetValueDescription(string value, ref string description)
        {
            return true;
        }

        public bool GetValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        public bool SetValue(string value)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.WriteValue(value, WriteAccessMode, ref nmtState);
            }
            return retVal;
        }

        /// <summary>
        /// Default values come from the configuration entry, not from the device, so these work
        /// without a callback.
        /// </summary>
        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            bool retVal = false;
            if (_parameterEntry != null)
            {
                retVal = _parameterEntry.GetDefaultValue(ref value, ref unit, format);
            }
            return retVal;
        }

        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            bool retVal = false;
            if (_parameterEntry != null)
            {
                retVal = _parameterEntry.GetDefaultValue(ref value, ref unit);
            }
            return retVal;
        }

        /// <summary>
        /// Fetches the entry's default as a double and writes it through the callback in the fixed
        /// write mode. This requires both the entry and the callback, and the entry must be able to
        /// supply a double default. If any of these fails, nothing is written and the method
        /// returns false.
        /// </summary>
        public bool SetDefaultValue()
        {
            var retVal = false;
            double doubleValue = 0;
            var unit = string.Empty;
            uint nmtState = 0;

            if (_parameterEntry != null && _proxyCallback != null && _parameterEntry.GetDefaultValue(ref doubleValue, ref unit))
            {
                retVal = _proxyCallback.WriteValue(doubleValue, WriteAccessMode, ref nmtState);
            }
            return retVal;
        }

        /// <summary>
        /// Supports only long and ulong; a double or any other T returns false without calling the
        /// callback.
        /// </summary>
        public bool GetRawValue<T>(ref T value)
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                //
                // long
                //
                if (typeof (T) == typeof (long))
                {
                    long longValue = 0;
                    if (_proxyCallback.ReadRawValue(ref longValue, _readAccessMode, ref nmtState))
                    {
                        value = (T)(object)longValue;
                        retVal = true;
                    }
                }
                //
                // ulong
                //
                else if (typeof (T) == typeof (ulong))
                {
                    ulong ulongValue = 0;
                    if (_proxyCallback.ReadRawValue(ref ulongValue, _readAccessMode, ref nmtState))
                    {
                        value = (T)(object)ulongValue;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Always an empty string.
        /// </summary>
        public string TooltipText
        {
            get { return string.Empty; }
        }

        #endregion


        #region IParameterRounding Members

        /// <summary>
        /// Taken from the entry; 0 when no entry is set.
        /// </summary>
        public double RoundingIncrement
        {
            get
            {
                double roundingIncrement = 0;
                if (_parameterEntry != null)
                {
                    roundingIncrement = _parameterEntry.RoundingIncrement;
                }
                return roundingIncrement;
            }
        }

        #endregion


        #region ParameterEntry Members

        /// <summary>
        /// Raised from UpdateValue through OnChanged, with the parameter entry as the event
        /// payload.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;

        /// <summary>
        /// Raised from UpdateRange through OnRangeChanged.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        /// <summary>
        /// Replaces the entry without any checks and always returns true. Passing null has the same
        /// effect as ResetParameterEntry.
        /// </summary>
        public bool InitParameterEntry(ParameterEntryProxy parameterEntry)
        {
            _parameterEntry = parameterEntry;
            return true;
        }

        public bool ResetParameterEntry()
        {
            _parameterEntry = null;
            return true;
        }

        /// <summary>
        /// Compares using the given entry's index and subindex. The comparison itself is done by
        /// the callback, not by this proxy's own entry, so the result is false without a callback
        /// or when parameterEntry is null.
        /// </summary>
        public bool IsEqual(ParameterEntryProxy parameterEntry)
        {
            bool retVal = false;
            if (parameterEntry != null)
            {
                retVal = IsEqual(parameterEntry.Index, parameterEntry.SubIndex);
            }
            return retVal;
        }

        public bool IsEqual(ushort index, byte subIndex)
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.IsEqual(index, subIndex);
            }
            return retVal;
        }

        /// <summary>
        /// The value, multiplier, offset and unit arguments are not used; the call only sends
        /// notifications. Changed is raised on this proxy first, then OnChanged runs on each
        /// connected struct variable in the order they were connected. Always returns true.
        /// </summary>
        public bool UpdateValue(byte[] value, double multiplier, double offset, string unit)
        {
            OnChanged();
            if (_connectedStructVariableList != null)
            {
                foreach (var structVariable in _connectedStructVariableList)
                {
                    structVariable.OnChanged();
                }
            }
            return true;
        }

        /// <summary>
        /// Only raises RangeChanged; always returns true.
        /// </summary>
        public bool UpdateRange()
        {
           OnRangeChanged();
           return true;
        }

        /// <summary>
        /// A struct variable is matched by the parent's unique id, an underscore, then
        /// variableUniqueId. For example, parent "P1" with variable "Min" matches "P1_Min". Only
        /// the first match is notified because of the break. The method returns true even when
        /// nothing matches or no entry is set.
        /// </summary>
        public bool UpdateStructRange(string variableUniqueId)
        {
            if (_parameterEntry != null && _connectedStructVariableList != null)
            {
                foreach (ViewConnectedStructVariableProxy connectedStructVariable in _connectedStructVariableList)
                {
                    if (connectedStructVariable.UniqueId == _parameterEntry.UniqueId + "_" + variableUniqueId)
                    {
                        connectedStructVariable.OnRangeChanged();
                        break;
                    }
                }   
            }
            return true;
        }

        /// <summary>
        /// Forwards the unit refresh to the callback with the current read mode; false without a
        /// callback.
        /// </summary>
        public bool UpdateUnit()
        {
            bool retVal = false;
            uint nmtState = 0;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.UpdateUnit(_readAccessMode, ref nmtState);
            }
            return retVal;
        }

        #endregion


        #region AutoUpdate Members

        /// <summary>
        /// Converts the priority enum to the uint that the callback expects, then follows the same
        /// path as the deprecated overload.
        /// </summary>
        public bool StartAutoUpdate(ViewConnectedParameterPriority priority)
        {
            return DoStartAutoUpdate(ViewConnectedParameterConverter.ToUint(priority));
        }
        
        [Obsolete("StartAutoUpdate(uint) is deprecated, please use StartAutoUpdate(ViewConnectedParameterPriority) instead.")]
        public bool StartAutoUpdate(uint priority)
        {
            return DoStartAutoUpdate(priority);
        }
        
        /// <summary>
        /// For a Domain parameter this fails without calling the callback. The running flag is set
        /// only when the callback accepts the request. A second successful start simply sets it
        /// again.
        /// </summary>
        private bool DoStartAutoUpdate(uint priority)
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                if (IsAutoUpdateSupported)
                {
                    if (_proxyCallback.StartAutoUpdate(priority))
                    {
                        _autoUpdateRunning = true;
                        retVal = true;   
                    }
                }
            }
            return retVal;
        }

        public bool StopAutoUpdate()
        {
            return DoStopAutoUpdate();
        }

        /// <summary>
        /// Unlike start, this does not check IsAutoUpdateSupported. The flag is cleared only when
        /// the callback reports success, so after a failed stop AutoUpdateRunning stays true.
        /// </summary>
        private bool DoStopAutoUpdate()
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                if (_proxyCallback.StopAutoUpdate())
                {
                    _autoUpdateRunning = false;
                    retVal = true;
                }
            }
            return retVal;
        }

        #endregion


        #region StructVariable Members

        /// <summary>
        /// Needs both the entry and the callback. The variable is looked up on the entry by id, and
        /// an unknown id returns false with a null out value. Each successful call creates a new
        /// proxy that has this object as its parent and adds it to the list. Connecting the same id
        /// twice therefore gives two separate proxies, and both receive notifications.
        /// </summary>
        public bool ConnectStructVariable(string variableUniqueId, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            bool retVal = false;
            connectedStructVariable = null;
            if (_parameterEntry != null && _proxyCallback != null)
            {
                var structVariable = _parameterEntry.GetStructVariable(variableUniqueId);
                if (structVariable != null)
                {
                    connectedStructVariable = new ViewConnectedStructVariableProxy(_parameterEntry, structVariable, this);
                    _connectedStructVariableList.Add(connectedStructVariable);
                    retVal = true;   
                }
            }
            return retVal;
        }

        /// <summary>
        /// Requires a callback even though only the local list changes. List.Remove uses the
        /// element's Equals and removes only the first matching occurrence. The result is false if
        /// the proxy was not in the list or was null.
        /// </summary>
        public bool DisconnectStructVariable(ViewConnectedStructVariableProxy connectedStructVariable)
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                if (_connectedStructVariableList != null)
                {
                    if (connectedStructVariable != null)
                    {
                        if (_connectedStructVariableList.Remove(connectedStructVariable))
                        {
                            retVal = true;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Drops every connected struct variable at once, but only while a callback is set;
        /// otherwise the list is left unchanged and false is returned.
        /// </summary>
        public bool DisconnectAllStructVariable()
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                if (_connectedStructVariableList != null)
                {
                    _connectedStructVariableList.Clear();
                    retVal = true;
                }
            }
            return retVal;
        }

        #endregion


        #region Events
        
        /// <summary>
        /// Copying the event to a local keeps the delegate from turning null if a handler
        /// unsubscribes between the check and the call. The sender is this proxy and the payload is
        /// the current entry, which may be null.
        /// </summary>
        public virtual void OnChanged()
        {
            EventHandler<GenericEventArgs<IParameterModel>> handler = Changed;
            if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(_parameterEntry));
        }

        /// <summary>
        /// Same pattern as OnChanged, for range changes. UpdateRange calls it directly, while
        /// struct variables get their own OnRangeChanged from UpdateStructRange.
        /// </summary>
        public virtual void OnRangeChanged()
        {
            var handler = RangeChanged;
            if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(_parameterEntry));
        }

        #endregion


        #region Private Methods
        
        /// <summary>
        /// Called after each formatted or typed GetValue read; the body is empty, so it has no
        /// effect.
        /// </summary>
        protected void LoggingGetValue(string msg, ReadAccessMode accessMode)
        {
        }

        #endregion
    }
}
