/*
 * Structured entry that adds lookup of contained parameters by unique id or by index and subIndex,
 * plus a count of sub-parameters.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    public interface IStructuredParameterEntryProxyCallback : IParameterEntryBaseProxyCallback
    {
        ParameterEntryBaseProxy SearchParameter(string uniqueId);
        ParameterEntryProxy SearchParameter(ushort index, ushort subIndex);
        int GetNumberOfSubParameters();
    }
}
