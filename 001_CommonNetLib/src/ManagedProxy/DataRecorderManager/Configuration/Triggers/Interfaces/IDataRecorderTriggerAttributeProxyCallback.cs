/*
 * One trigger attribute is described and edited through this callback: its name, its referenced
 * parameter as index and sub-index, its default value format, byte size and data type, its value,
 * range and active unit, and its channel index. ValueFormat and DataType come from the EDD
 * parameter dictionary classes.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces
{
    public interface IDataRecorderTriggerAttributeProxyCallback
    {
        String              GetName();
        bool                GetReferenceParameter(ref UInt16 index, ref Byte subIndex);

        bool                SetDefaultValueFormat(ValueFormat valueFormat, UInt32 decimalPlaces);
        bool                GetDefaultValueFormat(ref ValueFormat valueFormat, ref UInt32 decimalPlaces);
        bool                GetSizeInBytes(ref UInt32 sizeInBytes);
        bool                GetDataType(ref DataType dataType);

        /// <summary>
        /// GetValue and SetValue each exist in Double, Int64 and String forms. The String getter
        /// also takes the ValueFormat to render with.
        /// </summary>
        bool                GetValue(ref Double value, ref String unit);
        bool                GetValue(ref Int64 value, ref String unit);
        bool                GetValue(ref String value, ref String unit, ValueFormat format);
        bool                SetValue(Double value);
        bool                SetValue(Int64 value);
        bool                SetValue(String value);

        /// <summary>
        /// The numeric ranges come in Double and Int64 pairs returned through ref.
        /// </summary>
        bool                GetRange(ref Double minValue, ref Double maxValue);
        bool                GetRange(ref Int64 minValue, ref Int64 maxValue);
        /// <summary>
        /// Enum ranges are passed by ref, so an implementation may assign a new list instead of
        /// filling the caller's. String, Int64, UInt64 and Double forms exist.
        /// </summary>
        bool                GetEnumRange(ref List<String> enumRange);
        bool                GetEnumRange(ref List<Int64> enumRange);
        bool                GetEnumRange(ref List<UInt64> enumRange);
        bool                GetEnumRange(ref List<Double> enumRange);

        bool                SetActiveUnit(Double multiplier, Double offset, String unit);
        bool                GetActiveUnit(ref Double multiplier, ref Double offset, ref String unit);

        bool GetChannelIndex(ref Int32 channelIndex);
    }
}
