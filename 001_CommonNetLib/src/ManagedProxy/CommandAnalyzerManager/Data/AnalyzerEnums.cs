/*
 * Enumerations describing command analyzer data: value data types, decimal or hex display,
 * parameter direction, command status, and the layer a command belongs to.
 */
namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data
{
    /// <summary>
    /// Declaration order differs from value order, for example Float is 8 while Int64 is 21, so
    /// code must rely on the numeric values and not on member positions.
    /// </summary>
    public enum AnalyzerObjectDataType
    {
        Unknown = 0,
        Boolean = 1,
        Int8 = 2,
        Int16 = 3,
        Int32 = 4,
        Uint8 = 5,
        Uint16 = 6,
        Uint32 = 7,
        Int64 = 21,
        Uint64 = 27,
        Float = 8,
        String = 9,
        Domain = 15,
        MemoryBlock = 10
    }

    /// <summary>
    /// No member is 0, so default(AnalyzerObjectValueStringFormat) names neither Dec nor Hex.
    /// </summary>
    public enum AnalyzerObjectValueStringFormat
    {
        Dec = 1,
        Hex = 2
    }

    public enum AnalyzerParameterDirection
    {
        Unknown = 0,
        In = 1,
        Out = 2
    }

    public enum AnalyzerCommandStatus
    {
        ACMD_UNKNOWN = 0,
        ACMD_IDLE = 1,
        ACMD_SUCCESSFUL = 2,
        ACMD_FAILED = 3
    }

    public enum AnalyzerLayer
    {
        NoLayer = 0,
        InterfaceLayer = 1,
        ProtocolStackLayer = 2,
        DeviceCommandSet = 3,
        VirtualCommandSet = 4
    }
}
