/*
 * Describes one sync manager by integer sizes, start address, control byte and enable value, plus
 * string content. Six integer parameters come before the string, so callers must match the
 * constructor's order. No value is range-checked, and nothing checks that DefaultSize lies between
 * MinSize and MaxSize.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device
{
    public class SyncManager : ISyncManager
    {
        public SyncManager(int minSize, int maxSize, int defaultSize, int startAddress, int controlByte, int enable,
            string content)
        {
            MinSize = minSize;
            MaxSize = maxSize;
            DefaultSize = defaultSize;
            StartAddress = startAddress;
            ControlByte = controlByte;
            Enable = enable;
            Content = content;
        }

        public int MinSize { get; }

        public int MaxSize { get; }

        public int DefaultSize { get; }

        public int StartAddress { get; }

        public int ControlByte { get; }

        public int Enable { get; }

        public string Content { get; }
    }
}
