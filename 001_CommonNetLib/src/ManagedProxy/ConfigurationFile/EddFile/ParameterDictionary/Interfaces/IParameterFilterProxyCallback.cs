/*
 * Named, described parameter filter that reports whether it is empty and fills a caller-supplied
 * list with its unique ids.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    public interface IParameterFilterProxyCallback
    {
        bool IsEmpty();
        string GetName();
        string GetDescription();
        bool GetUniqueIds(List<string> parameterUniqueIds);
    }
}
