/*
 * Describes an EEPROM by its size in bytes, its configuration data held as a single string, and a
 * list of bootstrap strings. Nothing is parsed or validated here.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device
{
    public class Eeprom : IEeprom
    {
        public Eeprom(int byteSize, string configData, List<string> bootStraps)
        {
            ByteSize = byteSize;
            ConfigData = configData;
            BootStraps = bootStraps;
        }

        public int ByteSize { get; }

        public string ConfigData { get; }

        public List<string> BootStraps { get; }
    }
}
