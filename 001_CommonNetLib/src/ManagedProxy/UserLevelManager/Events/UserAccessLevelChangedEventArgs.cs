/*
 * Carries a function id, its function data string and the old and new access level; the properties
 * are get-only, so constructor values never change.
 */
using System;
using CommonNetLib.ManagedProxy.UserLevelManager.Definitions;

namespace CommonNetLib.ManagedProxy.UserLevelManager.Events
{
    public class UserAccessLevelChangedEventArgs : EventArgs
    {
        public UserAccessLevelChangedEventArgs(int functionId, string functionData, UserAccessLevel oldLevel, UserAccessLevel newLevel)
        {
            FunctionId = functionId;
            FunctionData = functionData;
            OldLevel = oldLevel;
            NewLevel = newLevel;
        }

        public int FunctionId { get; }

        public string FunctionData { get; }

        public UserAccessLevel OldLevel { get; }

        public UserAccessLevel NewLevel { get; }
    }
}
