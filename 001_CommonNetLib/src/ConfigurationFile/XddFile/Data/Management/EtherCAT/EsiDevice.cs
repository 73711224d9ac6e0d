/*
 * Gathers one ESI device's data: a unique id, an invisible flag, physics and CRC32 strings, its
 * Type, lists of FMMU and sync manager entries, and an EEPROM description. The CRC32 is kept as a
 * string and is neither computed nor checked here. Lists are stored by reference, so later changes
 * by their owner show through.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT
{
    public class EsiDevice : IEsiDevice
    {
        public EsiDevice(string uniqueId, bool invisible, string physics, string crc32, IType type,
            List<IFmmu> fmmuList, List<ISyncManager> syncManagerList, IEeprom eeprom)
        {
            UniqueId = uniqueId;
            Invisible = invisible;
            Physics = physics;
            Crc32 = crc32;
            Type = type;
            FmmuList = fmmuList;
            SyncManagerList = syncManagerList;
            Eeprom = eeprom;
        }

        public string UniqueId { get; }

        public bool Invisible { get; }

        public string Physics { get; }

        public string Crc32 { get; }

        public IType Type { get; }

        public List<IFmmu> FmmuList { get; }

        public List<ISyncManager> SyncManagerList { get; }

        public IEeprom Eeprom { get; }
    }
}
