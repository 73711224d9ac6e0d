/*
 * Per-parameter callback exposing a command parameter's name, raw value, data type, display
 * format, direction, and visibility and editability flags.
 */
namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces
{
    public interface IAnalyzerParameterProxyCallback
    {
        bool GetName(ref string name);
        /// <summary>
        /// Values move as raw byte arrays in both directions, and GetValueLength reports the length
        /// through a separate call.
        /// </summary>
        bool GetValue(ref byte[] value);
        bool SetValue(byte[] value);
        bool GetValueLength(ref uint valueLength);
        bool GetDataType(ref AnalyzerObjectDataType dataType);
        bool GetStringFormat(ref AnalyzerObjectValueStringFormat valueStringFormat);
        bool GetDirection(ref AnalyzerParameterDirection direction);
        bool IsVisible();
        bool IsEditable();
    }
}
