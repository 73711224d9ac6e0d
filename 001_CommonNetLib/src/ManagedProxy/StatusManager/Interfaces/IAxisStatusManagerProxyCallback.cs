/*
 * Declares how managed code queries an axis for communication and CiA 402 status, device state,
 * operation mode, and its history messages by index.
 */
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.StatusManager.Interfaces
{
    public interface IAxisStatusManagerProxyCallback
    {
        //***********
        // functions
        //***********

        bool GetCommunicationStatus(ref CommunicationStatus status);

        bool GetCia402Status(ref Cia402Status status);

        bool GetCia402DeviceState(ref Cia402DeviceState deviceState);

        bool GetCia402OperationMode(ref Cia402OperationMode operationMode);

        int GetHistoryMessageCount();

        /// <summary>
        /// solutions is passed without ref, so only its contents can change; every other output is
        /// a ref argument.
        /// </summary>
        bool GetHistoryMessage(int index, ref HistoryMessageType type, ref string source, ref string message, ref string description, List<HistoryMessageSolution> solutions, ref ushort errorCode);
    }
}
