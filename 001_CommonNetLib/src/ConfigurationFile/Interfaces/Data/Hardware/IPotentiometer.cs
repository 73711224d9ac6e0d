/*
 * A potentiometer entry with a unique id and a separate id.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IPotentiometer
    {
        string UniqueId { get; }
        string Id { get; }
    }
}
