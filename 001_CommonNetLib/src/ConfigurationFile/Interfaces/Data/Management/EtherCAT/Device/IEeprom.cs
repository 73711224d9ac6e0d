/*
 * Read-only EEPROM data: an int byte size, a ConfigData string and a list of BootStraps strings.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device
{
    public interface IEeprom
    {
        int ByteSize { get; }
        string ConfigData { get; }
        List<string> BootStraps { get; }
    }
}
