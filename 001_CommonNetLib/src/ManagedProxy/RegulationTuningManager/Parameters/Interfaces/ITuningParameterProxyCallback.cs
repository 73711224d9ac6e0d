/*
 * Declares the calls through which managed code reads and writes one tuning parameter held by the
 * host: its identity, data type and size, access rights, display hints, value and range. GetValue
 * and SetValue have string, double, long and ulong overloads, and GetRange has the three numeric
 * ones; C# picks the overload from the static types of the arguments.
 */
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters.Interfaces
{
    public interface ITuningParameterProxyCallback
    {
        //***********
        // functions
        //***********

        string GetUniqueId();

        ushort GetIndex();

        byte GetSubIndex();

        string GetParameterName();

        bool IsVisible();

        bool GetDataType(ref DataType dataType);

        uint GetSizeInBytes();

        uint GetSizeInBits();

        string GetBitInfo();

        bool GetAccessType(ref AccessType accessType);

        bool IsWritable();

        bool IsReadable();

        /// <summary>
        /// Unlike the other getters, spinnerMode is passed without ref: it is a class, and the host
        /// fills the fields of the caller's instance, as IParameterEntryProxyCallback does.
        /// </summary>
        bool GetSpinnerMode(ParameterSpinnerMode spinnerMode);

        bool GetDefaultValueFormat(ref ValueFormat valueFormat);

        bool GetDecimalPlaces(ref uint decimalPlaces);

        bool GetRoundingIncrement(ref double roundingIncrement);

        /// <summary>
        /// Only the string overload takes a ValueFormat, and it is passed by value.
        /// </summary>
        bool GetValue(ref string value, ref string unit, ValueFormat format);

        bool GetValue(ref double value, ref string unit);

        bool GetValue(ref long value, ref string unit);

        bool GetValue(ref ulong value, ref string unit);

        bool SetValue(string value);

        bool SetValue(double value);

        bool SetValue(long value);

        bool SetValue(ulong value);

        /// <summary>
        /// value is a ref array, so the implementation can replace the caller's array and with it
        /// the length.
        /// </summary>
        bool GetDataValue(string dataUniqueId, ref double[] value);

        bool GetRange(ref double minValue, ref double maxValue);

        bool GetRange(ref long minValue, ref long maxValue);

        bool GetRange(ref ulong minValue, ref ulong maxValue);

        string GetTooltipText();
    }
}
