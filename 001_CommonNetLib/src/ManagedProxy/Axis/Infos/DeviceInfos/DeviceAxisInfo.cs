using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Controls.Infos;
using CommonNetLib.ManagedProxy.Axis.Interfaces;

namespace CommonNetLib.ManagedProxy.Axis.Infos.DeviceInfos
{
    /// <summary>
    /// Object addresses of one axis of a device. The device-specific drive objects are created on
    /// first access; an "EPOS4" device gets the EPOS4 addresses, any other device the defaults.
    /// </summary>
    public class DeviceAxisInfo : IAxisInfo
    {
        private DcsCanOpenCommunication _dcsCanOpenCommunication;
        private DcsCanOpenDrive _dcsCanOpenDrive;
        private DcsDeviceDrive _dcsDeviceDrive;

        public DeviceAxisInfo(ushort axisId, string deviceName)
        {
            AxisId = axisId;
            DeviceName = deviceName;
        }

        public ushort AxisId { get; }

        public string DeviceName { get; }

        public DcsCanOpenCommunication DcsCanOpenCommunication =>
            _dcsCanOpenCommunication ?? (_dcsCanOpenCommunication = new DcsCanOpenCommunication());

        public DcsCanOpenDrive DcsCanOpenDrive =>
            _dcsCanOpenDrive ?? (_dcsCanOpenDrive = new DcsCanOpenDrive(AxisId));

        public DcsDeviceDrive DcsDeviceDrive =>
            _dcsDeviceDrive ?? (_dcsDeviceDrive = string.Equals(DeviceName, DigitalInputOutputSensorInfo.Epos4DeviceName, System.StringComparison.OrdinalIgnoreCase)
                ? new DcsEpos4Drive(AxisId)
                : new DcsDeviceDrive());
    }
}
