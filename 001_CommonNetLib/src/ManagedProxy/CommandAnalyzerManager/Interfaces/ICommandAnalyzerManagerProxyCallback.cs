/*
 * Entry point of the command analyzer: fetch the command tree, invoke a command, and read, load,
 * save or delete the command trace, either whole or one item by index.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Interfaces
{
    public interface ICommandAnalyzerManagerProxyCallback
    {
        bool GetCommandTree(ref CommandGroupProxy commandGroup);
        bool InvokeCommand(AnalyzerCommandProxy analyzeCommand);
        /// <summary>
        /// Unlike the group callbacks, the trace list is passed by ref, so the implementer may hand
        /// back a different list instance.
        /// </summary>
        bool GetCommandTrace(ref List<CommandTraceItemProxy> commandTraceItems);
        bool LoadCommandTrace(String filePath);
        bool SaveCommandTrace(String filePath, int valueFormat, int layerFilter);
        bool DeleteCommandTraceItem(uint index);
        bool DeleteCommandTrace();
    }
}
