/*
 * Reads a device's SDO COB-ID configuration online. Read loads every parameter dictionary entry
 * whose index lies between the server-to-client and client-to-server COB-ID indexes, and returns
 * false when no axis was given.
 */
using System.Linq;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.SdoConfiguration
{
    public class SdoConfiguration
    {
        private readonly AxisProxy _axis;
        private readonly ParameterDictionaryProxy _parameterDictionary;

        public SdoConfiguration(AxisProxy axis, ParameterDictionaryProxy parameterDictionary)
        {
            _axis = axis;
            _parameterDictionary = parameterDictionary;
        }

        private IAxisInfo AxisInfo => _axis?.AxisInfo;

        public bool Read()
        {
            return SdoCobIds();
        }

        private bool SdoCobIds()
        {
            var isSuccess = false;
            if (_axis != null)
            {
                var communication = AxisInfo.DcsCanOpenCommunication;
                // The range is inclusive and includes all sub-indexes. Unlike the heartbeat read,
                // entries are not filtered by writability.
                var dcsCanOpenCommunicationSdoParameters = _parameterDictionary.ParameterEntryItems.Where(s => s.Index >= communication.CobIdServerToClient.Index && s.Index <= communication.CobIdClientToServer.Index).ToList();
                isSuccess = _axis.ReadParameters(dcsCanOpenCommunicationSdoParameters, ReadAccessMode.Online);
            }
            return isSuccess;
        }
    }
}
