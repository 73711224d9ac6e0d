/*
 * Flags for each listed Baudrate value, simple boot-up master and slave, dynamic channels, group
 * messaging and Lss support, plus a Granularity number.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen
{
    public interface IEdsDeviceInfo
    {
        bool Baudrate10 { get; }
        bool Baudrate20 { get; }
        bool Baudrate50 { get; }
        bool Baudrate125 { get; }
        bool Baudrate250 { get; }
        bool Baudrate500 { get; }
        bool Baudrate800 { get; }
        bool Baudrate1000 { get; }
        bool SimpleBootUpMaster { get; }
        bool SimpleBootUpSlave { get; }
        int Granularity { get; }
        bool DynamicChannelsSupported { get; }
        bool GroupMessaging { get; }
        bool LssSupported { get; }
    }
}
