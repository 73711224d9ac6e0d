/*
 * Collects a device's hardware data: one ConnectorsList and a list of Potentiometers groups, each
 * of which holds Potentiometer entries. Both arguments are stored as given, null included.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class DeviceHardware : IDeviceHardware
    {
        #region Properties
        public IConnectorsList ConnectorsList { get; }
        public List<IPotentiometers> Potentiometers { get; }
        #endregion

        #region Life-cycle
        public DeviceHardware(IConnectorsList connectorsList, List<IPotentiometers> potentiometers)
        {
            ConnectorsList = connectorsList;
            Potentiometers = potentiometers;
        }
        #endregion
    }

}
