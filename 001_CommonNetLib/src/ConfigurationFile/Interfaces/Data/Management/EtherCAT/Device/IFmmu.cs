/*
 * Exposes one FMMU entry as a single read-only Content string.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device
{
    public interface IFmmu
    {
        string Content { get; }
    }
}
