/*
 * Device type identity: uint ProductCode and RevisionNo plus a Content string.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device
{
    public interface IType
    {
        uint ProductCode { get; }
        uint RevisionNo { get; }
        string Content { get; }
    }
}
