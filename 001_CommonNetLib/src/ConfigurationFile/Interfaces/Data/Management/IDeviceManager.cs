/*
 * Management section of a device profile, grouping CanOpen and EtherCAT information, diagnosis,
 * device and communication errors, inputs and outputs, data recorders, user levels and CTO
 * configurations, each behind its own interface.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management
{
    public interface IDeviceManager
    {
        ICanOpenInformation CanOpenInformation { get; }
        IEtherCatSlaveInformation EtherCatSlaveInformation { get; }
        IDeviceDiagnosis DeviceDiagnosis { get; }
        IDeviceErrors DeviceErrors { get; }
        ICommunicationErrors CommunicationErrors { get; }
        /// <summary>
        /// Inputs and outputs, and likewise data recorders, appear twice: once as a list type and
        /// once as a single entry type.
        /// </summary>
        IInputsOutputsList InputsOutputsList { get; }
        IInputsOutputs InputsOutputs { get; }
        IDataRecorderList DataRecorderList { get; }
        IDataRecorder DataRecorder { get; }
        IUserLevelList UserLevelList { get; }
        ICtoConfigurationList CtoConfigurationList { get; }
    }
}
