/*
 * Reads a controller's communication status, Ethercat status and message history through a
 * callback object stored by InitCallbackInterface, and turns calls to its On... methods into .NET
 * events. The callback field is null until init succeeds and again after ResetCallbackInterface;
 * every reader checks it, so the getters then return their fallbacks (Disconnected, Unknown, an
 * empty list) without throwing. The history list comes from a count followed by one indexed fetch
 * per entry.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Interfaces;

namespace CommonNetLib.ManagedProxy.StatusManager
{
    public class ControllerStatusManagerProxy : IInteropCallbackInit
    {
        //##### private member declarations #####
        private IControllerStatusManagerProxyCallback _proxyCallback;
        
        public CommunicationStatus CommunicationStatus
        {
            get
            {
                // Disconnected is reported without a callback; otherwise the callback writes the
                // status through the ref argument and that value is returned.
                CommunicationStatus status = CommunicationStatus.Disconnected;
                if(_proxyCallback != null)
                {
                    _proxyCallback.GetCommunicationStatus(ref status);
                }
                return status;
            }
        }

        public EthercatStatus EthercatStatus
        {
            get
            {
                // Same pattern with Unknown as the fallback.
                EthercatStatus status = EthercatStatus.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetEthercatStatus(ref status);
                }
                return status;
            }
        }

        public List<HistoryMessage> HistoryMessageItems
        {
            get
            {
                // Built anew on each read, so callers get a snapshot they may change without
                // affecting later reads.
                List<HistoryMessage> messageList = new List<HistoryMessage>();
                
                int historyCount = GetHistoryMessageCount();

                //Create new HistoryMessage
                for (int i = 0; i < historyCount; i++)
                {
                    HistoryMessageType type = HistoryMessageType.Info;
                    string source = string.Empty;
                    string message = string.Empty;
                    string description = string.Empty;
                    // A fresh solutions list per index, passed without ref, so the callback can
                    // only add to it and no two entries share one.
                    List<HistoryMessageSolution> solutions = new List<HistoryMessageSolution>();
                    ushort errorCode = 0;
                    // Failed fetches are skipped: a count of 2 where index 0 fails yields a
                    // one-item list.
                    if (GetHistoryMessage(i, ref type, ref source, ref message, ref description, solutions, ref errorCode))
                    {
                        messageList.Add(new HistoryMessage()
                        {
                            Type = type, Source = source, Message = message, Description = description, SolutionItems = solutions, ErrorCode = errorCode
                        });
                    }
                }

                return messageList;
            }
        }

        //########## INIT ##########
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            // Only a callback implementing IControllerStatusManagerProxyCallback is stored; any
            // other object returns false and keeps the previous callback.
            bool result = false;

            if (callback is IControllerStatusManagerProxyCallback proxyCallback)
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
            // Null when no callback is stored.
            return _proxyCallback as IInteropCallback;
        }

        //########## EVENTS ##########
        public event EventHandler<CommunicationStatusChangedEventArgs> CommunicationStatusChanged;
        public event EventHandler<EthercatStatusChangedEventArgs> EthercatStatusChanged;
        public event EventHandler MessageHistoryChanged;

        //########## FUNCTIONS ##########        
        private int GetHistoryMessageCount()
        {
            // Zero without a callback, which makes HistoryMessageItems return an empty list.
            int result = 0;

            if(_proxyCallback != null)
            {
                result = _proxyCallback.GetHistoryMessageCount();
            }

            return result;
        }

        private bool GetHistoryMessage(int index, ref HistoryMessageType type, ref string source, ref string message, ref string description, List<HistoryMessageSolution> solutions, ref ushort errorCode)
        {
            // Stays false, and the ref outputs keep the caller's initial values, when no callback
            // is set.
            bool result = false;

            if(_proxyCallback != null)
            {
                if(_proxyCallback != null)
                {
                    result = _proxyCallback.GetHistoryMessage(index, ref type, ref source, ref message, ref description, solutions, ref errorCode);
                }
            }

            return result;
        }

        //########## EVENT METHODS ##########

        public virtual void OnCommunicationStatusChanged(CommunicationStatus oldStatus, CommunicationStatus newStatus)
        {          
            // The local copy means a handler removed on another thread between the null check and
            // the call cannot lead to invoking null.
            var handler = CommunicationStatusChanged;
            if(handler != null)
            {
                handler(this, new CommunicationStatusChangedEventArgs(oldStatus, newStatus));
            }
        }

        public virtual void OnEthercatStatusChanged(EthercatStatus oldStatus, EthercatStatus newStatus)
        {          
            var handler = EthercatStatusChanged;
            if(handler != null)
            {
                handler(this, new EthercatStatusChangedEventArgs(oldStatus, newStatus));
            }
        }
        
        public virtual void OnMessageHistoryChanged()
        {          
            // Sends EventArgs.Empty; subscribers get the new history only through
            // HistoryMessageItems.
            var handler = MessageHistoryChanged;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
