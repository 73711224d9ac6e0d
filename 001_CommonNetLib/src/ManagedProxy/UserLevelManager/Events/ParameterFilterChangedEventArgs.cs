/*
 * Carries the function id and function data of a parameter-filter change to ParameterFilterChanged
 * handlers; both values are fixed once the object is constructed.
 */
using System;

namespace CommonNetLib.ManagedProxy.UserLevelManager.Events
{
    public class ParameterFilterChangedEventArgs : EventArgs
    {
        public ParameterFilterChangedEventArgs(int functionId, string functionData)
        {
            FunctionId = functionId;
            FunctionData = functionData;
        }

        public int FunctionId { get; private set; }
        public string FunctionData { get; private set; }
    }
}
