/*
 * Holds a data recorder's channels, trigger groups, buffer and parameter objects, and forwards
 * trigger selection and parameter queries to a registered callback. Channels and trigger groups
 * are plain lists searched locally. Every forwarding method returns a neutral result (false or 0),
 * leaving ref arguments untouched, until InitCallbackInterface has stored an
 * IDataRecorderProxyCallback. ResetCallbackInterface returns the object to that state.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile
{
    public class DataRecorderProxy : IInteropCallbackInit
    {
        private readonly List<RecorderChannelProxy> _channelList = new List<RecorderChannelProxy>();
        private readonly List<TriggerGroupProxy> _triggerGroupList = new List<TriggerGroupProxy>();

        /// <summary>
        /// Both start as fresh instances but can be replaced, including with null, through the
        /// Buffer and Parameters setters.
        /// </summary>
        private RecorderBufferProxy _buffer = new RecorderBufferProxy();
        private RecorderParametersProxy _parameters = new RecorderParametersProxy();

        private IDataRecorderProxyCallback _proxyCallback;

        #region IInteropCallbackInit Members

        /// <summary>
        /// Rejects any callback that is not an IDataRecorderProxyCallback; in that case the
        /// previously registered callback is kept.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var rtn = false;
            var dataRecorderProxyCallback = callback as IDataRecorderProxyCallback;
            if (dataRecorderProxyCallback != null)
            {
                _proxyCallback = dataRecorderProxyCallback;
                rtn = true;
            }

            return rtn;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        public bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.ConnectParameterDictionary(parameterDictionaryProxy);
            }

            return rtn;
        }

        /// <summary>
        /// Exposed as ICollection over the live list, so callers add and remove channels directly;
        /// no other method here fills it.
        /// </summary>
        public ICollection<RecorderChannelProxy> Channels
        {
            get { return _channelList; }
        }

        /// <summary>
        /// Matches on each channel's GetChannelIndex rather than its position in the list; returns
        /// null when no channel matches and the first one when several do.
        /// </summary>
        public RecorderChannelProxy GetChannel(int index)
        {
            return Channels.FirstOrDefault(recorderChannelProxy => (recorderChannelProxy.GetChannelIndex() == index));
        }

        public RecorderBufferProxy Buffer
        {
            get { return _buffer; }
            set { _buffer = value; }
        }

        public RecorderParametersProxy Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public ICollection<TriggerGroupProxy> TriggerGroups
        {
            get { return _triggerGroupList; }
        }

        /// <summary>
        /// Compares unique ids with ordinal string equality and returns null when no group matches.
        /// </summary>
        public TriggerGroupProxy GetTriggerGroup(string uniqueID)
        {
            return _triggerGroupList.FirstOrDefault(
                triggerGroupProxy => (triggerGroupProxy.GetUniqueId() == uniqueID));
        }

        /// <summary>
        /// The ref arguments are passed straight to the callback, which can replace them; without a
        /// callback they keep the caller's values and false is returned.
        /// </summary>
        public bool GetSelectedTrigger(ref TriggerGroupProxy triggerGroupProxy, ref TriggerBaseProxy triggerBaseProxy,
                                       ref TriggerModeProxy triggerModeProxy)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetSelectedTrigger(ref triggerGroupProxy, ref triggerBaseProxy, ref triggerModeProxy);
            }

            return rtn;
        }

        public bool SetSelectedTrigger(TriggerGroupProxy triggerGroupProxy, TriggerBaseProxy triggerBaseProxy,
                                       TriggerModeProxy triggerModeProxy)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.SetSelectedTrigger(triggerGroupProxy, triggerBaseProxy, triggerModeProxy);
            }

            return rtn;
        }

        /// <summary>
        /// Returns 0 without a callback, which cannot be told apart from a recorder with no active
        /// channels.
        /// </summary>
        public int GetNbOfActiveChannels()
        {
            var rtn = 0;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetNbOfActiveChannels();
            }

            return rtn;
        }

        /// <summary>
        /// The list is passed by ref, so the callback can fill it or substitute a new one. The four
        /// methods below follow the same pattern for their own parameter groups.
        /// </summary>
        public bool GetParameters(ref List<ParameterEntryProxy> parametersList)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetParameters(ref parametersList);
            }

            return rtn;
        }

        public bool GetBufferParameters(ref List<ParameterEntryProxy> parametersList)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetBufferParameters(ref parametersList);
            }

            return rtn;
        }

        public bool GetConfigurationParameters(ref List<ParameterEntryProxy> parametersList)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetConfigurationParameters(ref parametersList);
            }

            return rtn;
        }

        public bool GetTriggerParameters(ref List<ParameterEntryProxy> parametersList)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetTriggerParameters(ref parametersList);
            }

            return rtn;
        }

        public bool GetPrecedingSamplesRatioParameters(ref List<ParameterEntryProxy> parametersList)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.GetPrecedingSamplesRatioParameters(ref parametersList);
            }

            return rtn;
        }
    }
}
