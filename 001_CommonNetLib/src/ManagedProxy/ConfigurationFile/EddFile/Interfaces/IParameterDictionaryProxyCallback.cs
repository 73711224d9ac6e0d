/*
 * Filters on a parameter dictionary, applied either as one filter without a handle or as several
 * addressed by an int handle, plus a reset of static units.
 */
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces
{
    public interface IParameterDictionaryProxyCallback
    {
        bool SetParameterFilter(ParameterFilterProxy parameterFilter);
        /// <summary>
        /// AddParameterFilter returns the handle by ref, and the get, set and reset overloads that
        /// take an int expect that handle; the single-argument set and the parameterless reset act
        /// without one.
        /// </summary>
        bool AddParameterFilter(ParameterFilterProxy parameterFilter, ref int parameterFilterHandle);
        bool GetParameterFilter(int parameterFilterHandle, ref ParameterFilterProxy parameterFilter);
        bool SetParameterFilter(int parameterFilterHandle, ParameterFilterProxy parameterFilter);
        bool ResetParameterFilter(int parameterFilterHandle);
        bool ResetParameterFilter();
        bool ResetStaticUnits();
    }
}
