/*
 * Adapts one analyzer command parameter to IParameterModel so a generic parameter editor can edit
 * it. The constructor copies the parameter's bytes into ModelValue, padded to the declared length.
 * Reads decode ModelValue as an integer through BitConverter, sign-extended for signed types, or
 * as a double for floats. Writes encode the value, cut or pad it to ModelValue's length, replace
 * the buffer and raise Changed. Range queries derive their limits from the byte size, and members
 * that have no meaning here return fixed values or false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes
{
    /// <summary>
    /// Parameter model of one input parameter of a command in the parameters dialog. The edited
    /// value is kept in ModelValue (little endian, the parameter's length) until the command is
    /// built from it.
    /// </summary>
    public class CommandParameterEntry : IParameterModel
    {
        private readonly AnalyzerParameterViewModel _parameter;

        public CommandParameterEntry(AnalyzerParameterViewModel parameter, ValueFormat valueFormat)
        {
            _parameter = parameter;
            DefaultValueFormat = valueFormat;
            // A null value counts as empty, so the buffer becomes all zeros of the parameter's
            // length.
            var value = parameter.Value ?? new byte[0];
            // The buffer takes the larger of the declared length and the value's length, so a
            // longer value is not cut here. For example, a Length of 4 with a 2-byte value gives 4
            // bytes whose upper two are zero.
            ModelValue = new byte[Math.Max(parameter.Length, (uint)value.Length)];
            Array.Copy(value, ModelValue, value.Length);
        }

        public byte[] ModelValue { get; private set; }

        public bool IsBoolean => _parameter.DataType == AnalyzerObjectDataType.Boolean;

        public string UniqueId => _parameter.Name;
        public string Label => _parameter.Name;
        /// <summary>
        /// Index and subindex are fixed at zero and access is always read/write; whether the value
        /// can be edited comes from IsWritable instead.
        /// </summary>
        public ushort Index => 0;
        public byte SubIndex => 0;
        public AccessType AccessType => AccessType.ReadWrite;
        public string AccessTypeLabel => AccessType.ToString();
        public bool IsWritable => _parameter.IsEditable;
        public bool IsReadable => true;
        public bool IsSupported => true;
        public bool IsPersistent => false;
        public bool IsVisible => _parameter.IsVisible;
        public bool IsUserLevelAvailable(string userLevel) => true;

        public DataType DataType
        {
            get
            {
                switch (_parameter.DataType)
                {
                    case AnalyzerObjectDataType.Boolean: return DataType.Boolean;
                    case AnalyzerObjectDataType.Int8: return DataType.Int8;
                    case AnalyzerObjectDataType.Int16: return DataType.Int16;
                    case AnalyzerObjectDataType.Int32: return DataType.Int32;
                    case AnalyzerObjectDataType.Int64: return DataType.Int64;
                    case AnalyzerObjectDataType.Uint8: return DataType.UInt8;
                    case AnalyzerObjectDataType.Uint16: return DataType.UInt16;
                    case AnalyzerObjectDataType.Uint32: return DataType.UInt32;
                    case AnalyzerObjectDataType.Uint64: return DataType.UInt64;
                    case AnalyzerObjectDataType.Float: return DataType.Float;
                    case AnalyzerObjectDataType.String: return DataType.String;
                    case AnalyzerObjectDataType.Domain: return DataType.Domain;
                    // A memory block is presented as an array; any type not listed maps to
                    // Unknown.
                    case AnalyzerObjectDataType.MemoryBlock: return DataType.Array;
                    default: return DataType.Unknown;
                }
            }
        }

        public string DataTypeLabel => _parameter.DataType.ToString();
        /// <summary>
        /// Size follows the buffer rather than the declared length; a zero-length buffer becomes 8
        /// bytes after its first write.
        /// </summary>
        public uint SizeInBytes => (uint)ModelValue.Length;
        public uint SizeInBits => SizeInBytes * 8;
        public string BitInfo => string.Empty;
        public string TooltipText => Label;
        public ParameterSpinnerMode SpinnerMode => null;
        public ValueFormat DefaultValueFormat { get; set; }
        public uint DecimalPlaces => 0;

        /// <summary>
        /// Only the Int types count as signed; every other type is read without sign extension.
        /// </summary>
        private bool IsSigned => DataType == DataType.Int8 || DataType == DataType.Int16 || DataType == DataType.Int32 || DataType == DataType.Int64;

        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            // Buffers longer than 8 bytes are capped at 64 bits for the range.
            var bits = (int)Math.Min(SizeInBits, 64);
            // Floats and empty buffers report no range.
            if (bits == 0 || DataType == DataType.Float)
            {
                return false;
            }
            if (typeof(T) == typeof(long))
            {
                // For a signed 2-byte value, bits is 16, giving -32768 to 32767; unsigned gives 0
                // to 65535. At 64 bits the type limits are used directly because in C# 1L << 64
                // wraps to 1.
                minValue = (T)(object)(IsSigned ? (bits == 64 ? long.MinValue : -(1L << (bits - 1))) : 0L);
                maxValue = (T)(object)(bits == 64 ? long.MaxValue : (IsSigned ? (1L << (bits - 1)) - 1 : (1L << bits) - 1));
                return true;
            }
            if (typeof(T) == typeof(ulong))
            {
                minValue = (T)(object)0UL;
                // The ulong range ignores IsSigned and covers the raw bit pattern, so 8 bits give
                // 0 to 255 whatever the sign.
                maxValue = (T)(object)(bits == 64 ? ulong.MaxValue : (1UL << bits) - 1);
                return true;
            }
            // Any other T, such as double, leaves both references untouched and returns false.
            return false;
        }

        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            // The message references are left unchanged; only the numeric limits are filled.
            return GetRange(ref minValue, ref maxValue);
        }

        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            // Only booleans offer a choice list, and only when asked for long values, giving 0 and
            // 1.
            if (!IsBoolean || typeof(T) != typeof(long))
            {
                return false;
            }
            enumRange = new List<T> { (T)(object)0L, (T)(object)1L };
            return true;
        }

        public bool GetValue(ref byte[] value)
        {
            // A copy is returned, so changes by the caller do not reach ModelValue without going
            // through SetValue and Changed.
            value = (byte[])ModelValue.Clone();
            return true;
        }

        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            // A float needs at least 8 bytes to be read as a double; a shorter float buffer falls
            // through to the integer branches. The unit is never set.
            if (DataType == DataType.Float && ModelValue.Length >= 8)
            {
                value = BitConverter.ToDouble(ModelValue, 0).ToString(CultureInfo.InvariantCulture);
            }
            else if (format == ValueFormat.Hex)
            {
                // Hex shows the raw unsigned pattern, so an Int8 holding -1 shows 0xFF, while
                // decimal shows -1.
                value = "0x" + ToUInt64().ToString("X");
            }
            else
            {
                value = IsSigned ? ToInt64().ToString(CultureInfo.InvariantCulture) : ToUInt64().ToString(CultureInfo.InvariantCulture);
            }
            return true;
        }

        public bool GetValue<T>(ref T value, ref string unit)
        {
            if (typeof(T) == typeof(long))
            {
                value = (T)(object)ToInt64();
            }
            else if (typeof(T) == typeof(ulong))
            {
                value = (T)(object)ToUInt64();
            }
            else if (typeof(T) == typeof(double))
            {
                // For double, a non-float type or a short float buffer yields the signed integer
                // reading converted to double.
                value = (T)(object)(DataType == DataType.Float && ModelValue.Length >= 8 ? BitConverter.ToDouble(ModelValue, 0) : ToInt64());
            }
            else
            {
                return false;
            }
            return true;
        }

        public bool GetRawValue<T>(ref T value)
        {
            var unit = string.Empty;
            // Raw and formatted readings are the same here, and the unit is discarded.
            return GetValue(ref value, ref unit);
        }

        public bool SetValue(string value)
        {
            if (value == null)
            {
                return false;
            }
            var text = value.Trim();
            // A 0x prefix is parsed as hex for every type and written through the ulong path; for
            // a Float parameter this stores integer bytes, not a double.
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return ulong.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var hex) && SetValue(hex);
            }
            if (DataType == DataType.Float)
            {
                // Float text is parsed with the invariant culture, so the decimal separator is a
                // point.
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) && SetValue(number);
            }
            // Other types take a signed decimal integer. For example, "300" on a 1-byte parameter
            // keeps only the first of the eight bytes, which is 0x2C on a little-endian machine.
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer) && SetValue(integer);
        }

        public bool SetValue<T>(T value)
        {
            byte[] bytes;
            if (typeof(T) == typeof(double) && DataType == DataType.Float)
            {
                // Only a double written to a Float parameter keeps its IEEE bits. A double for any
                // other type goes through Convert.ToInt64, which rounds to the nearest integer,
                // ties to even, so 2.5 becomes 2.
                bytes = BitConverter.GetBytes((double)(object)value);
            }
            else if (typeof(T) == typeof(long) || typeof(T) == typeof(ulong) || typeof(T) == typeof(double))
            {
                bytes = BitConverter.GetBytes(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else
            {
                // Any other T, such as int or string, is refused without raising Changed.
                return false;
            }
            // An empty buffer takes all 8 bytes; otherwise the existing length is kept by cutting
            // high bytes or padding with zeros. For example, a 4-byte Float buffer receiving a
            // double keeps only the first 4 bytes.
            var length = ModelValue.Length == 0 ? bytes.Length : ModelValue.Length;
            var newValue = new byte[length];
            Array.Copy(bytes, newValue, Math.Min(length, bytes.Length));
            ModelValue = newValue;
            // Changed fires after ModelValue is replaced, so handlers read the new value.
            Changed?.Invoke(this, new GenericEventArgs<IParameterModel>(this));
            return true;
        }

        /// <summary>
        /// No descriptions, defaults or enum variables are given for these parameters, so these
        /// queries return false.
        /// </summary>
        public bool GetValueDescription(string value, ref string description) => false;

        public bool GetValueDescription<T>(T value, ref string description) => false;

        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format) => false;

        public bool GetDefaultValue<T>(ref T value, ref string unit) => false;

        public bool SetDefaultValue() => false;

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId) => false;

        private ulong ToUInt64()
        {
            var bytes = new byte[8];
            Array.Copy(ModelValue, bytes, Math.Min(8, ModelValue.Length));
            return BitConverter.ToUInt64(bytes, 0);
        }

        private long ToInt64()
        {
            var bits = (int)Math.Min(SizeInBits, 64);
            var value = (long)ToUInt64();
            // Sign extension by shifting: a signed 16-bit buffer holding 0xFFFE is shifted left 48
            // and then arithmetically right 48, giving -2. Unsigned types and full 64-bit values
            // are returned as read.
            return IsSigned && bits > 0 && bits < 64 ? (value << (64 - bits)) >> (64 - bits) : value;
        }
    }
}
