/*
 * Full callback for one parameter dictionary entry, extending the base entry with subindex, data
 * type, size, access, flags, units, formatting, values, defaults, ranges and enum ranges. Most
 * accessors come in string, double, long and ulong overloads, chosen by the static type of the
 * argument or ref variable, and results flow back through ref parameters alongside a bool. A
 * parallel set of Struct members does the same for the variables inside a structured entry, each
 * keyed by a variable unique id string. The entry can also search sub-parameters and report its
 * PDO mapping type.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    public interface IParameterEntryProxyCallback : IParameterEntryBaseProxyCallback
    {
        /// <summary>
        /// The subindex is a byte here, while SearchParameter takes a ushort subIndex, so a value
        /// from GetSubIndex widens without a cast.
        /// </summary>
        byte GetSubIndex();
        bool GetDataType(ref DataType dataType);
        bool GetDataTypeName(ref string dataType);
        /// <summary>
        /// Size is available in bytes and in bits through separate calls.
        /// </summary>
        uint GetSizeInBytes();
        uint GetSizeInBits();
        string GetBitInfo();
        /// <summary>
        /// Access type comes either as the AccessType enum or as its name string, and IsWritable
        /// and IsReadable give the flags directly.
        /// </summary>
        bool GetAccessType(ref AccessType accessType);
        bool GetAccessTypeName(ref string accessType);
        bool IsWritable();
        bool IsCtoParameter();
        bool IsReadable();
        bool IsSupported();
        bool IsPersistent();
        bool IsDebugOnly();
        /// <summary>
        /// Whether the entry is available depends on the userLevel string passed in.
        /// </summary>
        bool IsUserLevelAvailable(string userLevel);
        bool GetSpinnerMode(ParameterSpinnerMode spinnerMode);
        /// <summary>
        /// The active unit is a multiplier, an offset and a unit label, and SetActiveUnit takes the
        /// same three in the same order.
        /// </summary>
        bool GetActiveUnit(ref double multiplier, ref double offset, ref string unti);
        bool SetActiveUnit(double multiplier, double offset, string unti);
        bool GetDefaultValueFormat(ref ValueFormat valueFormat);
        bool GetDecimalPlaces(ref uint decimalPlaces);
        bool GetRoundingIncrement(ref double roundingIncrement);
        /// <summary>
        /// GetValue has five forms: raw bytes, text in a requested ValueFormat with its unit, or a
        /// double, long or ulong with its unit; a plain int argument to SetValue resolves to the
        /// long overload.
        /// </summary>
        bool GetValue(ref byte[] value);
        bool GetValue(ref string value, ref string unit, ValueFormat format);
        bool GetValue(ref double value, ref string unit);
        bool GetValue(ref long value, ref string unit);
        bool GetValue(ref ulong value, ref string unit);
        bool SetValue(string value);
        bool SetValue(double value);
        bool SetValue(long value);
        bool SetValue(ulong value);
        /// <summary>
        /// Descriptions are looked up for a value the caller supplies, in the same four argument
        /// types.
        /// </summary>
        bool GetValueDescription(string value, ref string description);
        bool GetValueDescription(double value, ref string description);
        bool GetValueDescription(long value, ref string description);
        bool GetValueDescription(ulong value, ref string description);
        /// <summary>
        /// Range comes in three numeric types, each with an overload that also fills minMessage and
        /// maxMessage; the six differ only in ref types, so the caller's variable types select one.
        /// </summary>
        bool GetRange(ref double minValue, ref double maxValue);
        bool GetRange(ref long minValue, ref long maxValue);
        bool GetRange(ref ulong minValue, ref ulong maxValue);
        bool GetRange(ref double minValue, ref double maxValue, ref string minMessage, ref string maxMessage);
        bool GetRange(ref long minValue, ref long maxValue, ref string minMessage, ref string maxMessage);
        bool GetRange(ref ulong minValue, ref ulong maxValue, ref string minMessage, ref string maxMessage);
        /// <summary>
        /// Enum ranges fill a list by ref in four element types, so the implementer may replace the
        /// caller's list.
        /// </summary>
        bool GetEnumRange(ref List<string> enumRange);
        bool GetEnumRange(ref List<double> enumRange);
        bool GetEnumRange(ref List<long> enumRange);
        bool GetEnumRange(ref List<ulong> enumRange);
        /// <summary>
        /// Defaults mirror GetValue without the raw byte form, and SetDefaultValue takes no
        /// argument.
        /// </summary>
        bool GetDefaultValue(ref string value, ref string unit, ValueFormat format);
        bool GetDefaultValue(ref double value, ref string unit);
        bool GetDefaultValue(ref long value, ref string unit);
        bool GetDefaultValue(ref ulong value, ref string unit);
        bool SetDefaultValue();
        /// <summary>
        /// Raw values come as signed or unsigned 64-bit integers without a unit.
        /// </summary>
        bool GetRawValue(ref long value);
        bool GetRawValue(ref ulong value);
        /// <summary>
        /// GetNbOfStructVariables gives the count, and GetStructVariableUniqueId(variableIndex)
        /// gives the id string that each GetStruct, SetStruct and struct default member below takes
        /// as its first argument.
        /// </summary>
        uint GetNbOfStructVariables();
        string GetStructVariableUniqueId(uint variableIndex);
        string GetStructName(string variableUniqueId);
        bool GetStructDataType(string variableUniqueId, ref DataType dataType);
        bool GetStructDataTypeName(string variableUniqueId, ref string dataType);
        /// <summary>
        /// Offset and size of a struct variable exist both in bytes and in bits.
        /// </summary>
        uint GetStructOffsetInBytes(string variableUniqueId);
        uint GetStructSizeInBytes(string variableUniqueId);
        uint GetStructOffsetInBits(string variableUniqueId);
        uint GetStructSizeInBits(string variableUniqueId);
        string GetStructBitInfo(string variableUniqueId);
        bool GetStructRange(string variableUniqueId, ref double minValue, ref double maxValue);
        bool GetStructRange(string variableUniqueId, ref long minValue, ref long maxValue);
        bool GetStructRange(string variableUniqueId, ref ulong minValue, ref ulong maxValue);
        bool GetStructRange(string variableUniqueId, ref double minValue, ref double maxValue, ref string minMessage, ref string maxMessage);
        bool GetStructRange(string variableUniqueId, ref long minValue, ref long maxValue, ref string minMessage, ref string maxMessage);
        bool GetStructRange(string variableUniqueId, ref ulong minValue, ref ulong maxValue, ref string minMessage, ref string maxMessage);
        bool GetStructEnumRange(string variableUniqueId, ref List<string> enumRange);
        bool GetStructEnumRange(string variableUniqueId, ref List<double> enumRange);
        bool GetStructEnumRange(string variableUniqueId, ref List<long> enumRange);
        bool GetStructEnumRange(string variableUniqueId, ref List<ulong> enumRange);
        bool GetDefaultStructValueFormat(string variableUniqueId, ref ValueFormat valueFormat);
        bool GetStructValue(string variableUniqueId, ref string value, ref string unit, ValueFormat format);
        bool GetStructValue(string variableUniqueId, ref double value, ref string unit);
        bool GetStructValue(string variableUniqueId, ref long value, ref string unit);
        bool GetStructValue(string variableUniqueId, ref ulong value, ref string unit);
        bool SetStructValue(string variableUniqueId, string value);
        bool SetStructValue(string variableUniqueId, double value);
        bool SetStructValue(string variableUniqueId, long value);
        bool SetStructValue(string variableUniqueId, ulong value);
        bool GetStructValueDescription(string variableUniqueId, string value, ref string description);
        bool GetStructValueDescription(string variableUniqueId, double value, ref string description);
        bool GetStructValueDescription(string variableUniqueId, long value, ref string description);
        bool GetStructValueDescription(string variableUniqueId, ulong value, ref string description);
        bool GetDefaultStructValue(string variableUniqueId, ref string value, ref string unit, ValueFormat format);
        bool GetDefaultStructValue(string variableUniqueId, ref double value, ref string unit);
        bool GetDefaultStructValue(string variableUniqueId, ref long value, ref string unit);
        bool GetDefaultStructValue(string variableUniqueId, ref ulong value, ref string unit);
        bool SetDefaultStructValue(string variableUniqueId);
        bool GetSpinnerMode(string variableUniqueId, ParameterSpinnerMode spinnerMode);
        /// <summary>
        /// GetEnumVariableUniqueId pairs a struct variable id with an int index, unlike
        /// GetStructVariableUniqueId, which takes a uint.
        /// </summary>
        string GetEnumVariableUniqueId(string structVariableUniqueId, int variableIndex);
        /// <summary>
        /// SearchParameter by unique id yields the base proxy type, and by index and subIndex a
        /// full ParameterEntryProxy; both overloads and GetNumberOfSubParameters also appear on the
        /// structured entry callback.
        /// </summary>
        ParameterEntryBaseProxy SearchParameter(string uniqueId);
        ParameterEntryProxy SearchParameter(ushort index, ushort subIndex);
        int GetNumberOfSubParameters();
        bool GetPdoMappingType(ref PdoMapping pdoMappingType);
    }
}
