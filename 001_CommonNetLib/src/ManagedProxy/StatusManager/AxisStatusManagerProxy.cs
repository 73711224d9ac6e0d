/*
 * Reads an axis's communication status, Cia402 status, device state, operation mode and message
 * history through a callback object stored by InitCallbackInterface, and raises .NET events when
 * its On... methods are called. The callback field stays null until init succeeds and is cleared
 * by ResetCallbackInterface; every reader checks it, so without a callback each getter returns a
 * fallback (Disconnected, Unknown or an empty list) instead of throwing. The history list is built
 * from a count followed by one indexed fetch per entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Interfaces;

namespace CommonNetLib.ManagedProxy.StatusManager
{
    public class AxisStatusManagerProxy : IInteropCallbackInit
    {
        //##### private member declarations #####
        private IAxisStatusManagerProxyCallback _proxyCallback;

        #region init

        /// <summary>
        /// Stores the callback only if it implements IAxisStatusManagerProxyCallback; any other
        /// object returns false and leaves the previously stored callback in place.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            if (callback is IAxisStatusManagerProxyCallback proxyCallback)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            // Null before a successful init or after ResetCallbackInterface.
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #region properties

        public CommunicationStatus CommunicationStatus
        {
            get
            {
                // Disconnected is what the property reports with no callback; otherwise the
                // callback writes the status through the ref argument and that value is returned.
                CommunicationStatus status = CommunicationStatus.Disconnected;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetCommunicationStatus(ref status);
                }
                return status;
            }
        }

        public Cia402Status Cia402Status
        {
            get
            {
                // Unknown is the fallback without a callback; otherwise whatever the callback
                // writes through the ref argument is returned.
                Cia402Status status = Cia402Status.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetCia402Status(ref status);
                }
                return status;
            }
        }

        public Cia402DeviceState Cia402DeviceState
        {
            get
            {
                // Same pattern: Unknown unless the callback writes a state.
                Cia402DeviceState state = Cia402DeviceState.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetCia402DeviceState(ref state);
                }
                return state;
            }
        }

        public Cia402OperationMode Cia402OperationMode
        {
            get
            {
                Cia402OperationMode mode = Cia402OperationMode.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetCia402OperationMode(ref mode);
                }
                return mode;
            }
        }

        public List<HistoryMessage> HistoryMessageItems
        {
            get
            {
                // A new list is built on every read, so the result is a snapshot and editing it
                // does not affect later reads.
                List<HistoryMessage> messageList = new List<HistoryMessage>();

                // With no callback the count is 0, the loop is skipped and an empty list comes
                // back.
                int historyCount = GetHistoryMessageCount();

                //Create new HistoryMessage
                for (int i = 0; i < historyCount; i++)
                {
                    HistoryMessageType type = HistoryMessageType.Info;
                    string source = string.Empty;
                    string message = string.Empty;
                    string description = string.Empty;
                    // Each index gets its own solutions list, passed without ref, so the callback
                    // can only add to it and entries never share one.
                    List<HistoryMessageSolution> solutions = new List<HistoryMessageSolution>();
                    ushort errorCode = 0;
                    // Entries whose fetch reports failure are dropped, so the list can be shorter
                    // than the count: with a count of 3 and index 1 failing, indexes 0 and 2 give
                    // two items.
                    if (GetHistoryMessage(i, ref type, ref source, ref message, ref description, solutions, ref errorCode))
                    {
                        messageList.Add(new HistoryMessage() { Type = type, Source = source,
                            Message = message, Description = description, SolutionItems = solutions, ErrorCode = errorCode });
                    }
                }

                return messageList;
            }
        }

        #endregion

        #region events

        public event EventHandler<CommunicationStatusChangedEventArgs> CommunicationStatusChanged;
        public event EventHandler<Cia402StatusChangedEventArgs> Cia402StatusChanged;
        public event EventHandler<Cia402DeviceStateChangedEventArgs> Cia402DeviceStateChanged;
        public event EventHandler<Cia402OperationModeChangedEventArgs> Cia402OperationModeChanged;
        public event EventHandler MessageHistoryChanged;

        #endregion

        #region function methods

        private int GetHistoryMessageCount()
        {
            int result = 0;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetHistoryMessageCount();
            }

            return result;
        }

        /// <summary>
        /// Returns false and leaves the ref outputs at the caller's initial values when no callback
        /// is set; otherwise forwards the index and outputs and returns the callback's result.
        /// </summary>
        private bool GetHistoryMessage(int index, ref HistoryMessageType type, ref string source, ref string message, ref string description, List<HistoryMessageSolution> solutions, ref ushort errorCode)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetHistoryMessage(index, ref type, ref source, ref message, ref description, solutions, ref errorCode);
            }

            return result;
        }

        #endregion

        #region event methods

        public virtual void OnCommunicationStatusChanged(CommunicationStatus oldStatus, CommunicationStatus newStatus)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot lead to invoking null.
            var handler = CommunicationStatusChanged;
            handler?.Invoke(this, new CommunicationStatusChangedEventArgs(oldStatus, newStatus));
        }

        public virtual void OnCia402StatusChanged(Cia402Status oldStatus, Cia402Status newStatus)
        {
            var handler = Cia402StatusChanged;
            handler?.Invoke(this, new Cia402StatusChangedEventArgs(oldStatus, newStatus));
        }

        public virtual void OnCia402DeviceStateChanged(Cia402DeviceState oldDeviceState, Cia402DeviceState newDeviceState)
        {
            var handler = Cia402DeviceStateChanged;
            handler?.Invoke(this, new Cia402DeviceStateChangedEventArgs(oldDeviceState, newDeviceState));
        }

        public virtual void OnCia402OperationModeChanged(Cia402OperationMode oldOperationMode, Cia402OperationMode newOperationMode)
        {
            var handler = Cia402OperationModeChanged;
            handler?.Invoke(this, new Cia402OperationModeChangedEventArgs(oldOperationMode, newOperationMode));
        }

        public virtual void OnMessageHistoryChanged()
        {
            var handler = MessageHistoryChanged;
            // No data travels with this event; the new history is read through
            // HistoryMessageItems.
            handler?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
