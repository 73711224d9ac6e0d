/*
 * Forwards parameter connection, dictionary and read/write requests to a callback object set
 * through InitCallbackInterface, and keeps its own list of the parameters it has connected. The
 * forwarding methods return false or null while no callback is set, so InitCallbackInterface must
 * succeed before they do anything. A parameter enters the list only when the callback reports a
 * successful connect, and leaves it only when the callback reports a successful disconnect. The
 * list then drives DisconnectAllParameters and the starting and stopping of auto update, while
 * struct variable calls go to the connected parameter itself rather than to the callback.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces;


namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager
{
    public class ParameterViewConnectionManagerProxy : IInteropCallbackInit
    {
        #region Variables

        /// <summary>
        /// Null until InitCallbackInterface receives an object of the callback interface, and null
        /// again after ResetCallbackInterface; the methods that use it check for null first.
        /// </summary>
        private IParameterViewConnectionManagerProxyCallback _proxyCallback;
        /// <summary>
        /// Created once with the instance and never reassigned. An entry that the callback refuses
        /// to disconnect stays in this list.
        /// </summary>
        private readonly List<ViewConnectedParameterProxy> _connectedParameterList = new List<ViewConnectedParameterProxy>();

        #endregion

        #region InteropCallback

        /// <summary>
        /// Accepts the callback only if it implements IParameterViewConnectionManagerProxyCallback.
        /// Any other object, or null, returns false and leaves the current callback unchanged.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IParameterViewConnectionManagerProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// After this, the connected list is kept but DisconnectParameter returns false for every
        /// entry, so those parameters cannot be disconnected through this proxy until a new
        /// callback is set.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            // Returns null when no callback is set.
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #region Connect to parameter

        /// <summary>
        /// Takes the index and sub-index from the entry; a null entry returns false with
        /// connectedParameter null.
        /// </summary>
        public bool ConnectParameter(ParameterEntryProxy parameterEntry, out ViewConnectedParameterProxy connectedParameter)
        {
            var result = false;
            connectedParameter = null;
            if (parameterEntry != null)
            {
                result = ConnectParameter(parameterEntry.Index, parameterEntry.SubIndex, out connectedParameter);
            }
            return result;
        }

        /// <summary>
        /// Create the connection to a UI parameter.
        /// Note:   Only use parameter which are part of a parameterDictionary. The parameterDictionary is loaded
        ///         via the eddFile. The parameter is not the dataDictionary. All available parameters can be found
        ///         via the edd-Explorer.
        /// </summary>
        /// <param name="index">index of the parameter</param>
        /// <param name="subIndex">sub-index of the parameter</param>
        /// <param name="connectedParameter">instance of the connected parameter</param>
        /// <returns>true=connection successful with resulting connectedParameter</returns>
        public bool ConnectParameter(ushort index, byte subIndex, out ViewConnectedParameterProxy connectedParameter)
        {
            var result = false;
            connectedParameter = null;
            if (_proxyCallback != null)
            {
                // The parameter is added only when the callback returns true. List.Add does not
                // check for duplicates, so connecting the same index twice adds a second entry.
                if (_proxyCallback.ConnectParameter(index, subIndex, out connectedParameter))
                {
                    _connectedParameterList.Add(connectedParameter);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Stops a running auto update before asking the callback to disconnect. The update stays
        /// stopped even if the callback then refuses, and in that case the parameter stays in the
        /// list and the result is false.
        /// </summary>
        public bool DisconnectParameter(ViewConnectedParameterProxy connectedParameter)
        {
            var result = false;
            if (connectedParameter != null && _proxyCallback != null && _connectedParameterList != null)
            {
                if (connectedParameter.AutoUpdateRunning)
                {
                    connectedParameter.StopAutoUpdate();
                }
                if (_proxyCallback.DisconnectParameter(connectedParameter))
                {
                    // List.Remove removes only the first matching entry, so a parameter added
                    // twice leaves one entry behind.
                    _connectedParameterList.Remove(connectedParameter);
                    result = true;
                }
            }
            return result;
        }

        public bool DisconnectAllParameters()
        {
            var result = false;
            if (_connectedParameterList != null)
            {
                result = true;
                // Walks backwards because each successful DisconnectParameter removes the current
                // entry. For three entries, i runs 2, 1, 0, and every removal happens at or after
                // i. A failure does not stop the loop but makes the overall result false, and an
                // empty list gives true.
                for (var i = _connectedParameterList.Count - 1; i >= 0; i--)
                {
                    if (!DisconnectParameter(_connectedParameterList[i]))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        #endregion

        #region Struct variable connection

        /// <summary>
        /// A null structVariable returns false; otherwise its UniqueId is used.
        /// </summary>
        public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, ParameterStructVariableProxy structVariable, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            var result = false;
            connectedStructVariable = null;
            if (structVariable != null)
            {
                result = ConnectStructVariable(connectedParameter, structVariable.UniqueId, out connectedStructVariable);
            }
            return result;
        }

        /// <summary>
        /// Delegates to the connected parameter and does not check the callback; a null
        /// connectedParameter returns false.
        /// </summary>
        public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, string variableUniqueId, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            var result = false;
            connectedStructVariable = null;
            if (connectedParameter != null)
            {
                result = connectedParameter.ConnectStructVariable(variableUniqueId, out connectedStructVariable);
            }
            return result;
        }

        public bool DisconnectStructVariable(ViewConnectedStructVariableProxy connectedStructVariable)
        {
            var result = false;
            // The parent is read from the struct variable's ConnectedParameter, and a missing
            // parent gives false.
            if (connectedStructVariable != null && connectedStructVariable.ConnectedParameter != null)
            {
                var parent = connectedStructVariable.ConnectedParameter;
                if (parent != null)
                {
                    if (parent.DisconnectStructVariable(connectedStructVariable))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A null connectedParameter returns false; otherwise the parameter's own result is
        /// returned.
        /// </summary>
        public bool DisconnectAllStructVariable(ViewConnectedParameterProxy connectedParameter)
        {
            var result = false;
            if (connectedParameter != null)
            {
                result = connectedParameter.DisconnectAllStructVariable();
            }
            return result;
        }

        #endregion

        #region AutoUpdate

        /// <summary>
        /// Starts auto update at Middle priority for each listed parameter in the order they were
        /// added. The loop stops at the first failure, and parameters started before that point
        /// keep running. An empty list returns false because result is never set to true.
        /// </summary>
        public bool StartParameterConnections()
        {
            var result = false;
            if (_connectedParameterList != null)
            {
                foreach (var parameter in _connectedParameterList)
                {
                    result = parameter.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors StartParameterConnections. The loop stops at the first parameter whose stop
        /// fails, parameters after it are left untouched, and an empty list returns false.
        /// </summary>
        public bool StopParameterConnections()
        {
            var result = false;
            if (_connectedParameterList != null)
            {
                foreach (var parameter in _connectedParameterList)
                {
                    result = parameter.StopAutoUpdate();
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region ParameterManager functions

        /// <summary>
        /// Returns null without a callback.
        /// </summary>
        public ParameterDictionaryProxy CreateParameterDictionary()
        {
            ParameterDictionaryProxy result = null;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.CreateParameterDictionary();
            }
            return result;
        }

        public bool DeleteParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.DeleteParameterDictionary(parameterDictionary);
            }
            return result;
        }

        #endregion

        #region Parameter functions

        public ParameterEntryProxy CreateParameter(ushort index, byte subIndex)
        {
            ParameterEntryProxy result = null;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.CreateParameter(index, subIndex);
            }
            return result;
        }

        public bool DeleteParameter(ParameterEntryProxy parameterEntry)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.DeleteParameter(parameterEntry);
            }
            return result;
        }

        /// <summary>
        /// These three queries return false without a callback, so a false here can mean either
        /// that no callback is set or that the callback answered no.
        /// </summary>
        public bool IsParameterSupported(ushort index, byte subIndex)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.IsParameterSupported(index, subIndex);
            }
            return result;
        }

        public bool IsParameterWritable(ushort index, byte subIndex)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.IsParameterWritable(index, subIndex);
            }
            return result;
        }

        public bool IsParameterReadable(ushort index, byte subIndex)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.IsParameterReadable(index, subIndex);
            }
            return result;
        }

        /// <summary>
        /// The list and access mode are passed straight to the callback, and false is returned when
        /// no callback is set.
        /// </summary>
        public bool ReadParameters(List<ParameterEntryProxy> parameterList, ReadAccessMode accessMode)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.ReadParameters(parameterList, accessMode);
            }
            return result;
        }

        public bool ReadParameter(ParameterEntryProxy parameter, ReadAccessMode accessMode)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.ReadParameter(parameter, accessMode);
            }
            return result;
        }

        public bool WriteParameters(List<ParameterEntryProxy> parameterList, WriteAccessMode accessMode)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.WriteParameters(parameterList, accessMode);
            }
            return result;
        }

        public bool WriteParameter(ParameterEntryProxy parameter, WriteAccessMode accessMode)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.WriteParameter(parameter, accessMode);
            }
            return result;
        }

        #endregion
    }
}
