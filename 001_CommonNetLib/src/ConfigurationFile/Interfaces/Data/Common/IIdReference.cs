/*
 * A reference that holds nothing but an id string.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface IIdReference
    {
        string Id { get; }
    }
}
