/*
 * Keeps a single double in memory behind IParameterModel, with bounds that default to the range of
 * long. Writes are rounded to DecimalPlaces and checked against the bounds before they replace the
 * value and raise Changed. Reads convert the stored double to the caller's type or format it as
 * decimal or hex text. Most other members answer with fixed values or false. Setting a bound
 * raises RangeChanged but leaves a current value that is now outside it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.Common
{
    /// <summary>
    ///     A number held by the view itself, not by the device, for a parameter control. With no
    ///     decimal places it is an integer. Changed is raised when the value changes, RangeChanged
    ///     when a bound is set; a value outside the bounds is refused.
    /// </summary>
    public class DecimalParameterModel : IParameterModel
    {
        private double _value;
        /// <summary>
        /// The default bounds are long.MinValue and long.MaxValue stored as doubles, so only
        /// extreme values are refused until a bound is set.
        /// </summary>
        private double _minValue = long.MinValue;
        private double _maxValue = long.MaxValue;

        public string UniqueId => string.Empty;
        public string Label => string.Empty;
        public ushort Index => 0;
        public byte SubIndex => 0;
        public AccessType AccessType => AccessType.ReadWrite;
        public string AccessTypeLabel => string.Empty;
        public bool IsWritable => true;
        public bool IsReadable => true;
        public bool IsSupported => true;
        public bool IsPersistent => false;
        public bool IsVisible => true;
        /// <summary>
        /// With 0 decimal places the type is Int64; with 1 or more it is Float.
        /// </summary>
        public DataType DataType => DecimalPlaces > 0 ? DataType.Float : DataType.Int64;
        public string DataTypeLabel => string.Empty;
        /// <summary>
        /// Both sizes describe the stored double: 8 bytes, 64 bits.
        /// </summary>
        public uint SizeInBytes => sizeof(double);
        public uint SizeInBits => 8 * sizeof(double);
        public string BitInfo => string.Empty;
        public string TooltipText => string.Empty;
        public ParameterSpinnerMode SpinnerMode => null;
        public ValueFormat DefaultValueFormat { get; set; } = ValueFormat.Dec;
        public uint DecimalPlaces { get; set; }
        public string Unit { get; set; } = string.Empty;

        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        public bool IsUserLevelAvailable(string userLevel)
        {
            return true;
        }

        public void SetMinValue<T>(T value)
        {
            // Any IConvertible is accepted and converted with the invariant culture. Nothing
            // checks it against the other bound or the current value.
            _minValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            RangeChanged?.Invoke(this, new GenericEventArgs<IParameterModel>(this));
        }

        public void SetMaxValue<T>(T value)
        {
            _maxValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            RangeChanged?.Invoke(this, new GenericEventArgs<IParameterModel>(this));
        }

        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            // T must be able to hold both bounds, or Convert.ChangeType throws OverflowException;
            // int with the default long-range bounds is such a case.
            minValue = ConvertTo<T>(_minValue);
            maxValue = ConvertTo<T>(_maxValue);
            return true;
        }

        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            // The messages use DefaultValueFormat: a minimum of 0.5 with 2 decimal places reads
            // "0.50", with the current culture's separator.
            minMessage = Format(_minValue, DefaultValueFormat);
            maxMessage = Format(_maxValue, DefaultValueFormat);
            return GetRange(ref minValue, ref maxValue);
        }

        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            return false;
        }

        public bool GetValue(ref byte[] value)
        {
            // Returns the 8 bytes of the double in the machine's byte order, as BitConverter lays
            // them out.
            value = BitConverter.GetBytes(_value);
            return true;
        }

        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            value = Format(_value, format);
            unit = Unit;
            return true;
        }

        public bool GetValue<T>(ref T value, ref string unit)
        {
            value = ConvertTo<T>(_value);
            unit = Unit;
            return true;
        }

        public bool GetRawValue<T>(ref T value)
        {
            value = ConvertTo<T>(_value);
            return true;
        }

        /// <summary>
        ///     Reads text as the user typed it: hexadecimal in the Hex format, else a number of the
        ///     current culture.
        /// </summary>
        public bool SetValue(string value)
        {
            if (DefaultValueFormat == ValueFormat.Hex)
            {
                // Hex text such as "1F" parses to 31 before the checked write. Text that fails to
                // parse returns false and leaves the value unchanged.
                return long.TryParse(value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out var hexValue) && SetValue(hexValue);
            }
            // The text is read in the current culture, so a German user types 1,5 for one and a
            // half.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var number) && SetValue(number);
        }

        public bool SetValue<T>(T value)
        {
            // Rounding away from zero comes before the bound check. With 0 places, 2.5 becomes 3
            // and -2.5 becomes -3, and 10.4 passes a maximum of 10 because it rounds to 10.
            var number = Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), (int)DecimalPlaces, MidpointRounding.AwayFromZero);
            if (number < _minValue || number > _maxValue)
            {
                return false;
            }
            // Writing the same value returns true without raising Changed.
            if (number != _value)
            {
                _value = number;
                Changed?.Invoke(this, new GenericEventArgs<IParameterModel>(this));
            }
            return true;
        }

        public bool GetValueDescription(string value, ref string description)
        {
            return false;
        }

        public bool GetValueDescription<T>(T value, ref string description)
        {
            return false;
        }

        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            return false;
        }

        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            return false;
        }

        public bool SetDefaultValue()
        {
            return false;
        }

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        private static T ConvertTo<T>(double value)
        {
            // Integer targets use Convert's rounding to even, so a stored 2.5 read as int gives 2.
            // Out-of-range values throw.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private string Format(double value, ValueFormat format)
        {
            // Hex truncates toward zero through the long cast, so 31.7 gives "1F" and -1 gives
            // "FFFFFFFFFFFFFFFF". Otherwise the text shows exactly DecimalPlaces digits.
            return format == ValueFormat.Hex
                ? ((long)value).ToString("X", CultureInfo.CurrentCulture)
                : value.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture);
        }
    }
}
