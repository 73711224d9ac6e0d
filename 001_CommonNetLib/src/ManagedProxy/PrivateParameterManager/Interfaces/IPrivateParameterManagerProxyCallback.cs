/*
 * Private parameters are counted and described by Int32 index: unique id, label, type, range type,
 * and read-only, visible and persistent flags. Ranges are fetched by index, while values are read
 * and written by unique id as String or Int64.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.PrivateParameterManager.Definitions;

namespace CommonNetLib.ManagedProxy.PrivateParameterManager.Interfaces
{
    public interface IPrivateParameterManagerProxyCallback
    {
        Int32 GetPrivateParameterCount();
        bool GetPrivateParameterInfo(Int32 index, ref String uniqueId, ref String label, ref EPrivateParameterType type, ref EPrivateParameterRangeType rangeType, ref Boolean readOnly, ref Boolean visible, ref Boolean persistent);

        bool GetPrivateParameterRange(Int32 index, ref Int64 minData, ref Int64 maxData);
        /// <summary>
        /// The list range overloads fill caller-owned lists, while the min/max form uses ref
        /// parameters.
        /// </summary>
        bool GetPrivateParameterRange(Int32 index, List<String> enumData);
        bool GetPrivateParameterRange(Int32 index, List<Int64> enumData);

        bool SetPrivateParameter(String uniqueId, String data);
        bool SetPrivateParameter(String uniqueId, Int64 data);

        bool GetPrivateParameter(String uniqueId, ref String data);
        bool GetPrivateParameter(String uniqueId, ref Int64 data);
    }
}
