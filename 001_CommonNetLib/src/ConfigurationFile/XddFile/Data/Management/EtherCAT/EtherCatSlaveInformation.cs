/*
 * Wraps the list of ESI devices for EtherCAT slave information. The list is the caller's own
 * instance, stored without copying.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT
{
    public class EtherCatSlaveInformation : IEtherCatSlaveInformation
    {
        public EtherCatSlaveInformation(List<IEsiDevice> esiDevices)
        {
            EsiDevices = esiDevices;
        }

        public List<IEsiDevice> EsiDevices { get; }
    }
}
