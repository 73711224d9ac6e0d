/*
 * Immutable set of CANopen device capabilities: one flag per supported baud rate, boot-up master
 * and slave flags, a granularity number, and flags for dynamic channels, group messaging and LSS.
 * The constructor copies each argument into a matching get-only property, so the object never
 * changes after creation.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen
{
    public class EdsDeviceInfo : IEdsDeviceInfo
    {
        /// <summary>
        /// All fourteen arguments are positional and thirteen of them are bools, so callers must
        /// keep this exact order. Swapping two flags still compiles without any error.
        /// </summary>
        public EdsDeviceInfo(bool baudrate10, bool baudrate20, bool baudrate50, bool baudrate125, bool baudrate250,
            bool baudrate500, bool baudrate800, bool baudrate1000,
            bool simpleBootUpMaster, bool simpleBootUpSlave, int granularity, bool dynamicChannelsSupported,
            bool groupMessaging, bool lssSupported)
        {
            Baudrate10 = baudrate10;
            Baudrate20 = baudrate20;
            Baudrate50 = baudrate50;
            Baudrate125 = baudrate125;
            Baudrate250 = baudrate250;
            Baudrate500 = baudrate500;
            Baudrate800 = baudrate800;
            Baudrate1000 = baudrate1000;
            SimpleBootUpMaster = simpleBootUpMaster;
            SimpleBootUpSlave = simpleBootUpSlave;
            // Granularity is the only integer field and is stored as given, with no range check.
            Granularity = granularity;
            DynamicChannelsSupported = dynamicChannelsSupported;
            GroupMessaging = groupMessaging;
            LssSupported = lssSupported;
        }

        public bool Baudrate10 { get; }

        public bool Baudrate20 { get; }

        public bool Baudrate50 { get; }

        public bool Baudrate125 { get; }

        public bool Baudrate250 { get; }

        public bool Baudrate500 { get; }

        public bool Baudrate800 { get; }

        public bool Baudrate1000 { get; }

        public bool SimpleBootUpMaster { get; }

        public bool SimpleBootUpSlave { get; }

        public int Granularity { get; }

        public bool DynamicChannelsSupported { get; }

        public bool GroupMessaging { get; }

        public bool LssSupported { get; }
    }
}
