using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels
{
    /// <summary>
    /// One recorder channel: its index, whether it records, and the variable it records out of
    /// the variables the host offers. Without a callback the getters yield 0, false, null or an
    /// empty list, and the setters still raise PropertyChanged for a differing value.
    /// </summary>
    public class DataRecorderChannelProxy : IInteropCallbackInit, INotifyPropertyChanged
    {
        private IDataRecorderChannelProxyCallback _proxyCallback;
        private ParameterDictionaryProxy _parameterDictionary;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IDataRecorderChannelProxyCallback;
            if (proxyCallback != null)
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
            return _proxyCallback as IInteropCallback;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by the host through OnRaiseDataChanged when the recorded data of the channel changed.
        /// </summary>
        public event EventHandler DataChanged;

        public uint ChannelIndex
        {
            get
            {
                uint channelIndex = 0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetChannelIndex(ref channelIndex);
                }
                return channelIndex;
            }
            set
            {
                if (ChannelIndex != value)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetChannelIndex(value);
                    }
                    OnPropertyChanged("ChannelIndex");
                }
            }
        }

        public bool Active
        {
            get
            {
                var active = false;
                if (_proxyCallback != null)
                {
                    _proxyCallback.IsActive(ref active);
                }
                return active;
            }
            set
            {
                if (Active != value)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetActive(value);
                    }
                    OnPropertyChanged("Active");
                }
            }
        }

        /// <summary>
        /// Null when no variable is active. Setting null resets the active variable.
        /// </summary>
        public DataRecorderChannelVariableProxy ActiveVariable
        {
            get
            {
                DataRecorderChannelVariableProxy activeVariable = null;
                if (_proxyCallback != null && _proxyCallback.GetActiveVariable(ref activeVariable) && activeVariable != null)
                {
                    activeVariable.InitParameterDictionary(_parameterDictionary);
                }
                return activeVariable;
            }
            set
            {
                if (ActiveVariable != value)
                {
                    if (_proxyCallback != null)
                    {
                        if (value == null)
                            _proxyCallback.ResetActiveVariable();
                        else
                            _proxyCallback.SetActiveVariable(value);
                    }
                    OnPropertyChanged("ActiveVariable");
                }
            }
        }

        /// <summary>
        /// The variables the channel can record, read from the host on every access.
        /// </summary>
        public List<DataRecorderChannelVariableProxy> Variables
        {
            get
            {
                var variables = new List<DataRecorderChannelVariableProxy>();
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetVariableList(variables);
                }
                foreach (var variable in variables)
                {
                    variable.InitParameterDictionary(_parameterDictionary);
                }
                return variables;
            }
        }

        /// <summary>
        /// The channel keeps no connection manager: its variables look their parameters up in the
        /// dictionary. False for a null argument.
        /// </summary>
        public bool InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
        {
            return connectionManager != null;
        }

        /// <summary>
        /// A null argument leaves the previous dictionary in place and returns false. The variables
        /// look their parameters up in it.
        /// </summary>
        public bool InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            var result = false;
            if (parameterDictionary != null)
            {
                _parameterDictionary = parameterDictionary;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copies whether the channel records, and selects among this channel's own variables the
        /// one with the index and subindex of the source's active variable (none if not found).
        /// </summary>
        public void CopyFrom(DataRecorderChannelProxy source)
        {
            if (source != null)
            {
                Active = source.Active;
                DataRecorderChannelVariableProxy activeVariable = null;
                ushort index = 0;
                byte subIndex = 0;
                var sourceVariable = source.ActiveVariable;
                if (sourceVariable != null && sourceVariable.GetVariable(ref index, ref subIndex))
                {
                    activeVariable = Variables.FirstOrDefault(variable => IsVariable(variable, index, subIndex));
                }
                ActiveVariable = activeVariable;
            }
        }

        private static bool IsVariable(DataRecorderChannelVariableProxy variable, ushort index, byte subIndex)
        {
            ushort variableIndex = 0;
            byte variableSubIndex = 0;
            return variable.GetVariable(ref variableIndex, ref variableSubIndex) && variableIndex == index && variableSubIndex == subIndex;
        }

        public void OnRaiseDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
