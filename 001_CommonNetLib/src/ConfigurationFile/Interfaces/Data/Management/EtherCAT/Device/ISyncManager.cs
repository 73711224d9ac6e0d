/*
 * One sync manager's settings as read-only ints (three sizes, start address, control byte, enable)
 * plus a Content string.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device
{
    public interface ISyncManager
    {
        int MinSize { get; }
        int MaxSize { get; }
        int DefaultSize { get; }
        int StartAddress { get; }
        int ControlByte { get; }
        int Enable { get; }
        string Content { get; }

    }
}
