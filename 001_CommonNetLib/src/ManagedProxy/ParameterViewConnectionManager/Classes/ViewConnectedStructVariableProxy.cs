/*
 * Presents one variable inside a structured parameter as a parameter model. Descriptive data comes
 * from the ParameterStructVariableProxy, while live reads and writes go through the callback of
 * the owning ViewConnectedParameterProxy. Typed reads dispatch on the generic argument: double,
 * long and ulong for ranges and values, string as well for enum ranges, and only long and ulong
 * for raw values. A write works on the whole entry: the entry is read online, the struct variable
 * takes the new value, the entry then yields a long, and that long is written online. When the
 * callback or the struct variable is missing, members return false or a neutral value.
 */
namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CommonNetLib.Common;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    public class ViewConnectedStructVariableProxy : IParameterModel
    {
        /// <summary>
        /// Every write uses this single online mode, and the read that comes before each write
        /// obtains its mode through ConvertToReadAccess.
        /// </summary>
        private const WriteAccessMode WriteOnlineAccessMode = WriteAccessMode.Online;

        private readonly ViewConnectedParameterProxy _connectedParameter;
        /// <summary>
        /// Taken from the connected parameter at construction and never changed. It is null when
        /// that parameter's callback does not implement IViewConnectedParameterProxyCallback, and
        /// then every live read and write returns false.
        /// </summary>
        private readonly IViewConnectedParameterProxyCallback _proxyCallback;
        private readonly ParameterEntryProxy _parameterEntry;
        private readonly ParameterStructVariableProxy _parameterStructVariable;
        /// <summary>
        /// Not set by the constructor, so it holds the enum's default value until assigned. All
        /// plain reads pass it to the callback, but the read inside a write does not.
        /// </summary>
        private ReadAccessMode _readAccessMode;

        /// <summary>
        /// connectedParameter must be non-null because its callback is fetched here. The entry and
        /// the struct variable may be null, and members then fall back to defaults.
        /// </summary>
        public ViewConnectedStructVariableProxy(ParameterEntryProxy parameterEntry, ParameterStructVariableProxy parameterStructVariable, ViewConnectedParameterProxy connectedParameter)
        {
            this._parameterEntry = parameterEntry;
            this._parameterStructVariable = parameterStructVariable;
            this._connectedParameter = connectedParameter;
            this._proxyCallback = connectedParameter.GetCallbackInterface() as IViewConnectedParameterProxyCallback;
        }

        public ViewConnectedParameterProxy ConnectedParameter
        {
            get { return this._connectedParameter; }
        }

        /// <summary>
        /// Changing this affects later reads only, because writes always read and write online.
        /// </summary>
        public ReadAccessMode ReadAccessMode
        {
            get
            {
                return this._readAccessMode;
            }

            set
            {
                this._readAccessMode = value;
            }
        }

        /// <summary>
        /// Joins the entry id and the variable id with an underscore: entry "P1" and variable "V2"
        /// give "P1_V2". If either part is null, the id is empty.
        /// </summary>
        public string UniqueId
        {
            get
            {
                string uniqueId = string.Empty;
                if ((this._parameterEntry != null) && (this._parameterStructVariable != null))
                {
                    uniqueId = this._parameterEntry.UniqueId + "_" + this._parameterStructVariable.UniqueId;
                }
                return uniqueId;
            }
        }

        /// <summary>
        /// This getter and the ones after it, through IsSupported, forward to the struct variable.
        /// When it is null they return 0, empty text, DataType.Unknown, AccessType.NoAccess or
        /// false.
        /// </summary>
        public string Label
        {
            get
            {
                string label = string.Empty;
                if (this._parameterStructVariable != null)
                {
                    label = this._parameterStructVariable.Label;
                }
                return label;
            }
        }

        public ushort Index
        {
            get
            {
                ushort index = 0;
                if (this._parameterStructVariable != null)
                {
                    index = this._parameterStructVariable.Index;
                }
                return index;
            }
        }

        public byte SubIndex
        {
            get
            {
                byte subIndex = 0;
                if (this._parameterStructVariable != null)
                {
                    subIndex = this._parameterStructVariable.SubIndex;
                }
                return subIndex;
            }
        }

        public DataType DataType
        {
            get
            {
                DataType dataType = DataType.Unknown;
                if (this._parameterStructVariable != null)
                {
                    dataType = this._parameterStructVariable.DataType;
                }
                return dataType;
            }
        }

        public string DataTypeLabel
        {
            get
            {
                string label = string.Empty;
                if (this._parameterStructVariable != null)
                {
                    label = this._parameterStructVariable.DataTypeLabel;
                }
                return label;
            }
        }

        public uint SizeInBytes
        {
            get
            {
                uint sizeInBytes = 0;
                if (this._parameterStructVariable != null)
                {
                    sizeInBytes = this._parameterStructVariable.SizeInBytes;
                }
                return sizeInBytes;
            }
        }

        public uint OffsetInBytes
        {
            get
            {
                uint offsetInBytes = 0;
                if (this._parameterStructVariable != null)
                {
                    offsetInBytes = this._parameterStructVariable.OffsetInBytes;
                }
                return offsetInBytes;
            }
        }

        public uint SizeInBits
        {
            get
            {
                uint sizeInBits = 0;
                if (this._parameterStructVariable != null)
                {
                    sizeInBits = this._parameterStructVariable.SizeInBits;
                }
                return sizeInBits;
            }
        }

        public uint OffsetInBits
        {
            get
            {
                uint offsetInBits = 0;
                if (this._parameterStructVariable != null)
                {
                    offsetInBits = this._parameterStructVariable.OffsetInBits;
                }
                return offsetInBits;
            }
        }

        public string BitInfo
        {
            get
            {
                string bitInfo = string.Empty;
                if (this._parameterStructVariable != null)
                {
                    bitInfo = this._parameterStructVariable.BitInfo;
                }
                return bitInfo;
            }
        }

        public AccessType AccessType
        {
            get
            {
                AccessType accessType = AccessType.NoAccess;
                if (this._parameterStructVariable != null)
                {
                    accessType = this._parameterStructVariable.AccessType;
                }
                return accessType;
            }
        }

        public string AccessTypeLabel
        {
            get
            {
                string label = string.Empty;
                if (this._parameterStructVariable != null)
                {
                    label = this._parameterStructVariable.AccessTypeLabel;
                }
                return label;
            }
        }

        public bool IsWritable
        {
            get
            {
                bool isWritable = false;
                if (this._parameterStructVariable != null)
                {
                    isWritable = this._parameterStructVariable.IsWritable;
                }
                return isWritable;
            }
        }

        public bool IsReadable
        {
            get
            {
                bool isReadable = false;
                if (this._parameterStructVariable != null)
                {
                    isReadable = this._parameterStructVariable.IsReadable;
                }
                return isReadable;
            }
        }

        public bool IsVisible
        {
            get
            {
                bool isVisible = false;
                if (this._parameterStructVariable != null)
                {
                    isVisible = this._parameterStructVariable.IsVisible;
                }
                return isVisible;
            }
        }

        public bool IsPersistent
        {
            get
            {
                bool isPersistent = false;
                if (this._parameterStructVariable != null)
                {
                    isPersistent = this._parameterStructVariable.IsPersistent;
                }
                return isPersistent;
            }
        }

        public bool IsSupported
        {
            get
            {
                bool isSupported = false;
                if (this._parameterStructVariable != null)
                {
                    isSupported = this._parameterStructVariable.IsSupported;
                }
                return isSupported;
            }
        }

        /// <summary>
        /// False when no struct variable is set, so a missing variable is unavailable at every user
        /// level.
        /// </summary>
        public bool IsUserLevelAvailable(string userLevel)
        {
            bool isUserLevelAvailable = false;

            if (this._parameterStructVariable != null)
            {
                isUserLevelAvailable = this._parameterStructVariable.IsUserLevelAvailable(userLevel);
            }

            return isUserLevelAvailable;
        }

        /// <summary>
        /// Picks the typed callback overload from the runtime type of T. The values are converted
        /// through object because a generic parameter cannot be cast straight from double, long or
        /// ulong. Any other T, or a failed callback, returns false and leaves both refs as passed.
        /// Example: T is long and the callback reports 0 and 255, so minValue becomes 0, maxValue
        /// 255 and the result is true.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null))
            {
                if (typeof(T) == typeof(double))
                {
                    double castMinValue = 0;
                    double castMaxValue = 0;
                    // The range is looked up by the struct variable's own id, not by the combined
                    // id that UniqueId builds.
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(long))
                {
                    long castMinValue = 0;
                    long castMaxValue = 0;
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(ulong))
                {
                    ulong castMinValue = 0;
                    ulong castMaxValue = 0;
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same dispatch as the overload above, but minMessage and maxMessage are also
        /// handed to the callback. For an unsupported T they are not touched.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null))
            {
                if (typeof(T) == typeof(double))
                {
                    double castMinValue = 0;
                    double castMaxValue = 0;
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, ref minMessage, ref maxMessage, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(long))
                {
                    long castMinValue = 0;
                    long castMaxValue = 0;
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, ref minMessage, ref maxMessage, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(ulong))
                {
                    ulong castMinValue = 0;
                    ulong castMaxValue = 0;
                    if (this._proxyCallback.GetStructRange(this._parameterStructVariable.UniqueId, ref castMinValue, ref castMaxValue, ref minMessage, ref maxMessage, this._readAccessMode, ref aliasIndex))
                    {
                        minValue = (T)(object)castMinValue;
                        maxValue = (T)(object)castMaxValue;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Appends to the caller's list instead of replacing it, so existing entries stay, and a
        /// null list throws when AddRange runs after a successful callback. Each typed item is
        /// boxed and cast to T one at a time. Unlike GetRange, string is supported here.
        /// </summary>
        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null))
            {
                if (typeof(T) == typeof(string))
                {
                    List<string> castEnumRange = new List<string>();
                    if (this._proxyCallback.GetStructEnumRange(this._parameterStructVariable.UniqueId, ref castEnumRange, this._readAccessMode, ref aliasIndex))
                    {
                        enumRange.AddRange(castEnumRange.Select((d) => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(double))
                {
                    List<double> castEnumRange = new List<double>();
                    if (this._proxyCallback.GetStructEnumRange(this._parameterStructVariable.UniqueId, ref castEnumRange, this._readAccessMode, ref aliasIndex))
                    {
                        enumRange.AddRange(castEnumRange.Select((d) => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(long))
                {
                    List<long> castEnumRange = new List<long>();
                    if (this._proxyCallback.GetStructEnumRange(this._parameterStructVariable.UniqueId, ref castEnumRange, this._readAccessMode, ref aliasIndex))
                    {
                        enumRange.AddRange(castEnumRange.Select((d) => (T)(object)d));
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(ulong))
                {
                    List<ulong> castEnumRange = new List<ulong>();
                    if (this._proxyCallback.GetStructEnumRange(this._parameterStructVariable.UniqueId, ref castEnumRange, this._readAccessMode, ref aliasIndex))
                    {
                        enumRange.AddRange(castEnumRange.Select((d) => (T)(object)d));
                        result = true;
                    }
                }
            }

            return result;
        }

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        /// <summary>
        /// Unknown when no struct variable is set.
        /// </summary>
        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat defaultValueFormat = ValueFormat.Unknown;
                if (this._parameterStructVariable != null)
                {
                    defaultValueFormat = this._parameterStructVariable.DefaultValueFormat;
                }
                return defaultValueFormat;
            }
        }

        public uint DecimalPlaces
        {
            get
            {
                uint decimalPlaces = 0;
                if (this._parameterStructVariable != null)
                {
                    decimalPlaces = this._parameterStructVariable.DecimalPlaces;
                }
                return decimalPlaces;
            }
        }

        public bool GetValue(ref byte[] value)
        {
            return false;
        }

        /// <summary>
        /// Both steps must succeed, in this order: first the callback read with the current read
        /// mode, then the struct variable's formatted GetValue, whose result becomes the final
        /// result.
        /// </summary>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null) && this._proxyCallback.ReadValue(ref value, ref unit, format, this._readAccessMode, ref aliasIndex))
            {
                result = this._parameterStructVariable.GetValue(ref value, ref unit, format);
            }

            return result;
        }

        /// <summary>
        /// The typed callback read fills a local, which is copied into value. Then the struct
        /// variable's GetValue&lt;T&gt; runs with that value and unit, and its result is final, so
        /// a successful read can still return false. An unsupported T skips both steps.
        /// </summary>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null))
            {
                if (typeof(T) == typeof(double))
                {
                    double castValue = 0;
                    if (this._proxyCallback.ReadValue(ref castValue, ref unit, this._readAccessMode, ref aliasIndex))
                    {
                        value = (T)(object)castValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(long))
                {
                    long castValue = 0;
                    if (this._proxyCallback.ReadValue(ref castValue, ref unit, this._readAccessMode, ref aliasIndex))
                    {
                        value = (T)(object)castValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(ulong))
                {
                    ulong castValue = 0;
                    if (this._proxyCallback.ReadValue(ref castValue, ref unit, this._readAccessMode, ref aliasIndex))
                    {
                        value = (T)(object)castValue;
                        result = true;
                    }
                }

                // Reached with result true only after a supported T gave a successful callback
                // read.
                if (result)
                {
                    result = this._parameterStructVariable.GetValue<T>(ref value, ref unit);
                }
            }

            return result;
        }

        /// <summary>
        /// Changes one variable by rewriting the whole entry. Each condition runs only if the ones
        /// before it succeeded: read the entry online into lValue, set the new value on the struct
        /// variable, let the entry give its value as a long in lValue, then write lValue online.
        /// The alias index filled by the read is passed on to the write. Any failed step skips the
        /// write and returns false.
        /// </summary>
        public bool SetValue<T>(T value)
        {
            bool result = false;
            uint idx = 0;
            long lValue = 0;
            string unit = string.Empty;

            if ((this._proxyCallback != null) && (this._parameterEntry != null) && (this._parameterStructVariable != null) && this._proxyCallback.ReadValue(ref lValue, ref unit, this.ConvertToReadAccess(WriteOnlineAccessMode), ref idx) && this._parameterStructVariable.SetValue<T>(value) && this._parameterEntry.GetValue<long>(ref lValue, ref unit))
            {
                result = this._proxyCallback.WriteValue(lValue, WriteOnlineAccessMode,ref idx);
            }

            return result;
        }

        public bool GetValueDescription(string value, ref string description)
        {
            return true;
        }

        public bool GetValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        /// <summary>
        /// The string counterpart of SetValue&lt;T&gt;, with the same order of read, set, convert
        /// and write. Turning the text into a value is left to the struct variable.
        /// </summary>
        public bool SetValue(string value)
        {
            bool result = false;
            uint idx = 0;
            long lValue = 0;
            string unit = string.Empty;

            if ((this._proxyCallback != null) && (this._parameterEntry != null) && (this._parameterStructVariable != null) && this._proxyCallback.ReadValue(ref lValue, ref unit, this.ConvertToReadAccess(WriteOnlineAccessMode), ref idx) && this._parameterStructVariable.SetValue(value) && this._parameterEntry.GetValue<long>(ref lValue, ref unit))
            {
                result = this._proxyCallback.WriteValue(lValue, WriteOnlineAccessMode, ref idx);
            }

            return result;
        }

        /// <summary>
        /// Both branches give Online, so any write mode maps to an online read.
        /// </summary>
        private ReadAccessMode ConvertToReadAccess(WriteAccessMode writeAccessMode)
        {
            ReadAccessMode readAccessMode = ReadAccessMode.Online;
            if (writeAccessMode == WriteAccessMode.Online)
            {
                readAccessMode = ReadAccessMode.Online;
            }
            return readAccessMode;
        }

        /// <summary>
        /// Default values come from the struct variable alone, with no callback read, so this works
        /// even when no callback is set.
        /// </summary>
        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            bool result = false;

            if (this._parameterStructVariable != null)
            {
                result = this._parameterStructVariable.GetDefaultValue(ref value, ref unit, format);
            }

            return result;
        }

        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            bool result = false;

            if (this._parameterStructVariable != null)
            {
                result = this._parameterStructVariable.GetDefaultValue<T>(ref value, ref unit);
            }

            return result;
        }

        /// <summary>
        /// Gets the default as a long through GetDefaultValue&lt;long&gt;, then follows the same
        /// read, set, convert and write order as SetValue&lt;T&gt;. A default that cannot be read
        /// as a long stops the chain before anything is read or written.
        /// </summary>
        public bool SetDefaultValue()
        {
            bool result = false;
            uint idx = 0;
            long lValue = 0;
            long defaultValue = 0;
            string unit = string.Empty;

            if ((this._proxyCallback != null) && (this._parameterEntry != null) && (this._parameterStructVariable != null) && this.GetDefaultValue<long>(ref defaultValue, ref unit) && this._proxyCallback.ReadValue(ref lValue, ref unit, this.ConvertToReadAccess(WriteOnlineAccessMode), ref idx) && this._parameterStructVariable.SetValue<long>(defaultValue) && this._parameterEntry.GetValue<long>(ref lValue, ref unit))
            {
                result = this._proxyCallback.WriteValue(lValue, WriteOnlineAccessMode, ref idx);
            }

            return result;
        }

        /// <summary>
        /// Only long and ulong are served. A double or any other T returns false and leaves value
        /// as passed.
        /// </summary>
        public bool GetRawValue<T>(ref T value)
        {
            bool result = false;
            uint aliasIndex = 0;

            if ((this._proxyCallback != null) && (this._parameterStructVariable != null))
            {
                if (typeof(T) == typeof(long))
                {
                    long castValue = 0;
                    if (this._proxyCallback.ReadRawValue(ref castValue, this._readAccessMode, ref aliasIndex))
                    {
                        value = (T)(object)castValue;
                        result = true;
                    }
                }
                else if (typeof(T) == typeof(ulong))
                {
                    ulong castValue = 0;
                    if (this._proxyCallback.ReadRawValue(ref castValue, this._readAccessMode, ref aliasIndex))
                    {
                        value = (T)(object)castValue;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null rather than a default object when no struct variable is set, so callers must check
        /// for it.
        /// </summary>
        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                ParameterSpinnerMode spinnerMode = null;
                if (this._parameterStructVariable != null)
                {
                    spinnerMode = this._parameterStructVariable.SpinnerMode;
                }
                return spinnerMode;
            }
        }

        public string TooltipText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Both events are raised only through OnChanged and OnRangeChanged.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        /// <summary>
        /// Compares against the combined id. When the entry or the variable is missing, UniqueId is
        /// empty, so an empty argument matches.
        /// </summary>
        public bool IsEqual(string uniqueId)
        {
            return uniqueId == this.UniqueId;
        }

        /// <summary>
        /// The sender is this proxy, but the event data carries the struct variable rather than
        /// this wrapper. The handler is copied to a local first, so a concurrent unsubscribe cannot
        /// null it between test and call.
        /// </summary>
        public virtual void OnChanged()
        {
            EventHandler<GenericEventArgs<IParameterModel>> handler = this.Changed;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<IParameterModel>(this._parameterStructVariable));
            }
        }

        /// <summary>
        /// Raised the same way as Changed, with the struct variable as payload.
        /// </summary>
        public virtual void OnRangeChanged()
        {
            EventHandler<GenericEventArgs<IParameterModel>> handler = this.RangeChanged;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<IParameterModel>(this._parameterStructVariable));
            }
        }
    }
}
