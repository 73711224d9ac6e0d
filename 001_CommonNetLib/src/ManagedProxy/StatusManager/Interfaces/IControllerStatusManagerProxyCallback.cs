/*
 * Declares status queries for a controller: communication state, EtherCAT state, and history
 * messages read by index alongside a message count.
 */
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.StatusManager.Interfaces
{
    public interface IControllerStatusManagerProxyCallback
    {
        //***********
        // functions
        //***********

        bool GetCommunicationStatus(ref CommunicationStatus status);

        bool GetEthercatStatus(ref EthercatStatus status);

        int GetHistoryMessageCount();

        /// <summary>
        /// Same signature as GetHistoryMessage on the axis status callback.
        /// </summary>
        bool GetHistoryMessage(int index, ref HistoryMessageType type, ref string source, ref string message, ref string description, List<HistoryMessageSolution> solutions, ref ushort errorCode);
    }
}
