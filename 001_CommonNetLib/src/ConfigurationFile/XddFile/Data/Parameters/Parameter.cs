/*
 * Holds one parameter read from the device description and answers value, unit and range queries,
 * either for the parameter itself or for one of its structure variables, chosen by a variable
 * unique id where null means the parameter itself. Every read goes through ReadValue, which
 * prefers a set value over a default, and then through TryConvert, which turns the text into the
 * type asked for. Setters first pass IsAccepted, which checks numbers against the enumeration list
 * or the range, and only then store the text and raise the matching event. The Init methods
 * overwrite id, subindex and labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Parameter.Events;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    /// <summary>
    /// One parameter of the device description. Its value is kept as text: the actual value once
    /// set, else the default value. Values, units and ranges of a structure variable are the
    /// entries whose structure variable reference names that variable; the parameter's own are
    /// those without one. Units and allowed values given by reference count as the parameter's
    /// own once the references are resolved. Numbers with a "0x" or "#x" prefix are read as
    /// hexadecimal, in the bit width of the parameter's own data type or of its enumeration's.
    /// </summary>
    public class Parameter : IParameterEntry, IDataElement
    {
        #region Fields
        /// <summary>
        /// Values set for structure variables, keyed by variable unique id; a variable missing here
        /// falls back to its default. Each clone gets its own copy of this dictionary.
        /// </summary>
        private Dictionary<string, string> _structValues = new Dictionary<string, string>();
        #endregion

        #region Life-cycle
        /// <summary>
        /// Stores every argument as given, without copying or checking. The label, default, unit
        /// and allowed-value lists and their reference lists are enumerated by the queries, so they
        /// must not be null; pass empty lists instead.
        /// </summary>
        public Parameter(string uniqueId, bool debugOnly, ushort index, byte subIndex, List<ILabel> labels, List<ILabel> descriptions,
            IDataType dataType, IDataElementReference dataTypeReference, IDataElementReference flagsReference, int objectFlags,
            List<IDefaultValue> defaultValues, string actualValue, List<IUnit> units, List<IDataElementReference> unitReferences,
            List<IDataElementReference> physicalQuantityReferences, List<IAllowedValues> allowedValues,
            List<IDataElementReference> allowedValueReferences, IConditionalSupport conditionalSupport,
            IDataElementReference conditionalSupportReference, IUserLevels userLevels, DisplayFormat displayFormat, ISpinnerMode spinnerMode)
        {
            UniqueId = uniqueId;
            DebugOnly = debugOnly;
            Index = index;
            SubIndex = subIndex;
            Labels = labels;
            Descriptions = descriptions;
            DataType = dataType;
            DataTypeReference = dataTypeReference;
            FlagsReference = flagsReference;
            ObjectFlags = objectFlags;
            DefaultValues = defaultValues;
            ActualValue = actualValue;
            Units = units;
            UnitReferences = unitReferences;
            PhysicalQuantityReferences = physicalQuantityReferences;
            AllowedValues = allowedValues;
            AllowedValueReferences = allowedValueReferences;
            ConditionalSupport = conditionalSupport;
            ConditionalSupportReference = conditionalSupportReference;
            UserLevels = userLevels;
            DisplayFormat = displayFormat;
            SpinnerMode = spinnerMode;
        }
        #endregion

        #region Events
        /// <summary>
        /// ValueChanged follows a successful SetValue, and StructValueChanged a successful
        /// SetStructValue; each carries this parameter.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ValueChanged;
        public event EventHandler<ParameterRangeChangedEventArgs> RangeChanged;
        public event EventHandler<ParameterStructValueChangedEventArgs> StructValueChanged;
        public event EventHandler<ParameterStructRangeChangedEventArgs> StructRangeChanged;
        #endregion

        #region Properties
        public string UniqueId { get; private set; }
        public ushort Index { get; }
        public byte SubIndex { get; private set; }
        public List<ILabel> Labels { get; private set; }
        public bool DebugOnly { get; }
        public List<ILabel> Descriptions { get; }
        public IDataType DataType { get; }
        public IDataElementReference DataTypeReference { get; }
        public IDataElementReference FlagsReference { get; }
        public int ObjectFlags { get; }
        public List<IDefaultValue> DefaultValues { get; }
        /// <summary>
        /// Null or empty means no value has been set, and reads then fall back to the defaults.
        /// </summary>
        public string ActualValue { get; private set; }
        public List<IUnit> Units { get; }
        public List<IDataElementReference> UnitReferences { get; }
        public List<IDataElementReference> PhysicalQuantityReferences { get; }
        public List<IAllowedValues> AllowedValues { get; }
        public List<IDataElementReference> AllowedValueReferences { get; }
        public IConditionalSupport ConditionalSupport { get; }
        public IDataElementReference ConditionalSupportReference { get; }
        public IUserLevels UserLevels { get; }
        public DisplayFormat DisplayFormat { get; }
        public ISpinnerMode SpinnerMode { get; }
        #endregion

        #region Methods
        /// <summary>
        /// The copy shares the parsed constraints, which are not changed after parsing, and has
        /// its own values and no event subscribers.
        /// </summary>
        public IParameterEntry Clone()
        {
            // MemberwiseClone copies every field, including the event delegates and the dictionary
            // reference. The next lines give the copy its own dictionary and drop the subscribers;
            // without them, a set on the copy would change the original's structure values or
            // notify its handlers.
            var parameter = (Parameter)MemberwiseClone();
            parameter._structValues = new Dictionary<string, string>(_structValues);
            parameter.ValueChanged = null;
            parameter.RangeChanged = null;
            parameter.StructValueChanged = null;
            parameter.StructRangeChanged = null;
            return parameter;
        }

        IDataElement IDataElement.Clone()
        {
            return (IDataElement)Clone();
        }

        /// <summary>
        /// Numbers are compared as numbers, so "0x000F" equals "15"; other text as it is.
        /// </summary>
        public bool IsValueEqual(IParameterEntry parameter)
        {
            // The other parameter must yield a text value first; if it has none, the result is
            // false.
            if (parameter == null || !parameter.GetValue(out string value, out _))
            {
                return false;
            }
            var ownValue = ReadValue(null);
            // Both sides compare as doubles when both read as numbers, else the texts compare
            // exactly. Example: "0x000F" and "15" both become 15.0 and match, while "abc" and
            // "ABC" do not.
            return parameter.GetValue(out double number, out _) && TryConvert(ownValue, out double ownNumber) ? number == ownNumber : value == ownValue;
        }

        public bool IsValueEqual<T>(T value)
        {
            // If the own value cannot be read as T, the result is false even when value is
            // default(T).
            return GetValue(out T ownValue, out _) && EqualityComparer<T>.Default.Equals(ownValue, value);
        }

        public bool GetValue<T>(out T value, out string unit)
        {
            return GetStructValue(null, out value, out unit);
        }

        public bool SetValue<T>(T value)
        {
            // Invariant culture keeps a decimal point, so 2.5 is stored as "2.5" on any machine
            // and reads back through TryConvert, which also parses invariantly.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            // A rejected value leaves ActualValue and the subscribers untouched and returns false.
            var result = IsAccepted(null, text);
            if (result)
            {
                ActualValue = text;
                ValueChanged?.Invoke(this, new ParameterValueChangedEventArgs(this));
            }
            return result;
        }

        public bool GetStructValue<T>(string variableUniqueId, out T value, out string unit)
        {
            // The unit is read even when the conversion fails, and it is empty rather than null
            // when no unit matches.
            unit = ReadUnit(variableUniqueId);
            return TryConvert(ReadValue(variableUniqueId), out value);
        }

        public bool SetStructValue<T>(string variableUniqueId, T value)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Only structure values change here, never ActualValue. variableUniqueId must not be
            // null: a null id that passes IsAccepted makes the dictionary throw
            // ArgumentNullException.
            var result = IsAccepted(variableUniqueId, text);
            if (result)
            {
                _structValues[variableUniqueId] = text;
                StructValueChanged?.Invoke(this, new ParameterStructValueChangedEventArgs(this, variableUniqueId));
            }
            return result;
        }

        /// <summary>
        /// The messages are the bounds themselves.
        /// </summary>
        public bool GetRange<T>(out T minValue, out T maxValue, out T minMessage, out T maxMessage)
        {
            return GetStructRange(null, out minValue, out maxValue, out minMessage, out maxMessage);
        }

        public bool GetEnumRange<T>(out List<T> enumRange)
        {
            return GetStructEnumRange(null, out enumRange);
        }

        public bool GetStructRange<T>(string variableUniqueId, out T minValue, out T maxValue, out T minMessage, out T maxMessage)
        {
            // The outs start as default(T). When the maximum fails to convert, minValue may still
            // hold a converted number, so trust the outs only when the result is true.
            minValue = maxValue = default;
            // Only the first allowed-values entry that has a range counts, and within it only the
            // first minimum and the first maximum.
            var range = GetAllowedValues(variableUniqueId).Select(x => x.ValueRange).FirstOrDefault(x => x != null);
            var result = range != null && range.MinValues.Any() && range.MaxValues.Any() &&
                         TryConvert(range.MinValues[0].Content, out minValue) && TryConvert(range.MaxValues[0].Content, out maxValue);
            minMessage = minValue;
            maxMessage = maxValue;
            return result;
        }

        /// <summary>
        /// The allowed values that are listed one by one or as enumeration entries, else the
        /// entries of the enumeration the data type reference resolves to.
        /// </summary>
        public bool GetStructEnumRange<T>(string variableUniqueId, out List<T> enumRange)
        {
            // Listed entries come first, then references that resolve to enumeration entries;
            // OfType skips a reference whose Object is null or of another type. An entry with a
            // null Value gives null content, which fails conversion below.
            var contents = GetAllowedValues(variableUniqueId).SelectMany(x => x.ValueEntries.Select(entry => entry.Content)
                .Concat(x.EnumerationEntryReferences.Select(reference => reference.Object).OfType<IEnumerationEntry>().Select(entry => entry.Value?.Content))).ToList();
            // The enumeration behind the data type reference is a fallback for the parameter
            // itself only; structure variables get none.
            if (!contents.Any() && variableUniqueId == null && DataTypeReference?.Object is IEnumeration enumeration)
            {
                contents = enumeration.Entries.Select(x => x.Value?.Content).ToList();
            }

            enumRange = new List<T>();
            foreach (var content in contents)
            {
                // One entry that fails to convert makes the whole call fail, and enumRange then
                // holds only the entries before it. Example: contents "1", "x", "3" read as int
                // give false with enumRange [1].
                if (!TryConvert(content, out T value))
                {
                    return false;
                }
                enumRange.Add(value);
            }
            // An empty list means no enumeration, which IsAccepted reads as a cue to check the
            // range instead.
            return enumRange.Any();
        }

        public void InitUniqueId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public void InitSubIndex(byte subIndex)
        {
            SubIndex = subIndex;
        }

        public void InitLabelSuffix(string suffix)
        {
            // Builds new Label objects and a new list, so a clone sharing the old list keeps its
            // text. Example: "Speed" with suffix " 1" becomes "Speed 1" in each language.
            Labels = Labels.Select(x => (ILabel)new Label(x.Content + suffix, x.Language)).ToList();
        }
        #endregion

        #region Private Methods
        private static string VariableId(IDataElementReference structureVariableReference)
        {
            // Maps a missing reference to null, so entries without a structure variable match the
            // parameter itself, whose variable id is null.
            return structureVariableReference?.UniqueId;
        }

        private IEnumerable<IAllowedValues> GetAllowedValues(string variableUniqueId)
        {
            // Listed entries come first, then resolved references; a reference whose Object is not
            // an IAllowedValues is skipped. Ids are compared as strings, so null selects the
            // entries that have no structure variable reference.
            return AllowedValues.Concat(AllowedValueReferences.Select(x => x.Object).OfType<IAllowedValues>())
                .Where(x => VariableId(x.StructureVariableReference) == variableUniqueId);
        }

        private string ReadValue(string variableUniqueId)
        {
            // An empty ActualValue counts as unset, so storing an empty string through SetValue
            // makes reads return the default again.
            if (variableUniqueId == null && !string.IsNullOrEmpty(ActualValue))
            {
                return ActualValue;
            }
            // For a variable, a set value wins over its default even when it is empty.
            if (variableUniqueId != null && _structValues.TryGetValue(variableUniqueId, out var value))
            {
                return value;
            }
            // A default taken from an enumeration entry or another parameter is that entry's or
            // parameter's value.
            var defaultValue = DefaultValues.FirstOrDefault(x => VariableId((x.Value as IParameterValue)?.StructureVariableReference) == variableUniqueId);
            // Only the first default whose value names this variable is used; a default whose
            // Value is not an IParameterValue counts as having no variable and so belongs to the
            // parameter itself. The referenced parameter is asked even when the default has its
            // own text.
            string referencedValue = null;
            (defaultValue?.ParameterReference?.Object as IParameterEntry)?.GetValue(out referencedValue, out _);
            // Precedence: the default's own text, then the referenced enumeration entry's value,
            // then the referenced parameter's value. Null when there is none, which TryConvert
            // treats as failure.
            return defaultValue?.Value?.Content ?? (defaultValue?.EnumerationEntryReference?.Object as IEnumerationEntry)?.Value?.Content ?? referencedValue;
        }

        private string ReadUnit(string variableUniqueId)
        {
            // The first matching unit wins, with listed units before referenced ones, and only its
            // first label is used, in whatever language that label has.
            return Units.Concat(UnitReferences.Select(x => x.Object).OfType<IUnit>())
                .FirstOrDefault(x => VariableId(x.StructureVariableReference) == variableUniqueId)?.Labels.FirstOrDefault()?.Content ?? string.Empty;
        }

        /// <summary>
        /// A number must be one of the listed values, or lie within the range; text that is no
        /// number is taken as it is.
        /// </summary>
        private bool IsAccepted(string variableUniqueId, string text)
        {
            // Text that is not a number, such as "True" stored from a bool, is accepted without
            // any check.
            if (!TryConvert(text, out double number))
            {
                return true;
            }
            // An enumeration list, when present, decides alone and the range is not consulted.
            // Example: list 1, 2, 4 accepts 2 and rejects 3 even if a range of 0 to 10 exists.
            if (GetStructEnumRange(variableUniqueId, out List<double> values))
            {
                return values.Contains(number);
            }
            // With no readable range everything is accepted; otherwise the bounds are inclusive,
            // so with a range of 0 to 100 both 0 and 100 pass and 100.5 fails.
            return !GetStructRange(variableUniqueId, out double min, out double max, out _, out _) || (number >= min && number <= max);
        }

        private bool TryConvert<T>(string text, out T value)
        {
            // Reset first so that every failed conversion leaves default(T).
            value = default;
            if (text == null)
            {
                return false;
            }

            try
            {
                // Hex prefixes count only for targets other than string, so reading as string
                // returns "0x1F" unchanged. Only the lowercase prefixes are recognised; "0X1F" is
                // parsed as plain text and fails for numbers.
                var isHex = typeof(T) != typeof(string) && (text.StartsWith("0x") || text.StartsWith("#x"));
                // In the hex branch ChangeType converts the parsed number to T. Example for an
                // unsigned data type: "0x1F" gives 31 as ulong, then 31 as int; "0xFFFFFFFF" read
                // as int overflows, so the result is false.
                value = (T)Convert.ChangeType(isHex ? ParseHex(text.Substring(2)) : text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                // Only format, overflow and cast errors mean the text cannot be converted; other
                // exceptions reach the caller.
                return false;
            }
        }

        /// <summary>
        /// A signed data type reads the digits as its own bit pattern, so "FFFF" of an INTEGER16 is
        /// -1 in every type asked for; the other data types read them as an unsigned number.
        /// </summary>
        private object ParseHex(string digits)
        {
            // The parameter's own data type is used first, then the data type of the enumeration
            // that its data type reference resolves to. Example: "FFFF" gives -1 for Int16 and
            // 65535 otherwise; "1FFFF" overflows Int16, which TryConvert turns into false.
            switch ((DataType ?? (DataTypeReference?.Object as IEnumeration)?.DataType)?.Type)
            {
                case ParameterType.Int8:
                    return sbyte.Parse(digits, NumberStyles.HexNumber);
                case ParameterType.Int16:
                    return short.Parse(digits, NumberStyles.HexNumber);
                case ParameterType.Int32:
                    return int.Parse(digits, NumberStyles.HexNumber);
                case ParameterType.Int64:
                    return long.Parse(digits, NumberStyles.HexNumber);
                default:
                    // Any Type value other than the four signed ones, or no data type at all,
                    // reads the digits as an unsigned integer.
                    return ulong.Parse(digits, NumberStyles.HexNumber);
            }
        }
        #endregion
    }
}
