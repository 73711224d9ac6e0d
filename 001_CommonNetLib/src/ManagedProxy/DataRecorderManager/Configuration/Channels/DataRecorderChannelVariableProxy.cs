using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels.Interfaces;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels
{
    /// <summary>
    /// One variable a recorder channel can record, addressed by index and subindex. Without a
    /// callback the label is empty and GetVariable returns false.
    /// </summary>
    public class DataRecorderChannelVariableProxy : IInteropCallbackInit
    {
        private IDataRecorderChannelVariableProxyCallback _proxyCallback;
        private ParameterDictionaryProxy _parameterDictionary;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IDataRecorderChannelVariableProxyCallback;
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

        public string Label
        {
            get
            {
                var label = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetLabel(ref label);
                }
                return label;
            }
        }

        /// <summary>
        /// The dictionary entry of the variable; null without a dictionary or when the entry is
        /// not found. Looked up again on every read.
        /// </summary>
        public ParameterEntryProxy Parameter
        {
            get
            {
                ParameterEntryProxy parameter = null;
                ushort index = 0;
                byte subIndex = 0;
                if (_parameterDictionary != null && GetVariable(ref index, ref subIndex))
                {
                    parameter = _parameterDictionary.SearchParameter(index, subIndex);
                }
                return parameter;
            }
        }

        /// <summary>
        /// False when no callback is set; index and subIndex are then left as passed in.
        /// </summary>
        public bool GetVariable(ref ushort index, ref byte subIndex)
        {
            return _proxyCallback != null && _proxyCallback.GetVariable(ref index, ref subIndex);
        }

        /// <summary>
        /// A null argument leaves the previous dictionary in place and returns false.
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
    }
}
