/*
 * Reads and writes back a device's CANopen error-protocol settings. Read fetches the manufacturer
 * device name and then every writable parameter between the first heartbeat-consumer index and the
 * heartbeat-producer index, online from the device. WriteAllParameters writes that remembered list
 * back, stopping and showing an error dialog at the first failure. Read must have run, and reached
 * the heartbeat step, before WriteAllParameters.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.ErrorProtocolConfiguration
{
    public class ErrorProtocolConfiguration
    {
        private readonly AxisProxy _axis;
        private readonly ParameterDictionaryProxy _parameterDictionary;
        /// <summary>
        /// Filled by ReadHeartbeatConfiguration and then used by WriteAllParameters. It stays null
        /// until a read with a non-null axis has run.
        /// </summary>
        private List<ParameterEntryProxy> _parameterList;

        public ErrorProtocolConfiguration(AxisProxy axis, ParameterDictionaryProxy parameterDictionary)
        {
            _axis = axis;
            _parameterDictionary = parameterDictionary;
        }

        private IAxisInfo AxisInfo => _axis?.AxisInfo;

        public bool Read()
        {
            // The heartbeat range is only read when reading the device name succeeded.
            var isSuccess = ReadDeviceName();
            if (isSuccess)
            {
                isSuccess = ReadHeartbeatConfiguration();
            }

            return isSuccess;
        }

        private bool ReadDeviceName()
        {
            var isSuccess = false;
            if (_axis != null)
            {
                var communication = AxisInfo.DcsCanOpenCommunication;
                // Looks up the single dictionary entry at the device-name index and sub-index, and
                // reads it online.
                var parameterDeviceName = _parameterDictionary.SearchParameter(communication.ManufacturerDeviceName.Index, communication.ManufacturerDeviceName.SubIndex);
                isSuccess = _axis.ReadParameter(parameterDeviceName, ReadAccessMode.Online);
            }
            return isSuccess;
        }

        private bool ReadHeartbeatConfiguration()
        {
            var isSuccess = false;
            if (_axis != null)
            {
                var communication = AxisInfo.DcsCanOpenCommunication;
                // The index bounds are inclusive, and every sub-index within them is included.
                // Only writable entries are kept, so read-only objects in the range are neither
                // read nor written back.
                _parameterList = _parameterDictionary.ParameterEntryItems.Where(s => s.Index >= communication.HeartbeatTimeConsumer1.Index && s.Index <= communication.HeartbeatTimeProducer.Index && s.IsWritable).ToList();
                isSuccess = _axis.ReadParameters(_parameterList, ReadAccessMode.Online);
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns true when the list is empty.
        /// </summary>
        public bool WriteAllParameters()
        {
            var isSuccess = true;
            foreach (var parameter in _parameterList)
            {
                if (parameter.IsWritable)
                {
                    // Writing stops at the first failure. Parameters written before it keep their
                    // new values on the device, and the dialog reports the parameter that failed.
                    if (!_axis.WriteParameter(parameter, WriteAccessMode.Online))
                    {
                        CanErrorWarningDialogs.WriteObjectErrorDialog(_axis, parameter);
                        isSuccess = false;
                        break;
                    }
                }
            }

            return isSuccess;
        }
    }
}
