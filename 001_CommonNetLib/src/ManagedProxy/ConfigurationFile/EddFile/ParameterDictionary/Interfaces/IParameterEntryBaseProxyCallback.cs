/*
 * Members shared by parameter entries: unique id, 16-bit index, name and visibility.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    public interface IParameterEntryBaseProxyCallback
    {
        string GetUniqueId();
        ushort GetIndex();
        string GetParameterName();
        bool IsVisible();
    }
}
