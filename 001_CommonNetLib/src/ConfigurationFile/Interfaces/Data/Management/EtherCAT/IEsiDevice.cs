/*
 * One EtherCAT device entry: unique id, Invisible flag, Physics string, IType identity, FMMU and
 * sync manager lists, an IEeprom and a Crc32 string. IEtherCatSlaveInformation only wraps a list
 * of these devices.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT
{
    public interface IEsiDevice
    {
        string UniqueId { get; }
        bool Invisible { get; }
        string Physics { get; }
        IType Type { get; }
        List<IFmmu> FmmuList { get; }
        List<ISyncManager> SyncManagerList { get; }
        IEeprom Eeprom { get; }
        string Crc32 { get; }
    }

    public interface IEtherCatSlaveInformation
    {
        List<IEsiDevice> EsiDevices { get; }
    }
}
