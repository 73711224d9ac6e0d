/*
 * The connection manager connects and disconnects parameters addressed by index and sub-index, and
 * starts or stops all connections. It creates and deletes dictionary and entry proxies, checks
 * support, readability and writability, and reads or writes single parameters or lists under an
 * access mode.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces
{
    public interface IParameterViewConnectionManagerProxyCallback
    {
        /// <summary>
        /// The connected proxy arrives through out, so the implementation must assign it before
        /// returning, even on false.
        /// </summary>
        bool ConnectParameter(UInt16 index, Byte subIndex, out ViewConnectedParameterProxy connectedParameter);
        bool DisconnectParameter(ViewConnectedParameterProxy connectedParameter);

        bool StartParameterConnections();
        bool StopParameterConnections();

        /// <summary>
        /// The create methods return the new proxy directly, and each has a matching delete method
        /// that takes that proxy back.
        /// </summary>
        ParameterDictionaryProxy CreateParameterDictionary();
        bool                     DeleteParameterDictionary(ParameterDictionaryProxy parameterDictionary);

        ParameterEntryProxy CreateParameter(UInt16 index, Byte subIndex);
        bool DeleteParameter(ParameterEntryProxy parameterEntry);

        bool IsParameterSupported(UInt16 index, Byte subIndex);
        bool IsParameterWritable(UInt16 index, Byte subIndex);
        bool IsParameterReadable(UInt16 index, Byte subIndex);

        /// <summary>
        /// The list and single forms of read and write each take the corresponding access mode.
        /// </summary>
        bool ReadParameters(List<ParameterEntryProxy> parameterList, ReadAccessMode accessMode);
        bool ReadParameter(ParameterEntryProxy parameter, ReadAccessMode accessMode);
        bool WriteParameters(List<ParameterEntryProxy> parameterList, WriteAccessMode accessMode);
        bool WriteParameter(ParameterEntryProxy parameter, WriteAccessMode accessMode);
    }
}
