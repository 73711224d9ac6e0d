/*
 * Lists filter names into a caller-owned list, fetches one filter proxy by name, and gets or sets
 * the selected filter by name. DefineParameterFilter hands back a selected name through ref.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ParameterFilterManager.Interfaces
{
    public interface IParameterFilterManagerProxyCallback
    {
        bool GetParameterFilterNames(List<String> filterNames);
        bool GetParameterFilter(String filterName, ref ParameterFilterProxy parameterFilterProxy);

        bool SetSelectedParameterFilter(String filterName);
        bool GetSelectedParameterFilter(ref String filterName);

        bool DefineParameterFilter(ref String selectedFilterName);
    }
}
