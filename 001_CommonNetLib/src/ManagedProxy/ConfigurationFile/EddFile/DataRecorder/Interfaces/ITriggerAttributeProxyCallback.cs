/*
 * One trigger attribute: identity, default format, decimal places, value get, set and check, and
 * range in three numeric types, plus the channel it refers to.
 */
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface ITriggerAttributeProxyCallback
    {
        string GetUniqueId();
        string GetName();
        bool GetDefaultValueFormat(ref ValueFormat valueFormat);
        bool GetDecimalPlaces(ref uint decimalPlaces);
        /// <summary>
        /// The static type of the ref variable picks the GetValue or GetRange overload; SetValue
        /// and CheckValue choose by argument type instead, and a plain int argument resolves to the
        /// long overload.
        /// </summary>
        bool GetValue(ref double value, ref string unit);
        bool GetValue(ref long value, ref string unit);
        bool GetValue(ref ulong value, ref string unit);
        bool SetValue(double value);
        bool SetValue(long value);
        bool SetValue(ulong value);
        bool CheckValue(double value);
        bool CheckValue(long value);
        bool CheckValue(ulong value);
        bool GetRange(ref double minValue, ref double maxValue);
        bool GetRange(ref long minValue, ref long maxValue);
        bool GetRange(ref ulong minValue, ref ulong maxValue);
        bool GetReferencedChannel(ref RecorderChannelProxy channelProxy);
    }
}
