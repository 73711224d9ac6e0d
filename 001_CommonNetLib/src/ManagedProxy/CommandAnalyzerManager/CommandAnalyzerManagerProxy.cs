/*
 * Bridges a command analyzer reached through an interop callback to managed code. A callback
 * object is bound through InitCallbackInterface and kept in one field. Every request method
 * forwards to that callback and returns false when nothing is bound or when the callback reports
 * failure. Notifications travel the other way: the public On methods raise .NET events, so
 * subscribers learn of executed commands, a loaded command tree and deleted trace items.
 * InitCallbackInterface must succeed before any request can return true, and
 * ResetCallbackInterface returns the proxy to the unbound state.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Interfaces;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager
{
    public class CommandAnalyzerManagerProxy : IInteropCallbackInit
    {
        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface; each
        /// request method checks it before forwarding.
        /// </summary>
        private ICommandAnalyzerManagerProxyCallback _proxyCallback;

        #region Interface IInteropCallbackInit

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bSuccessful = false;

            // The as cast yields null for a callback that does not implement this interface, so
            // such a call returns false and leaves any earlier bound callback in place.
            ICommandAnalyzerManagerProxyCallback proxyCallback = callback as ICommandAnalyzerManagerProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            // Returns null while nothing is bound.
            return (_proxyCallback as IInteropCallback);
        }

        #endregion

        #region Event CommandExecuted

        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        public virtual void OnCommandExecuted(CommandTraceItemProxy commandTraceItem)
        {
            // Copying the delegate first keeps the null check and the call on the same snapshot,
            // so a subscriber leaving in between cannot cause a call on null; the other On methods
            // follow the same pattern.
            var handler = CommandExecuted;
            if (handler != null)
            {
                handler(this, new CommandExecutedEventArgs(commandTraceItem));
            }
        }

        #endregion

        #region Event CommandTreeLoaded

        public event EventHandler<CommandTreeLoadedEventArgs> CommandTreeLoaded;

        public virtual void OnCommandTreeLoaded(CommandGroupProxy commandGroup)
        {
            var handler = CommandTreeLoaded;
            if (handler != null)
            {
                handler(this, new CommandTreeLoadedEventArgs(commandGroup));
            }
        }

        #endregion

        #region Event CommandTraceItemDeleted

        public event EventHandler<CommandItemDeletedEventArgs> CommandTraceItemDeleted;

        public virtual void OnCommandTraceItemDeleted(uint index)
        {
            var handler = CommandTraceItemDeleted;
            if (handler != null)
            {
                handler(this, new CommandItemDeletedEventArgs(index));
            }
        }

        #endregion

        #region Event CommandTraceItemsDeleted

        public event EventHandler CommandTraceItemsDeleted;

        public virtual void OnCommandTraceItemsDeleted()
        {
            var handler = CommandTraceItemsDeleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        public bool GetCommandTree(ref CommandGroupProxy commandGroupProxy)
        {
            bool bSuccessful = false;

            if (_proxyCallback != null)
            {
                // The tree is filled into a fresh object and handed to the caller only on success,
                // so a failed call leaves the caller's reference as it was.
                CommandGroupProxy localCommandGroupProxy = new CommandGroupProxy();
                if (_proxyCallback.GetCommandTree(ref localCommandGroupProxy))
                {
                    commandGroupProxy = localCommandGroupProxy;
                    bSuccessful = true;
                }
            }

            return bSuccessful;
        }

        public bool InvokeCommand(AnalyzerCommandProxy analyzeCommand)
        {
            bool bSuccessful = false;

            // The && short-circuits, so no call is attempted while unbound.
            if ((_proxyCallback != null) &&
                _proxyCallback.InvokeCommand(analyzeCommand))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public bool GetCommandTrace(ref List<CommandTraceItemProxy> commandTraceItems)
        {
            bool bSuccessful = false;

            // Unlike GetCommandTree, the caller's list reference goes straight to the callback, so
            // the callback may change it even when it then returns false.
            if ((_proxyCallback != null) &&
                _proxyCallback.GetCommandTrace(ref commandTraceItems))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public bool LoadCommandTrace(string filePath)
        {
            bool bSuccessful = false;

            // The path is passed on as given; no check on it is made here.
            if ((_proxyCallback != null) &&
                _proxyCallback.LoadCommandTrace(filePath))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public bool SaveCommandTrace(string filePath, AnalyzerObjectValueStringFormat valueFormat, AnalyzerLayer layerFilter)
        {
            bool bSuccessful = false;

            // Both enums cross the interop boundary as their underlying int values.
            if ((_proxyCallback != null) &&
                _proxyCallback.SaveCommandTrace(filePath, (int)valueFormat, (int)layerFilter))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public bool DeleteCommandTraceItem(uint index)
        {
            bool bSuccessful = false;

            // The index is forwarded unchanged; any range check is left to the callback.
            if ((_proxyCallback != null) &&
                _proxyCallback.DeleteCommandTraceItem(index))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }

        public bool DeleteCommandTrace()
        {
            bool bSuccessful = false;

            if ((_proxyCallback != null) &&
                _proxyCallback.DeleteCommandTrace())
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }
    }
}
