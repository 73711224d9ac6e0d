/*
 * Seven independent boolean flags, Dummy0001 to Dummy0007, that make up the dummy usage of an
 * EdsDevice.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen
{
    public interface IEdsDummyUsage
    {
        bool Dummy0001 { get; }
        bool Dummy0002 { get; }
        bool Dummy0003 { get; }
        bool Dummy0004 { get; }
        bool Dummy0005 { get; }
        bool Dummy0006 { get; }
        bool Dummy0007 { get; }
    }
}
