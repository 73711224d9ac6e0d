/*
 * Contract a view uses to show and edit one parameter. Read-only properties describe its identity,
 * access, type, size and display. Methods read ranges, values, defaults and descriptions, set
 * values, and reset to the default. Two events report changes, each passing the parameter itself.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    /// <summary>
    ///     A parameter as the views show and edit it: identity, access, type, range, value and default.
    /// </summary>
    public interface IParameterModel
    {
        string UniqueId { get; }
        string Label { get; }
        ushort Index { get; }
        byte SubIndex { get; }
        AccessType AccessType { get; }
        string AccessTypeLabel { get; }
        bool IsWritable { get; }
        bool IsReadable { get; }
        bool IsSupported { get; }
        bool IsPersistent { get; }
        bool IsVisible { get; }
        /// <summary>
        /// Unlike the flags above, availability per user level is asked with the level name as an
        /// argument.
        /// </summary>
        bool IsUserLevelAvailable(string userLevel);
        DataType DataType { get; }
        string DataTypeLabel { get; }
        uint SizeInBytes { get; }
        uint SizeInBits { get; }
        string BitInfo { get; }
        string TooltipText { get; }
        ParameterSpinnerMode SpinnerMode { get; }
        ValueFormat DefaultValueFormat { get; }
        uint DecimalPlaces { get; }

        /// <summary>
        /// Range and value methods return a bool and hand their results back through ref arguments,
        /// so callers must pass initialised variables.
        /// </summary>
        bool GetRange<T>(ref T minValue, ref T maxValue);
        bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage);
        bool GetEnumRange<T>(ref List<T> enumRange);

        bool GetValue(ref byte[] value);
        /// <summary>
        /// The text form of a value is asked for in a given ValueFormat; the generic forms return
        /// the value typed as T.
        /// </summary>
        bool GetValue(ref string value, ref string unit, ValueFormat format);
        bool GetValue<T>(ref T value, ref string unit);
        bool SetValue(string value);
        bool SetValue<T>(T value);
        bool GetValueDescription(string value, ref string description);
        bool GetValueDescription<T>(T value, ref string description);
        bool GetRawValue<T>(ref T value);

        bool GetDefaultValue(ref string value, ref string unit, ValueFormat format);
        bool GetDefaultValue<T>(ref T value, ref string unit);
        bool SetDefaultValue();

        bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId);

        /// <summary>
        /// Both events carry the parameter as their argument, so one handler can serve many
        /// parameters.
        /// </summary>
        event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;
    }
}
