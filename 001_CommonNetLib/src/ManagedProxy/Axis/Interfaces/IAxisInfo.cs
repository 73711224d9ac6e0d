/*
 * Read-only description of one axis: its numeric id, its device name, and three Dcs descriptors
 * typed from the communication model definitions.
 */
using CommonNetLib.CommunicationModel.Definitions;

namespace CommonNetLib.ManagedProxy.Axis.Interfaces
{
    public interface IAxisInfo
    {
        ushort AxisId { get; }
        string DeviceName { get; }
        DcsCanOpenCommunication DcsCanOpenCommunication { get; }
        DcsCanOpenDrive DcsCanOpenDrive { get; }
        DcsDeviceDrive DcsDeviceDrive { get; }
    }
}
