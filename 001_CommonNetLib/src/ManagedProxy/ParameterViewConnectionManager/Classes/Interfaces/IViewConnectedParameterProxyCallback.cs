/*
 * One connected device parameter is accessed through this callback. Values can be read and written
 * in several types, and numeric and enumerated ranges can be queried either for the whole
 * parameter or for one member named by variableUniqueId. Raw values can be read, and auto-updates
 * are driven by a priority. Reads take a ReadAccessMode and writes take a WriteAccessMode. Most
 * members also report a UInt32 error code through ref, next to their Boolean result.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces
{
    public interface IViewConnectedParameterProxyCallback
    {
        /// <summary>
        /// Tests this parameter against an index and sub-index pair, the same addressing the
        /// connection manager uses.
        /// </summary>
        bool IsEqual(UInt16 index, Byte subIndex);

        /// <summary>
        /// The byte-array read is the only ReadValue without a unit. The String form also takes the
        /// ValueFormat to render with.
        /// </summary>
        bool ReadValue(ref Byte[] value, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool ReadValue(ref String value, ref String unit, ValueFormat format, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool ReadValue(ref Double value, ref String unit, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool ReadValue(ref Int64 value, ref String unit, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool ReadValue(ref UInt64 value, ref String unit, ReadAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// Writes take no unit, unlike the reads.
        /// </summary>
        bool WriteValue(String value, WriteAccessMode accessMode, ref UInt32 errorCode);
        bool WriteValue(Double value, WriteAccessMode accessMode, ref UInt32 errorCode);
        bool WriteValue(Int64 value, WriteAccessMode accessMode, ref UInt32 errorCode);
        bool WriteValue(UInt64 value, WriteAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// Each numeric type has a plain range form and a form that also returns minimum and
        /// maximum message strings.
        /// </summary>
        bool GetRange(ref Double minValue, ref Double maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetRange(ref Int64 minValue, ref Int64 maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetRange(ref UInt64 minValue, ref UInt64 maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetRange(ref Double minValue, ref Double maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetRange(ref Int64 minValue, ref Int64 maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetRange(ref UInt64 minValue, ref UInt64 maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// These are the same as GetRange, except that they address one member by variableUniqueId.
        /// </summary>
        bool GetStructRange(String variableUniqueId, ref Double minValue, ref Double maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructRange(String variableUniqueId, ref Int64 minValue, ref Int64 maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructRange(String variableUniqueId, ref UInt64 minValue, ref UInt64 maxValue, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructRange(String variableUniqueId, ref Double minValue, ref Double maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructRange(String variableUniqueId, ref Int64 minValue, ref Int64 maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructRange(String variableUniqueId, ref UInt64 minValue, ref UInt64 maxValue, ref String minMessage, ref String maxMessage, ReadAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// The list is passed by ref, so the implementation may substitute a new list. String,
        /// Double, Int64 and UInt64 forms exist for both whole-parameter and member lookups.
        /// </summary>
        bool GetEnumRange(ref List<String> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetEnumRange(ref List<Double> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetEnumRange(ref List<Int64> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetEnumRange(ref List<UInt64> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructEnumRange(String variableUniqueId, ref List<String> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructEnumRange(String variableUniqueId, ref List<Double> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructEnumRange(String variableUniqueId, ref List<Int64> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool GetStructEnumRange(String variableUniqueId, ref List<UInt64> enumRange, ReadAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// Raw reads exist only as Int64 and UInt64, and they have no unit.
        /// </summary>
        bool ReadRawValue(ref Int64 value, ReadAccessMode accessMode, ref UInt32 errorCode);
        bool ReadRawValue(ref UInt64 value, ReadAccessMode accessMode, ref UInt32 errorCode);

        /// <summary>
        /// StartAutoUpdate takes a UInt32 priority. GetPriority is the only member here that
        /// returns a value directly instead of a Boolean.
        /// </summary>
        bool StartAutoUpdate(UInt32 priority);
        bool StopAutoUpdate();

        UInt32 GetPriority();
        bool SetPriority(UInt32 priority);

        /// <summary>
        /// UpdateValue takes raw bytes plus multiplier, offset and unit. Like UpdateRange, it has
        /// no access mode and no error code.
        /// </summary>
        bool UpdateValue(Byte[] value, Double p_multiplier, Double p_offset, String unit);
        bool UpdateRange(String variableUniqueId);
        /// <summary>
        /// Unlike the other Update members, this one takes a read access mode and reports an error
        /// code.
        /// </summary>
        bool UpdateUnit(ReadAccessMode accessMode, ref UInt32 errorCode);
    }
}
