/*
 * Gathers the device management sections of a configuration file into one read-only object that
 * implements IDeviceManager. Each of the eleven parts is built elsewhere and passed to the
 * constructor, which stores it in a get-only auto-property, so none of them can be reassigned
 * afterwards. Lists and single entries sit side by side, such as InputsOutputsList beside
 * InputsOutputs and DataRecorderList beside DataRecorder. Nothing here checks that a single entry
 * belongs to its list.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management
{
	public class DeviceManager : IDeviceManager
	{
		/// <summary>
		/// Arguments go straight into their properties with no validation. A null passed in spite
		/// of the non-nullable parameter types becomes a null property. Objects are kept by
		/// reference, not copied, so the caller and this aggregate share the same instances.
		/// </summary>
		public DeviceManager(ICanOpenInformation canOpenInformation, IEtherCatSlaveInformation etherCatSlaveInformation, IDeviceDiagnosis deviceDiagnosis, IDeviceErrors deviceErrors, ICommunicationErrors communicationErrors, IInputsOutputsList inputsOutputsList, IInputsOutputs inputsOutputs, IDataRecorderList dataRecorderList, IDataRecorder dataRecorder, IUserLevelList userLevelList, ICtoConfigurationList ctoConfigurationList)
		{
			CanOpenInformation = canOpenInformation;
			EtherCatSlaveInformation = etherCatSlaveInformation;
			DeviceDiagnosis = deviceDiagnosis;
			DeviceErrors = deviceErrors;
			CommunicationErrors = communicationErrors;
			InputsOutputsList = inputsOutputsList;
			InputsOutputs = inputsOutputs;
			DataRecorderList = dataRecorderList;
			DataRecorder = dataRecorder;
			UserLevelList = userLevelList;
			CtoConfigurationList = ctoConfigurationList;
		}

		/// <inheritdoc />
		public ICanOpenInformation CanOpenInformation { get; }

		/// <inheritdoc />
		public IEtherCatSlaveInformation EtherCatSlaveInformation { get; }

		/// <inheritdoc />
		public IDeviceDiagnosis DeviceDiagnosis { get; }

		/// <inheritdoc />
		public IDeviceErrors DeviceErrors { get; }

		/// <inheritdoc />
		public ICommunicationErrors CommunicationErrors { get; }

		/// <inheritdoc />
		public IInputsOutputsList InputsOutputsList { get; }

		/// <inheritdoc />
		public IInputsOutputs InputsOutputs { get; }

		/// <inheritdoc />
		public IDataRecorderList DataRecorderList { get; }

		/// <inheritdoc />
		public IDataRecorder DataRecorder { get; }

		/// <inheritdoc />
		public IUserLevelList UserLevelList { get; }

		/// <inheritdoc />
		public ICtoConfigurationList CtoConfigurationList { get; }
	}
}
