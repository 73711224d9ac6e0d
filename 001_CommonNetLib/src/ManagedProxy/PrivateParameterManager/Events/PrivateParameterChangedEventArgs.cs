/*
 * Event argument types for private parameters. Each type carries the parameter's unique id, and
 * the changed and changing types also carry its data string. The changing type adds an AllowAccess
 * flag. Every property has a private setter and is filled only by the constructor, so a handler
 * cannot write anything back through these objects, AllowAccess included.
 */
using System;

namespace CommonNetLib.ManagedProxy.PrivateParameterManager.Events
{
    public class PrivateParameterChangedEventArgs : EventArgs
    {
        public PrivateParameterChangedEventArgs(string uniqueId, string data)
        {
            UniqueId = uniqueId;
            Data = data;
        }

        public string UniqueId { get; private set; }
        public string Data { get; private set; }
    }

    public class PrivateParameterChangingEventArgs : EventArgs
    {
        public PrivateParameterChangingEventArgs(string uniqueId, string data, bool allowAccess)
        {
            UniqueId = uniqueId;
            Data = data;
            AllowAccess = allowAccess;
        }

        public string UniqueId { get; private set; }
        public string Data { get; private set; }
        public bool AllowAccess { get; private set; }
    }

    public class PrivateParameterRangeChangedEventArgs : EventArgs
    {
        public PrivateParameterRangeChangedEventArgs(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; private set; }
    }
}
