/*
 * A recorder channel proxy delegates its channel index, its active variable and its active flag
 * here. Single values come back through ref parameters. GetVariableList takes the caller's list
 * without ref, so an implementation can add entries to it but cannot swap in another list.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels.Interfaces
{
    public interface IDataRecorderChannelProxyCallback
    {
        bool SetChannelIndex(UInt32 channelIndex);
        bool GetChannelIndex(ref UInt32 channelIndex);

        bool SetActiveVariable(DataRecorderChannelVariableProxy activeVariable);
        bool ResetActiveVariable();
        bool GetActiveVariable(ref DataRecorderChannelVariableProxy activeVariable);

        bool AddVariable(DataRecorderChannelVariableProxy variable);
        bool GetVariableList(List<DataRecorderChannelVariableProxy> variableList);

        bool IsActive(ref Boolean active);
        bool SetActive(Boolean active);
    }
}
