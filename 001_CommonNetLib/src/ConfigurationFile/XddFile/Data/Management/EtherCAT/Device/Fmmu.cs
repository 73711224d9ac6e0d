/*
 * Holds one FMMU entry as raw string content, set once by the constructor.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device
{
    public class Fmmu : IFmmu
    {
        public Fmmu(string content)
        {
            Content = content;
        }

        public string Content { get; }
    }
}
